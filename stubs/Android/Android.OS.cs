// Stands for Mono.Android's Android.OS namespace: Bundle, Environment (the device's folders) and the
// UI thread's message loop (Looper, MessageQueue, Handler), only the members the app and the host
// call.
using System.Collections.Concurrent;
using Android.StandIn;

namespace Android.OS
{
    /// <summary>
    /// Saved instance state; the stand-in never has any.
    /// </summary>
    public class Bundle
    {
    }

    /// <summary>
    /// The device's shared folders, under <see cref="Device.StorageRoot"/>/external.
    /// </summary>
    public static class Environment
    {
        public static string DirectoryDownloads => "Download";

        /// <summary>
        /// External storage, with its Download folder in it as on a phone.
        /// </summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                Device.Folder("external", DirectoryDownloads);
                return new Java.IO.File(Device.Folder("external"));
            }
        }
    }

    /// <summary>
    /// The message loop of a thread. The host makes one thread the UI thread: it calls
    /// PrepareMainLooper and then Loop there, and everything posted to the main looper runs on that
    /// thread one at a time, in order. An exception thrown by posted work ends the process, as a
    /// crash on Android's main thread does.
    /// </summary>
    public sealed class Looper
    {
        [ThreadStatic]
        private static Looper current;

        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        private Looper()
        {
            Thread = Thread.CurrentThread;
            Queue = new MessageQueue();
        }

        public static Looper MainLooper { get; private set; }

        public Thread Thread { get; }

        public MessageQueue Queue { get; }

        /// <summary>
        /// Makes the calling thread the UI thread. As on Android, an await there resumes there.
        /// </summary>
        public static void PrepareMainLooper()
        {
            current = new Looper();
            MainLooper = current;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(current));
        }

        /// <summary>
        /// Runs the calling thread's queue; it doesn't return.
        /// </summary>
        public static void Loop()
        {
            var looper = current;
            foreach (var action in looper.queue.GetConsumingEnumerable())
            {
                action();
                looper.Queue.Done();
            }
        }

        internal void Post(Action action)
        {
            Queue.Added();
            queue.Add(action);
        }
    }

    /// <summary>
    /// Resumes awaits of the UI thread on its looper.
    /// </summary>
    internal sealed class LooperSynchronizationContext : SynchronizationContext
    {
        private readonly Looper looper;

        public LooperSynchronizationContext(Looper looper)
        {
            this.looper = looper;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            looper.Post(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }

    /// <summary>
    /// The queue of a looper, as far as the host needs it: whether there is work to do.
    /// </summary>
    public sealed class MessageQueue
    {
        private int unfinished;

        /// <summary>
        /// True when nothing is queued and nothing is running, so the host can tell the UI thread is
        /// quiet.
        /// </summary>
        public bool IsIdle => Volatile.Read(ref unfinished) == 0;

        internal void Added()
        {
            Interlocked.Increment(ref unfinished);
        }

        internal void Done()
        {
            Interlocked.Decrement(ref unfinished);
        }
    }

    /// <summary>
    /// Posts work to a looper's thread.
    /// </summary>
    public class Handler
    {
        private readonly Looper looper;

        public Handler(Looper looper)
        {
            this.looper = looper;
        }

        public bool Post(Action action)
        {
            looper.Post(action);
            return true;
        }
    }
}
