// Stands for Mono.Android's Android.Preferences.PreferenceManager and the shared preferences it
// gives, only the members the app calls.
using System.Xml.Linq;
using Android.Content;
using Android.StandIn;

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>
        /// The app's default preferences, kept as on Android in
        /// data/PACKAGE/shared_prefs/PACKAGE_preferences.xml under <see cref="Device.StorageRoot"/>.
        /// </summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context)
        {
            var folder = Device.Folder("data", context.PackageName, "shared_prefs");
            return new SharedPreferences(Path.Combine(folder, context.PackageName + "_preferences.xml"));
        }
    }

    /// <summary>
    /// String preferences in Android's file form, &lt;map&gt;&lt;string name="KEY"&gt;VALUE&lt;/string&gt;&lt;/map&gt;.
    /// Each read and each applied edit goes to the file, under one lock for the process.
    /// </summary>
    internal sealed class SharedPreferences : ISharedPreferences
    {
        private static readonly object FileLock = new object();
        private readonly string path;

        public SharedPreferences(string path)
        {
            this.path = path;
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        public string GetString(string key, string defValue)
        {
            lock (FileLock)
            {
                return Read().TryGetValue(key, out var value) ? value : defValue;
            }
        }

        private Dictionary<string, string> Read()
        {
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return XDocument.Load(path).Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
        }

        /// <summary>
        /// A null value removes the key, as Android's putString(key, null) does.
        /// </summary>
        private void Write(Dictionary<string, string> changes)
        {
            lock (FileLock)
            {
                var values = Read();
                foreach (var change in changes)
                {
                    if (change.Value == null)
                    {
                        values.Remove(change.Key);
                    }
                    else
                    {
                        values[change.Key] = change.Value;
                    }
                }
                new XDocument(new XElement("map", values.Select(v => new XElement("string", new XAttribute("name", v.Key), v.Value)))).Save(path);
            }
        }

        private sealed class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferences preferences;
            private readonly Dictionary<string, string> changes = new Dictionary<string, string>();

            public Editor(SharedPreferences preferences)
            {
                this.preferences = preferences;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                changes[key] = value;
                return this;
            }

            public void Apply()
            {
                preferences.Write(changes);
            }
        }
    }
}
