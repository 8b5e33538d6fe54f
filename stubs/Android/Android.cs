// Stands for Mono.Android's Android namespace: Android.Manifest (the permission names) and
// Android.Resource (the framework's resource ids), only the members the app names.
namespace Android
{
    /// <summary>
    /// The names of android.Manifest.permission.
    /// </summary>
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>
    /// The framework's resource ids (android.R), with their values on Android.
    /// </summary>
    public static class Resource
    {
        public static class Color
        {
            public const int White = 17170443;
        }
    }
}
