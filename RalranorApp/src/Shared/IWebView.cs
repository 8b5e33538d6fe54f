using System;

namespace Ralranor.App.Shared
{
    /// <summary>
    /// The web view as the bridge sees it: scripts go in through Inject and AddUserScript, and the
    /// page's messages come out through OnScriptMessage.
    /// </summary>
    public interface IWebView
    {
        /// <summary>
        /// The script function the page calls to post a message to native code, e.g. "Xamarin.call".
        /// </summary>
        string BridgeFuncName { get; }

        void AddUserScript(string script);

        void Inject(string script);

        event EventHandler<ScriptEventArgs> OnScriptMessage;
    }
}
