/*
 * Base for handlers that expose code to the page. Each register and call wrapper catches
 * exceptions from the wrapped code, logs them with the handler name, and lets the bridge carry on.
 * A failing function returns null, so its JavaScript callback still runs and receives null.
 */
using System;

namespace Ralranor.App.Shared
{
    internal abstract class JsHandler
    {
        private readonly IJsBridge jsBridge;

        protected JsHandler(IJsBridge jsBridge)
        {
            this.jsBridge = jsBridge;
        }

        /// <summary>
        /// With JsBridge, only errors raised while building the script, such as serialization
        /// failures, are caught here, because the injection itself is queued to the UI thread.
        /// </summary>
        protected void CallJsFunction(string name, params object[] parameters)
        {
            try
            {
                jsBridge.CallJsFunction(name, parameters);
            }
            catch (Exception ex)
            {
                TakeActionOnException(ex, name);
            }
        }

        protected void RegisterAction(string name, Action<string> func)
        {
            jsBridge.RegisterAction(name, s =>
            {
                try
                {
                    func(s);
                }
                catch (Exception ex)
                {
                    TakeActionOnException(ex, name);
                }
            });
        }

        /// <summary>
        /// Subclass lambdas returning Task&lt;object&gt; bind to this overload, so the bridge waits
        /// for the task before calling back.
        /// </summary>
        protected void RegisterFunction(string name, Func<string, System.Threading.Tasks.Task<object>> func)
        {
            jsBridge.RegisterFunction(name, async s =>
            {
                try
                {
                    return await func(s);
                }
                catch (Exception ex)
                {
                    TakeActionOnException(ex, name);
                }
                return null;
            });
        }

        protected void RegisterFunction(string name, Func<string, object> func)
        {
            jsBridge.RegisterFunction(name, s =>
            {
                try
                {
                    return func(s);
                }
                catch (Exception ex)
                {
                    TakeActionOnException(ex, name);
                }
                return null;
            });
        }

        private void TakeActionOnException(Exception ex, string actionName)
        {
            Console.WriteLine($"Exception while executing action {actionName} : {ex}");
        }
    }
}
