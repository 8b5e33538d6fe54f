namespace Ralranor.Engine
{
    /// <summary>
    /// The platform's key-value store of the settings. On Android it keeps strings only and reads a
    /// missing key as "", so the engine stores everything as text and treats "" as missing.
    /// </summary>
    public interface IApplicationSettingStorage
    {
        void SaveKey<T>(string key, T value);

        T GetKey<T>(string key) where T : class;
    }
}
