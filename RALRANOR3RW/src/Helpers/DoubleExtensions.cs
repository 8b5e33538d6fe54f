using System;
using System.Globalization;

namespace RALRANOR_3RW.Helpers
{
    /// <summary>
    /// Rounding, comparison and formatting of numbers.
    /// </summary>
    public static class DoubleExtensions
    {
        /// <summary>
        /// Enough '#' for every decimal a double can have, so no value is cut short or written
        /// with an exponent.
        /// </summary>
        private static readonly string WithoutExponentFormat = "0." + new string('#', 339);

        /// <summary>
        /// The culture numbers are shown and typed in. The application sets it from the user's
        /// locale; the views read their text back with it.
        /// </summary>
        public static CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;

        /// <summary>
        /// Rounds halves away from zero, so 2.25 at one decimal gives 2.3 (Math.Round would give
        /// 2.2).
        /// </summary>
        public static double RoundAwayFromZero(this double value, int decimals)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The text of files and logs, the same on every machine.
        /// </summary>
        public static string ToStringInvariant(this double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The text shown to the user, in Culture.
        /// </summary>
        public static string ToStringCultureSpecific(this double value)
        {
            return value.ToString(Culture);
        }

        /// <summary>
        /// Like ToStringCultureSpecific, but 0.00001 stays "0.00001" instead of "1E-05", so the
        /// text can be typed back into a field.
        /// </summary>
        public static string ToStringWithoutExponentialNotation(this double value)
        {
            return value.ToString(WithoutExponentFormat, Culture);
        }

        /// <summary>
        /// Both limits are inclusive, in either order: curve segments pass their ends as they fall.
        /// </summary>
        public static bool IsBetween(this double value, double lowerLimit, double upperLimit)
        {
            return value >= Math.Min(lowerLimit, upperLimit) && value <= Math.Max(lowerLimit, upperLimit);
        }

        /// <summary>
        /// Compares both values rounded to the given decimals, so differences below them do not
        /// count.
        /// </summary>
        public static bool IsEqualTo(this double value, double other, int decimals)
        {
            return value.RoundAwayFromZero(decimals) == other.RoundAwayFromZero(decimals);
        }

        /// <summary>
        /// Compares both values rounded to the given decimals.
        /// </summary>
        public static bool IsGreaterThan(this double value, double other, int decimals)
        {
            return value.RoundAwayFromZero(decimals) > other.RoundAwayFromZero(decimals);
        }

        /// <summary>
        /// Compares both values rounded to the given decimals, so -0.004 at two decimals is not
        /// smaller than 0.
        /// </summary>
        public static bool IsSmallerThan(this double value, double other, int decimals)
        {
            return value.RoundAwayFromZero(decimals) < other.RoundAwayFromZero(decimals);
        }

        /// <summary>
        /// Rounds up to the given decimals, so a lower limit never lies below the exact value:
        /// 1.231 at two decimals gives 1.24.
        /// </summary>
        public static double CeilingIn(this double value, int decimals)
        {
            double factor = Math.Pow(10, decimals);
            return Math.Ceiling(value * factor) / factor;
        }

        /// <summary>
        /// Rounds down to the given decimals, so an upper limit never lies above the exact value:
        /// 1.239 at two decimals gives 1.23.
        /// </summary>
        public static double FloorIn(this double value, int decimals)
        {
            double factor = Math.Pow(10, decimals);
            return Math.Floor(value * factor) / factor;
        }

        /// <summary>
        /// The largest even whole number not above the value: 4.18 gives 4, 5.9 gives 4.
        /// </summary>
        public static double FloorToEvenNumber(this double value)
        {
            return Math.Floor(value / 2) * 2;
        }
    }
}
