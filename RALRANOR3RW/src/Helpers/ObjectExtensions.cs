using System;
using System.Globalization;
using System.Linq.Expressions;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Helpers
{
    /// <summary>
    /// Reads the cells of the import templates (a number comes as double, text as string, an empty
    /// cell as null) and tells plain values from objects.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// A number, or a text that reads as one in the invariant culture; anything else,
        /// including an empty cell, is NaN.
        /// </summary>
        public static double AsDouble(this object value)
        {
            if (value is double number)
            {
                return number;
            }

            return double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float,
                                   CultureInfo.InvariantCulture, out double result)
                ? result
                : double.NaN;
        }

        /// <summary>
        /// The cell's number rounded to the precision of the property it goes to, as a value typed
        /// into that field would be.
        /// </summary>
        public static double AsScaledDouble<T>(this object value, T model, Expression<Func<T, double>> selector) where T : ModelBase<T>
        {
            return value.AsDouble().RoundAwayFromZero(model.GetScale(selector));
        }

        /// <summary>
        /// True when the cell holds a member of TEnum by name or by number. Spaces and '/' are
        /// ignored, as the import strips them from texts such as "Design B/C/E".
        /// </summary>
        public static bool IsEnumeration<TEnum>(this object value) where TEnum : struct
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture).Replace(" ", string.Empty).Replace("/", string.Empty);
            return Enum.TryParse(text, out TEnum member) && Enum.IsDefined(typeof(TEnum), member);
        }

        /// <summary>
        /// True when the cell's number is one of the values the property offers in the model's
        /// metric system (e.g. 50 or 60 Hz).
        /// </summary>
        public static bool IsOptionOf<T>(this object value, T model, Expression<Func<T, double>> selector) where T : ModelBase<T>
        {
            // The options are keyed by their text, so the cell's number is compared as text of the
            // same format.
            return model.GetValueDictionary(selector).ContainsKey(value.AsDouble().ToStringCultureSpecific());
        }

        /// <summary>
        /// True for values with nothing inside to look through: primitives (numbers, bool, char),
        /// enums and strings. Null is not one.
        /// </summary>
        public static bool IsPrimitive(this object value)
        {
            return value != null && (value.GetType().IsPrimitive || value is Enum || value is string);
        }
    }
}
