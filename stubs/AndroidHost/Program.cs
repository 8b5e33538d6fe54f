// Stand-in for Android itself: the part of the system that starts the app and passes messages
// between it and its page. It runs the UI thread, starts the launcher activity, hands each stdin
// line to the page's bridge object as a message the page posted (or to the device, for the back
// button and the keyboard), and writes what the app injects into the page (and what Android would
// do) to stdout.
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Reflection;
using System.Text;
using Android.App;
using Android.OS;
using Android.StandIn;
using Android.Webkit;
using Java.Interop;

namespace AndroidHost
{
    /// <summary>
    /// stdout carries the injected scripts and the "android: ..." lines; the app's own log, which
    /// goes to logcat on Android, goes to stderr. A message is read only when the app is quiet:
    /// the UI thread idle, no thread-pool work pending or running, and no output for
    /// <see cref="QuietTime"/>; the same holds before the first message and at the end of input.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The app's assembly, which the host references; its launcher activity is the class marked
        /// [Activity(MainLauncher = true)].
        /// </summary>
        private const string AppAssembly = "RalranorApp";

        /// <summary>
        /// The name under which the app adds its bridge object to the page (window.Xamarin).
        /// </summary>
        private const string BridgeName = "Xamarin";

        private static readonly TimeSpan QuietTime = TimeSpan.FromMilliseconds(100);

        private static readonly WatchedWriter Output = new WatchedWriter(Console.Out);
        private static readonly WatchedWriter Log = new WatchedWriter(Console.Error);

        private static int Main()
        {
            Device.Output = Output;
            Console.SetOut(Log);
            // The app's private files folder, which is its LocalApplicationData on Android.
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Device.StorageRoot, "data", Application.Context.PackageName, "files"));

            StartUiThread();
            var activity = StartLauncherActivity();
            WaitUntilQuiet();

            string message;
            while ((message = Console.In.ReadLine()) != null)
            {
                // A blank line carries no message.
                if (message.Length == 0)
                {
                    continue;
                }
                if (message.StartsWith('{'))
                {
                    PostMessage(activity, message);
                }
                else
                {
                    PressDevice(activity, message);
                }
                WaitUntilQuiet();
            }
            return 0;
        }

        private static void StartUiThread()
        {
            var prepared = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                Looper.PrepareMainLooper();
                prepared.Set();
                Looper.Loop();
            })
            {
                IsBackground = true,
                Name = "main"
            };
            thread.Start();
            prepared.Wait();
        }

        /// <summary>
        /// Creates the launcher activity on the UI thread and calls its OnCreate there.
        /// </summary>
        private static Activity StartLauncherActivity()
        {
            var launcher = Assembly.Load(AppAssembly).GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var created = new TaskCompletionSource<Activity>();
            new Handler(Looper.MainLooper).Post(() =>
            {
                var activity = (Activity)Activator.CreateInstance(launcher);
                created.SetResult(activity);
                new Instrumentation().CallActivityOnCreate(activity, null);
            });
            return created.Task.Result;
        }

        /// <summary>
        /// Calls the [Export("call")] method of the bridge object on this thread, which plays
        /// Android's JavaBridge thread. An exception there ends the host, as it would crash the app.
        /// </summary>
        private static void PostMessage(Activity activity, string message)
        {
            var bridge = ((WebView)activity.Window.DecorView).JavascriptInterfaces[BridgeName];
            var call = bridge.GetType().GetMethods().Single(m => m.GetCustomAttribute<ExportAttribute>()?.Name == "call");
            call.Invoke(bridge, BindingFlags.DoNotWrapExceptions, null, new object[] { message }, null);
        }

        /// <summary>
        /// A line that isn't a message is what the user does to the device: "back" presses the back
        /// button, "keyboard HEIGHT" shows the on-screen keyboard HEIGHT px high (0 hides it), after
        /// which Android runs a layout pass. Both reach the activity on the UI thread.
        /// </summary>
        private static void PressDevice(Activity activity, string line)
        {
            var words = line.Split(' ');
            Action press = words[0] switch
            {
                "back" => activity.OnBackPressed,
                "keyboard" => () =>
                {
                    Device.KeyboardHeight = int.Parse(words[1]);
                    activity.Window.DecorView.ViewTreeObserver.DispatchOnGlobalLayout();
                },
                _ => throw new ArgumentException("Neither a message nor a device event: " + line)
            };
            new Handler(Looper.MainLooper).Post(press);
        }

        private static void WaitUntilQuiet()
        {
            var quietSince = Stopwatch.GetTimestamp();
            while (Stopwatch.GetElapsedTime(quietSince) < QuietTime)
            {
                Thread.Sleep(10);
                if (IsBusy())
                {
                    quietSince = Stopwatch.GetTimestamp();
                }
                quietSince = Math.Max(quietSince, Math.Max(Output.LastWrite, Log.LastWrite));
            }
        }

        /// <summary>
        /// The difference between the pool's maximum and available worker threads is the number of
        /// workers running an item, a handler blocked in a wait included.
        /// </summary>
        private static bool IsBusy()
        {
            ThreadPool.GetMaxThreads(out var maxWorkers, out _);
            ThreadPool.GetAvailableThreads(out var availableWorkers, out _);
            return !Looper.MainLooper.Queue.IsIdle || ThreadPool.PendingWorkItemCount > 0 || availableWorkers < maxWorkers;
        }
    }

    /// <summary>
    /// Passes everything on to another writer and notes when it was last written to.
    /// </summary>
    internal sealed class WatchedWriter : TextWriter
    {
        private readonly TextWriter inner;
        private long lastWrite;

        public WatchedWriter(TextWriter inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// A Stopwatch timestamp.
        /// </summary>
        public long LastWrite => Interlocked.Read(ref lastWrite);

        public override Encoding Encoding => inner.Encoding;

        public override void Write(char value)
        {
            inner.Write(value);
            Touch();
        }

        public override void Write(string value)
        {
            inner.Write(value);
            Touch();
        }

        public override void Write(char[] buffer, int index, int count)
        {
            inner.Write(buffer, index, count);
            Touch();
        }

        public override void WriteLine(string value)
        {
            inner.WriteLine(value);
            Touch();
        }

        public override void Flush()
        {
            inner.Flush();
        }

        private void Touch()
        {
            Interlocked.Exchange(ref lastWrite, Stopwatch.GetTimestamp());
        }
    }
}
