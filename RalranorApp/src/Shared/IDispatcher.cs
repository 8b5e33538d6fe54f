using System;

namespace Ralranor.App.Shared
{
    /// <summary>
    /// Runs work on the platform's UI thread or off it; the bridge and the report handler touch the
    /// web view only through RunOnUiThread.
    /// </summary>
    public interface IDispatcher
    {
        void RunOnUiThread(Action action);

        void RunOnNewThread(Action action);
    }
}
