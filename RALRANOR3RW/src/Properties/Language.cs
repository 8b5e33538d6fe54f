using System.Resources;

namespace RALRANOR_3RW.Properties
{
    /// <summary>
    /// The texts of the program: Language.resx (English, the neutral culture) embedded under the
    /// name of this class. Read them through LocalizationHelper.
    /// </summary>
    internal static class Language
    {
        public static ResourceManager ResourceManager { get; } =
            new ResourceManager("RALRANOR_3RW.Properties.Language", typeof(Language).Assembly);
    }
}
