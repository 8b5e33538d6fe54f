/*
 * Carries calls in both directions between C# and the page in a web view. At construction it
 * injects two JavaScript helpers, Native and NativeFunc, which post JSON messages through the web
 * view's bridge function. Each incoming message is parsed into a Message and looked up among
 * registered actions, then synchronous functions, then asynchronous functions. Handlers run on a
 * background thread one at a time under threadLock. Function results go back by injecting a call
 * to NativeFuncs[callback] and then deleting that entry, with all injection marshalled to the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace Ralranor.App.Shared
{
    public class JsBridge : IJsBridge
    {
        #region Members

        private readonly IDispatcher dispatcher;
        /// <summary>
        /// Handler tables are keyed by the action name the page sends. Names must not contain '-',
        /// because NativeFunc cuts the name at the first hyphen.
        /// </summary>
        private readonly Dictionary<string, Action<string>> registeredActions;
        private readonly Dictionary<string, Func<string, object[]>> registeredFunctions;
        private readonly Dictionary<string, Func<string, Task<object[]>>> registeredAsyncFunctions;
        private readonly IWebView webView;
        private const string NativeFunctionName = "NativeFuncs";
        /// <summary>
        /// This is a string.Format template: doubled braces are literal braces, and {0} receives
        /// the bridge function name. A name of post gives function Native(action,
        /// data){post(JSON.stringify({ a: action, d: data }));}. Native sends no c field, so its
        /// messages carry an empty callback.
        /// </summary>
        private const string NativeFunctionBody = "function Native(action, data){{{0}(JSON.stringify({{ a: action, d: data }}));}}";

        public readonly JsonSerializerOptions Settings;

        /// <summary>
        /// injectLock serializes calls into the web view; threadLock makes handlers run one at a
        /// time.
        /// </summary>
        private readonly object injectLock = new object();
        private readonly object threadLock = new object();

        #endregion Members

        #region C`tor

        public JsBridge(IWebView webView, IDispatcher dispatcher)
        {
            // Uses camelCase names, relaxed escaping that leaves characters such as < and &
            // unescaped, and includes public fields. StringConverter lets number and boolean
            // tokens fill string properties.
            Settings = new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                IncludeFields = true
            };
            Settings.Converters.Add(new StringConverter());

            this.dispatcher = dispatcher;
            registeredActions = new Dictionary<string, Action<string>>();
            registeredFunctions = new Dictionary<string, Func<string, object[]>>();
            registeredAsyncFunctions = new Dictionary<string, Func<string, Task<object[]>>>();

            this.webView = webView;

            var funcScript = string.Format(NativeFunctionBody, webView.BridgeFuncName);
            webView.AddUserScript(funcScript + GetFuncScript(webView.BridgeFuncName));
            this.webView.OnScriptMessage += (sender, args) => { MessageReceived(args.Message); };
        }

        #endregion C`tor

        #region Public

        public void RegisterAction(string name, Action<string> action)
        {
            // Dictionary.Add throws ArgumentException if the name is already registered, and the
            // same holds for every Register method.
            registeredActions.Add(name, action);
        }

        public bool RemoveAction(string name)
        {
            return registeredActions.Remove(name);
        }

        public void RegisterFunction(string name, Func<string, object> func)
        {
            // The single result is wrapped in a one-element array because CallJsFunction spreads
            // an array into separate arguments, so the JS callback receives it as one argument.
            RegisterFunctionArrayResult(name, t =>
            {
                var result = func(t);
                return new object[] { result };
            });
        }

        public void RegisterFunctionArrayResult(string name, Func<string, object[]> func)
        {
            registeredFunctions.Add(name, func);
        }

        public void RegisterFunction(string name, Func<string, Task<object>> func)
        {
            RegisterFunctionArrayResult(name, async t =>
            {
                var result = await func(t);
                return new object[] { result };
            });
        }

        public void RegisterFunctionArrayResult(string name, Func<string, Task<object[]>> func)
        {
            registeredAsyncFunctions.Add(name, func);
        }

        public bool RemoveFunction(string name)
        {
            // Only the synchronous function table is searched; asynchronous registrations are not
            // removed here.
            return registeredFunctions.Remove(name);
        }

        public void InjectJavaScript(string script)
        {
            dispatcher.RunOnUiThread(() =>
            {
                lock (injectLock)
                {
                    webView?.Inject(script);
                }
            });
        }

        public void InjectEvent(string eventName, params string[] parameters)
        {
            // Parameters are pasted in as raw object-literal members without escaping.
            // InjectEvent("Saved", "'ok':true") yields
            // NativeFuncs['EventInjected']({'id':'Saved','ok':true});. With no parameters the
            // literal ends in a trailing comma, which JavaScript object literals allow.
            var paramString = string.Join(",", parameters);
            InjectJavaScript("NativeFuncs['EventInjected']({'id':'" + eventName + "'," + paramString + "});");
        }

        public void CallJsFunction(string funcName, params object[] parameters)
        {
            var paramBuilder = new StringBuilder();
            paramBuilder.Append(funcName);
            paramBuilder.Append("(");
            if (parameters != null)
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    // Each argument is JSON-serialized with Settings and joined with commas, so
                    // CallJsFunction("f", 1, "a") builds f(1, "a");. A null array, as from passing
                    // a lone null, builds f();.
                    paramBuilder.Append(JsonSerializer.Serialize(parameters[i], Settings));
                    if (i < parameters.Length - 1)
                    {
                        paramBuilder.Append(", ");
                    }
                }
            }
            paramBuilder.Append(");");

            InjectJavaScript(paramBuilder.ToString());
        }

        #endregion Public

        #region Private

        private void MessageReceived(string message)
        {
            var m = DeserializeMessage(message);
            if (m == null)
            {
                Console.WriteLine("Could not deserialize message " + message + ".");
                return;
            }
            Console.WriteLine("Call action {0}, callback={1}, data={2}.", m.Action, m.Callback, m.Data.Replace(Environment.NewLine, string.Empty));

            // The lookup order decides which handler wins when a name is in more than one table:
            // actions first, then functions, then async functions.
            if (SearchAndInvokeAction(m))
            {
                return;
            }

            if (SearchAndInvokeFunction(m))
            {
                return;
            }

            if (SearchAndInvokeAsyncFunction(m))
            {
                return;
            }

            Console.WriteLine("No action/function with name " + m.Action + " registered.");
        }

        private bool SearchAndInvokeAction(Message m)
        {
            if (registeredActions.TryGetValue(m.Action, out var action))
            {
                RunOnThread(m.Action, () => action(m.Data));
                return true;
            }

            return false;
        }

        private bool SearchAndInvokeFunction(Message m)
        {
            if (registeredFunctions.TryGetValue(m.Action, out var func))
            {
                RunOnThread(m.Action, () =>
                {
                    var result = func(m.Data);
                    // The result array goes in as the params array, so each element becomes a
                    // separate callback argument. The callback entry is then deleted so
                    // NativeFuncs does not keep one per call; both scripts are queued to the UI
                    // thread in that order.
                    CallJsFunction(NativeFunctionName + "['" + m.Callback + "']",
                        result);

                    InjectJavaScript("delete " + NativeFunctionName + "['" + m.Callback + "'];");
                });
                return true;
            }
            return false;
        }

        private bool SearchAndInvokeAsyncFunction(Message m)
        {
            if (registeredAsyncFunctions.TryGetValue(m.Action, out var asyncFunc))
            {
                RunOnThread(m.Action, () =>
                {
                    // threadLock is held only while asyncFunc starts. The continuation runs after
                    // the lock is released, so other handlers may run before it.
                    asyncFunc(m.Data).ContinueWith(t =>
                    {
                        if (t.Exception == null)
                        {
                            CallJsFunction(NativeFunctionName + "['" + m.Callback + "']",
                                t.Result);
                        }
                        else
                        {
                            dispatcher.RunOnUiThread(() =>
                            {
                                Console.WriteLine($"Exception while executing action {m.Action}: {t.Exception}");
                            });
                            // On failure the callback is still invoked, with no arguments, so the
                            // page's pending call completes.
                            CallJsFunction(NativeFunctionName + "['" + m.Callback + "']", null);
                        }

                        InjectJavaScript("delete " + NativeFunctionName + "['" + m.Callback + "'];");
                    });
                });
                return true;
            }
            return false;
        }

        private Message DeserializeMessage(string message)
        {
            var m = JsonSerializer.Deserialize<Message>(message, Settings);
            // A JSON null message, or one without an a field, is rejected.
            if (m?.Action == null)
            {
                return null;
            }
            // A missing d or c becomes an empty string, so later string operations never see null.
            if (m.Data == null)
            {
                m.Data = string.Empty;
            }
            if (m.Callback == null)
            {
                m.Callback = string.Empty;
            }
            return m;
        }

        private void RunOnThread(string actionName, Action action)
        {
            // Exceptions are caught and logged with the action name, so a failing handler ends
            // quietly on its pool thread.
            dispatcher.RunOnNewThread(() =>
            {
                lock (threadLock)
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Exception while executing action {actionName}: {ex}");
                    }
                }
            });
        }

        #endregion Private

        public void RemoveAllActions()
        {
            registeredActions.Clear();
        }

        public void RemoveAllFunctions()
        {
            registeredFunctions.Clear();
        }

        /// <summary>
        /// Empties all three tables; the injected script and the message subscription stay in
        /// place.
        /// </summary>
        public void Cleanup()
        {
            registeredActions.Clear();
            registeredFunctions.Clear();
            registeredAsyncFunctions.Clear();
        }

        private string GetFuncScript(string nativeFuncCall)
        {
            var builder = new StringBuilder();
            // NativeFuncs is an array used as a map from call keys to callbacks.
            // NativeFunc('Update.speed-3', d, cb) stores cb under 'Update.speed-3' and posts
            // {a:'Update.speed', d, c:'Update.speed-3'}. A hyphen suffix therefore lets several
            // calls to one action wait on separate callbacks.
            builder.Append("NativeFuncs = [];");
            builder.Append("function NativeFunc(action, data, callback){");
            builder.Append("  var baseAction = action.split('-')[0];");
            builder.Append("  NativeFuncs[action] = callback;");
            builder.Append(nativeFuncCall);
            builder.Append("(JSON.stringify({ a: baseAction, d: data, c: action }));}");
            return builder.ToString();
        }

        /// <summary>
        /// Wire format of a page message: a is the action, d the data and c the callback key; the
        /// parameterless constructor lets the serializer create it.
        /// </summary>
        [Preserve(AllMembers = true)]
        internal class Message
        {
            [JsonPropertyName("a")]
            public string Action { get; set; }

            [JsonPropertyName("d")]
            public string Data { get; set; }

            [JsonPropertyName("c")]
            public string Callback { get; set; }

            public Message()
            {
            }
        }
    }
}
