using System;
using System.Globalization;

namespace RALRANOR_3RW.Helpers
{
    /// <summary>
    /// The localised text of enum members.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the member in the given culture (null: the current UI culture); see
        /// LocalizationHelper.GetDescription.
        /// </summary>
        public static string GetDescription(this Enum value, CultureInfo culture = null)
        {
            return LocalizationHelper.GetDescription(value, culture);
        }
    }
}
