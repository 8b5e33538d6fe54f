/*
 * Persists settings as strings in the app's default shared preferences, fetching the store from
 * the held context on every call. SaveKey writes through an editor, and GetKey reads back with an
 * empty-string default when the key is missing.
 */
using Ralranor.Engine;
using Android.App;
using Android.Content;
using Android.Preferences;

namespace Ralranor.App.Android
{
    public class AndroidApplicationSettingStorage : IApplicationSettingStorage
    {
        private readonly Context context;

        public AndroidApplicationSettingStorage(Context context)
        {
            this.context = context;
        }

        public void SaveKey<T>(string key, T value)
        {
            var preferences = PreferenceManager.GetDefaultSharedPreferences(context);
            ISharedPreferencesEditor editor = preferences.Edit();
            // The as-cast gives null for any value that is not a string.
            editor.PutString(key, value as string);
            editor.Apply();
        }

        public T GetKey<T>(string key) where T : class
        {
            var preferences = PreferenceManager.GetDefaultSharedPreferences(context);
            return preferences.GetString(key, string.Empty) as T;
        }
    }
}
