// Stands for Mono.Android's Android.Content namespace (Context, Intent, the clipboard, shared
// preferences) with Android.Content.PM, Android.Content.Res and Android.Util.DisplayMetrics, only
// the members the app calls.
using Android.Content.PM;
using Android.Content.Res;
using Android.Print;
using Android.StandIn;
using Android.Util;

namespace Android.Content
{
    /// <summary>
    /// The app's view of the device: its package, resources, folders and system services.
    /// </summary>
    public abstract class Context
    {
        public const string ClipboardService = "clipboard";
        public const string PrintService = "print";

        private static readonly ClipboardManager Clipboard = new ClipboardManager();

        /// <summary>
        /// The package attribute of the app's AndroidManifest.xml.
        /// </summary>
        public string PackageName => (string)Device.Manifest.Attribute("package");

        public PackageManager PackageManager { get; } = new PackageManager();

        public Resources Resources { get; } = new Resources();

        /// <summary>
        /// The app's cache folder on external storage, Android/data/PACKAGE/cache.
        /// </summary>
        public Java.IO.File ExternalCacheDir => new Java.IO.File(Device.Folder("external", "Android", "data", PackageName, "cache"));

        /// <summary>
        /// The clipboard is one for the whole device; each call gets a new print manager.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ClipboardService:
                    return Clipboard;
                case PrintService:
                    return new PrintManager();
                default:
                    throw new NotSupportedException("The stand-in has no system service " + name + ".");
            }
        }

        /// <summary>
        /// Android hands the intent to the app that takes it (a URL to the browser); here it is
        /// printed as "android: intent ACTION DATA".
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Device.Print("intent " + intent.Action + " " + intent.Data);
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }

        public Android.Net.Uri Data { get; private set; }

        public void SetData(Android.Net.Uri data)
        {
            Data = data;
        }
    }

    public class ClipData
    {
        private ClipData(string text)
        {
            Text = text;
        }

        /// <summary>
        /// The text of the clip's one item.
        /// </summary>
        public string Text { get; }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(text);
        }
    }

    public class ClipboardManager : Java.Lang.Object
    {
        private ClipData primaryClip;

        /// <summary>
        /// Setting the clip prints "android: clipboard TEXT".
        /// </summary>
        public ClipData PrimaryClip
        {
            get => primaryClip;
            set
            {
                primaryClip = value;
                Device.Print("clipboard " + value.Text);
            }
        }
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();

        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        void Apply();
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }

    public enum LaunchMode
    {
        SingleTop = 1
    }

    public enum Permission
    {
        Granted = 0
    }

    public class PackageManager
    {
        /// <summary>
        /// The installed app is the only package the stand-in knows; its version is the
        /// android:versionName of its manifest.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            return new PackageInfo { VersionName = (string)Device.Manifest.Attribute(Device.AndroidXml + "versionName") };
        }
    }

    public class PackageInfo
    {
        public string VersionName { get; set; }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The system resources the app asks for by name; the only one is the status bar height.
    /// </summary>
    public class Resources
    {
        private const int StatusBarHeightId = 0x01050000;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { Density = Device.Density };

        /// <summary>
        /// 0 for a resource the device doesn't have, as on Android.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            return name == "status_bar_height" && defType == "dimen" && defPackage == "android" ? StatusBarHeightId : 0;
        }

        public int GetDimensionPixelSize(int id)
        {
            if (id != StatusBarHeightId)
            {
                throw new InvalidOperationException("Resource ID #0x" + id.ToString("x") + " not found.");
            }
            return Device.StatusBarHeight;
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public float Density { get; set; }
    }
}
