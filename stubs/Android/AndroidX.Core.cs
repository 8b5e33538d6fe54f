// Stands for AndroidX.Core's AndroidX.Core.Content.ContextCompat, only the member the app calls.
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// Every permission is granted on the stand-in device.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return Permission.Granted;
        }
    }
}
