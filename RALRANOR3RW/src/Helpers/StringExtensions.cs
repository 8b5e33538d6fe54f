using System;
using System.Text.RegularExpressions;

namespace RALRANOR_3RW.Helpers
{
    /// <summary>
    /// Helpers on the text of names and of enum members.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The enum member of that name (or number); throws for any other text.
        /// </summary>
        public static T AsEnum<T>(this string value) where T : struct
        {
            return Enum.Parse<T>(value);
        }

        /// <summary>
        /// Makes a new name for a copy. With shouldMarkIncrementFirst the name is marked as a copy
        /// by a new counter ("Pump" gives "Pump_1", and "Pump_1" gives "Pump_1_1"); without it the
        /// counter the name ends with is raised ("Pump_1" gives "Pump_2"), or a first one is added.
        /// </summary>
        public static string IncrementName(this string name, bool shouldMarkIncrementFirst = false)
        {
            Match counter = Regex.Match(name, @"_(\d+)$");
            if (shouldMarkIncrementFirst || !counter.Success)
            {
                return name + "_1";
            }

            return name.Substring(0, counter.Index) + "_" + (int.Parse(counter.Groups[1].Value) + 1);
        }
    }
}
