// Stand-in only, with no Android counterpart: the phone around the app. It says where what Android
// shows the user is written, where the device's storage and the installed app's files are, and how
// the process ends.
using System.Xml.Linq;

namespace Android.StandIn
{
    /// <summary>
    /// The device the stand-in plays. The screen is 1080×2400 px at density 2.625 with a 24 dp
    /// status bar; the host and the tests set <see cref="Output"/>, and may set
    /// <see cref="KeyboardHeight"/> and <see cref="Exit"/>.
    /// </summary>
    public static class Device
    {
        internal const int ScreenWidth = 1080;
        internal const int ScreenHeight = 2400;
        internal const float Density = 2.625f;
        internal const int StatusBarHeight = 63;

        private static TextWriter output = TextWriter.Synchronized(Console.Out);

        /// <summary>
        /// Receives every script the app injects into a page and the "android: ..." lines for what
        /// Android itself would do (intents, clipboard, print jobs, exit), one line each.
        /// </summary>
        public static TextWriter Output
        {
            get => output;
            set => output = TextWriter.Synchronized(value);
        }

        /// <summary>
        /// Height in px of the on-screen keyboard, 0 while it is closed. It shrinks the window's
        /// visible frame; Android then runs a layout pass (ViewTreeObserver.DispatchOnGlobalLayout).
        /// </summary>
        public static int KeyboardHeight { get; set; }

        /// <summary>
        /// Ends the process with the given status after JavaSystem.Exit; a test can put a recorder
        /// in its place.
        /// </summary>
        public static Action<int> Exit { get; set; } = Environment.Exit;

        /// <summary>
        /// The device's storage: the folder named by ANDROID_STORAGE, or one in the temp dir. Read at
        /// each use, so a test can give each run its own.
        /// </summary>
        public static string StorageRoot
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("ANDROID_STORAGE");
                return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "android-storage") : root;
            }
        }

        /// <summary>
        /// The installed app: its Assets/, Resources/ and Properties/AndroidManifest.xml are copied
        /// beside the binaries by the app's build.
        /// </summary>
        public static string AppFolder => AppContext.BaseDirectory;

        internal static XElement Manifest => XDocument.Load(Path.Combine(AppFolder, "Properties", "AndroidManifest.xml")).Root;

        internal static XNamespace AndroidXml => "http://schemas.android.com/apk/res/android";

        /// <summary>
        /// A folder of the device's storage, made if it isn't there yet (as Android does for the app's
        /// own folders).
        /// </summary>
        internal static string Folder(params string[] parts)
        {
            var path = Path.Combine(new[] { StorageRoot }.Concat(parts).ToArray());
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Writes what Android would do as one "android: ..." line; line breaks in the text are shown
        /// as \n so that each event stays on one line.
        /// </summary>
        internal static void Print(string text)
        {
            Output.WriteLine("android: " + text.Replace("\r", "").Replace("\n", "\\n"));
        }
    }
}
