using System;
using System.Threading.Tasks;

namespace Ralranor.App.Shared
{
    /// <summary>
    /// What the handlers need of the bridge: registering named actions and functions that the page
    /// calls, and calling or injecting script into the page.
    /// </summary>
    public interface IJsBridge
    {
        void RegisterAction(string name, Action<string> action);

        void RegisterFunction(string name, Func<string, object> func);

        void RegisterFunction(string name, Func<string, Task<object>> func);

        void CallJsFunction(string funcName, params object[] parameters);

        void InjectJavaScript(string script);
    }
}
