using System;
using System.Collections.Generic;
using System.Linq;
using RALRANOR_3RW.Helpers;

namespace RALRANOR_3RW.Presenter
{
    /// <summary>
    /// Choices of an enum for the option lists of the views.
    /// </summary>
    public static class Options
    {
        /// <summary>
        /// Every member of TEnum in declaration order: the key is the member name (what the
        /// presenters parse back), the value its text in the current language.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> Of<TEnum>() where TEnum : struct, Enum
        {
            return Enum.GetValues<TEnum>()
                       .Select(member => new KeyValuePair<string, string>(member.ToString(), LocalizationHelper.GetDescription(member)));
        }
    }
}
