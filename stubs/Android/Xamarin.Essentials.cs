// Stands for Xamarin.Essentials: Platform, DeviceInfo, FilePicker and Permissions with the types they
// take, only the members the app calls.
using Android.App;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, global::Android.OS.Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// The Android version: ANDROID_VERSION, or 13.
        /// </summary>
        public static string VersionString
        {
            get
            {
                var version = Environment.GetEnvironmentVariable("ANDROID_VERSION");
                return string.IsNullOrEmpty(version) ? "13" : version;
            }
        }
    }

    public readonly struct DevicePlatform
    {
        private readonly string name;

        private DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform(nameof(Android));
    }

    public class FilePickerFileType
    {
        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes)
        {
        }
    }

    public class PickOptions
    {
        public FilePickerFileType FileTypes { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public static class FilePicker
    {
        /// <summary>
        /// The user picks the file named by ANDROID_PICK_FILE; with none named, the user cancelled
        /// and the result is null.
        /// </summary>
        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            var file = Environment.GetEnvironmentVariable("ANDROID_PICK_FILE");
            return Task.FromResult(string.IsNullOrEmpty(file) ? null : new FileResult(Path.GetFullPath(file)));
        }
    }

    public class PermissionException : Exception
    {
    }

    public enum PermissionStatus
    {
        Granted = 3
    }

    public static class Permissions
    {
        /// <summary>
        /// Every permission is granted on the stand-in device.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public class StorageRead
        {
        }

        public class StorageWrite
        {
        }
    }
}
