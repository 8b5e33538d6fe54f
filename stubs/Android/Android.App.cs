// Stands for Mono.Android's Android.App namespace: Activity, Application, ActivityAttribute and
// Instrumentation, only the members the app and the host call.
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Android.Views;
using Android.Webkit;

namespace Android.App
{
    /// <summary>
    /// Declares an activity; the host starts the one with MainLauncher set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    /// <summary>
    /// The application; its Context is the one device-wide context that outlives activities.
    /// </summary>
    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    /// <summary>
    /// Drives an activity's life cycle as Android does: the host creates the launcher activity
    /// through it.
    /// </summary>
    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle)
        {
            activity.PerformCreate(icicle);
        }
    }

    /// <summary>
    /// A screen of the app. Its content view is inflated from the app's layout files, and its
    /// RunOnUiThread runs on the UI thread of <see cref="Looper.MainLooper"/>.
    /// </summary>
    public class Activity : Context
    {
        public Window Window { get; } = new Window();

        public ScreenOrientation RequestedOrientation { get; set; }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Inflates Resources/layout/NAME.xml, NAME being the field of the app's Resource.Layout
        /// with this id; its one element is the content view, with the id its android:id names in
        /// Resource.Id. Only WebView is known.
        /// </summary>
        public void SetContentView(int layoutResID)
        {
            var layout = XDocument.Load(Path.Combine(Device.AppFolder, "Resources", "layout", ResourceName("Layout", layoutResID) + ".xml")).Root;
            if (layout.Name.LocalName != nameof(WebView))
            {
                throw new NotSupportedException("The stand-in inflates only a WebView, not " + layout.Name.LocalName + ".");
            }

            var view = new WebView(this);
            var id = (string)layout.Attribute(Device.AndroidXml + "id");
            if (id != null)
            {
                view.Id = ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
            }
            // The content view fills the screen, as the layout's match_parent asks.
            view.Layout(0, 0, Device.ScreenWidth, Device.ScreenHeight);
            Window.DecorView = view;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Window.DecorView?.Id == id ? (T)Window.DecorView : null;
        }

        /// <summary>
        /// Every permission is granted: the answer comes back on the UI thread, as after the user
        /// allowed the request.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = permissions.Select(p => Permission.Granted).ToArray();
            new Handler(Looper.MainLooper).Post(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>
        /// Android's own handling of the back button finishes the activity.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Device.Print("finish " + GetType().Name);
        }

        /// <summary>
        /// Runs the action at once on the UI thread, else queues it there.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            if (Thread.CurrentThread == Looper.MainLooper.Thread)
            {
                action();
            }
            else
            {
                new Handler(Looper.MainLooper).Post(action);
            }
        }

        private string ResourceName(string type, int id)
        {
            return ResourceClass(type).GetFields().Single(f => (int)f.GetValue(null) == id).Name;
        }

        private int ResourceId(string type, string name)
        {
            return (int)ResourceClass(type).GetField(name).GetValue(null);
        }

        /// <summary>
        /// The app's Resource.Layout or Resource.Id, in the activity's own assembly.
        /// </summary>
        private Type ResourceClass(string type)
        {
            return GetType().Assembly.GetTypes().Single(t => t.Name == type && t.DeclaringType?.Name == "Resource");
        }
    }
}
