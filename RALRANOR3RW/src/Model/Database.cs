/*
 * Describes numeric settings through an attribute placed on properties, and holds a set of
 * accessory order-number strings. The attribute's four constructors store a metric system, a unit,
 * a default value, lower and upper bounds and a conversion scale, plus an optional list of allowed
 * values with display labels. Every field is readonly and set only by a constructor, so the
 * getters return what was passed or derived there.
 */
namespace RALRANOR_3RW.Model
{
    using System;
    using System.Linq;
    using RALRANOR_3RW.Helpers;

    /// <summary>
    /// AllowMultiple lets one property carry several of these attributes.
    /// </summary>
    [AttributeUsage(validOn: AttributeTargets.Property, AllowMultiple = true)]
    public class MetricDefinitionAttribute : Attribute
    {
        private readonly MetricSystem metricSystem;
        public MetricSystem MetricSystem
        {
            get => metricSystem;
        }
        private readonly string unit;
        public string Unit
        {
            get => unit;
        }
        private readonly double defaultValue;
        public double DefaultValue
        {
            get => defaultValue;
        }
        private readonly string[] possibleValueStrings;
        public string[] PossibleValueStrings
        {
            get => possibleValueStrings;
        }
        private readonly double[] possibleValues;
        public double[] PossibleValues
        {
            get => possibleValues;
        }
        private readonly double maxValue;
        public double MaxValue
        {
            get => maxValue;
        }
        private readonly double minValue;
        public double MinValue
        {
            get => minValue;
        }
        /// <summary>
        /// Stays 1.0 unless the first or second constructor is given another scale; the two list
        /// constructors that derive their bounds always set 1.0.
        /// </summary>
        private readonly double conversionScale;
        public double ConversionScale
        {
            get => conversionScale;
        }
        /// <summary>
        /// Builds an open-ended definition: omitted bounds span the full double range, and
        /// PossibleValues and PossibleValueStrings stay null.
        /// </summary>
        public MetricDefinitionAttribute(
            MetricSystem metricSystem,
            string unit,
            double defaultValue,
            double maxValue = double.MaxValue,
            double minValue = double.MinValue,
            double conversionScale = 1.0
        )
        {
            this.metricSystem = metricSystem;
            this.unit = unit;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.defaultValue = defaultValue;
            this.conversionScale = conversionScale;
        }
        /// <summary>
        /// The bounds are stored as given and are not taken from the list, so they can be wider or
        /// narrower than the allowed values.
        /// </summary>
        public MetricDefinitionAttribute(
            MetricSystem metricSystem,
            string unit,
            double defaultValue,
            double[] possibleValues,
            double maxValue,
            double minValue,
            double conversionScale = 1.0
        )
        {
            this.metricSystem = metricSystem;
            this.unit = unit;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.defaultValue = defaultValue;
            this.possibleValues = possibleValues;
            this.possibleValueStrings = possibleValues.Select(s => s.ToStringCultureSpecific()).ToArray();
            this.conversionScale = conversionScale;
        }
        /// <summary>
        /// Derives the bounds from the list, so values 1, 2.5 and 4 give MinValue 1 and MaxValue 4.
        /// An empty list makes Min() throw InvalidOperationException. One to three loose double
        /// arguments bind to the first constructor's maxValue, minValue and conversionScale,
        /// because C# prefers a normal-form match over a params expansion. This constructor is
        /// chosen only for four or more values or an explicit array.
        /// </summary>
        public MetricDefinitionAttribute(
            MetricSystem metricSystem,
            string unit,
            double defaultValue,
            params double[] possibleValues
        )
        {
            this.metricSystem = metricSystem;
            this.unit = unit;
            this.defaultValue = defaultValue;
            this.possibleValues = possibleValues;
            this.possibleValueStrings = possibleValues.Select(s => s.ToStringCultureSpecific()).ToArray();
            this.minValue = possibleValues.Min();
            this.maxValue = possibleValues.Max();
            this.conversionScale = 1.0;
        }
        /// <summary>
        /// The labels are stored as given, with no formatting and no length check against the
        /// values. The bounds are derived from the values as in the params constructor.
        /// </summary>
        public MetricDefinitionAttribute(
            MetricSystem metricSystem,
            string unit,
            double defaultValue,
            double[] possibleValues,
            string[] possibleValueStrings
        )
        {
            this.metricSystem = metricSystem;
            this.unit = unit;
            this.defaultValue = defaultValue;
            this.possibleValues = possibleValues;
            this.possibleValueStrings = possibleValueStrings;
            this.minValue = possibleValues.Min();
            this.maxValue = possibleValues.Max();
            this.conversionScale = 1.0;
        }
    }
    /// <summary>
    /// Each field starts as an empty string, so an accessory that is never assigned reads as ""
    /// rather than null.
    /// </summary>
    public class AccessoryMLFBResult
    {
        public string CommunicationModuleMLFB = "";
        public string ComConnectionCableMLFB = "";
        public string ExternalDisplayMLFB = "";
        public string ExternalDisplayConnectionCableMLFB = "";
        public string IP65DoorMountingKitMLFB = "";
        public string IntegratedDisplayMLFB = "";
        public string IntegratedDisplayConnectionCableMLFB = "";
        public string HingedLidMLFB = "";
        public string Q91BrakingContactorMLFBOption1 = "";
        public string Q92BrakingContactorMLFBOption1 = "";
        public string Q91BrakingContactorMLFBOption2 = "";
        public string AdditionalFanMLFB = "";
        public string BypassContactorOption1 = "";
        public string BypassContactorOption2 = "";
        public string PushInLugsForWallMountingMLFB = "";
    }
}
