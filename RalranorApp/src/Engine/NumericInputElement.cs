using System.Text.Json.Serialization;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// A number field: its value is text in DoubleExtensions.Culture, with the sign, decimal
    /// digits and limits the presenter gives it. The limits are null where there is none (NaN).
    /// </summary>
    public class NumericInputElement : InputElementBase
    {
        private bool sign;
        private int allowedDecimalDigits;
        private double? minValue;
        private double? maxValue;

        public NumericInputElement(string id, bool readOnly = false) : base(id, "number", readOnly)
        {
        }

        /// <summary>
        /// Whether a negative number may be typed.
        /// </summary>
        public bool Sign
        {
            get => sign;
            set => Set(ref sign, value);
        }

        public int AllowedDecimalDigits
        {
            get => allowedDecimalDigits;
            set => Set(ref allowedDecimalDigits, value);
        }

        /// <summary>
        /// Where the decimal digits depend on the number itself (CalculateAllowedNumberOfDecimalDigits).
        /// </summary>
        [JsonIgnore]
        public DecimalScaleNumberCalculator CalculateAllowedDecimalDigits { get; set; }

        public double? MinValue
        {
            get => minValue;
            set => Set(ref minValue, Finite(value));
        }

        public double? MaxValue
        {
            get => maxValue;
            set => Set(ref maxValue, Finite(value));
        }

        /// <summary>
        /// JSON has no NaN or infinity, and neither is a limit the page could apply.
        /// </summary>
        private static double? Finite(double? limit)
        {
            return limit.HasValue && double.IsFinite(limit.Value) ? limit : null;
        }
    }
}
