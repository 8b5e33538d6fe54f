using System;
using System.Globalization;
using RALRANOR_3RW.Properties;

namespace RALRANOR_3RW.Helpers
{
    /// <summary>
    /// Looks up the texts of the program by their resource id.
    /// </summary>
    public static class LocalizationHelper
    {
        /// <summary>
        /// Returns the text for the id in the given culture, or null when there is no text for the
        /// id (NotificationMessage relies on null to tell a missing text from a found one). A null
        /// culture means the current UI culture, which the application sets from the chosen
        /// language.
        /// </summary>
        public static string GetString(string id, CultureInfo culture = null)
        {
            // Unused notification arguments arrive as "", and null is no id either.
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            return Language.ResourceManager.GetString(id, culture);
        }

        /// <summary>
        /// The text of an enum member, stored under "{EnumType}.{Member}_Description", e.g.
        /// "StoppingMode.DCBraking_Description".
        /// </summary>
        public static string GetDescription(Enum value, CultureInfo culture = null)
        {
            return GetString(value.GetType().Name + "." + value + "_Description", culture);
        }
    }
}
