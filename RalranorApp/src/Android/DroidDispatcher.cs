using Android.App;
using Ralranor.App.Shared;
using System;
using System.Threading.Tasks;

namespace Ralranor.App.Android
{
    /// <summary>
    /// Implements the dispatcher with the thread pool for background work and the activity's
    /// UI-thread queue for UI work.
    /// </summary>
    internal class DroidDispatcher : IDispatcher
    {
        private Activity activity;

        public DroidDispatcher(Activity activity)
        {
            this.activity = activity;
        }

        public void RunOnNewThread(Action action)
        {
            // Task.Run schedules the action on the thread pool, and the returned task is
            // discarded.
            Task.Run(action);
        }

        public void RunOnUiThread(Action action)
        {
            activity.RunOnUiThread(action);
        }
    }
}
