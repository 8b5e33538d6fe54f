/*
 * Holds an environmental condition, temperature and altitude, and converts it between the SI and
 * ASMS unit systems. Both values are always stored in SI (degrees Celsius and metres), whatever
 * Metric is set to. GetValueInMetric converts on the way out and SetValueInConfiguredMetric
 * converts on the way in, and any other property falls through to the base class. Equality and
 * hashing both use the two stored SI values.
 */
using System;
using System.Linq.Expressions;
using static System.Math;

namespace RALRANOR_3RW.Model
{
    [Serializable]
    public class EnvironmentalCondition : ModelBase<EnvironmentalCondition>
    {
        /// <summary>
        /// Kept in degrees Celsius. Conversion to Fahrenheit happens only when the value is read or
        /// written through the metric-aware methods.
        /// </summary>
        private double temperature;
        /// <summary>
        /// Kept in metres. Conversion to feet happens only when the value is read or written
        /// through the metric-aware methods.
        /// </summary>
        private double altitude;

        /// <summary>
        /// The ASMS list is the SI list converted with C * 1.8 + 32, for example -10 °C gives 14 °F
        /// and 60 °C gives 140 °F.
        /// </summary>
        [MetricDefinition(MetricSystem.SI, "°C", 40, new double[] { -10, -5, 0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60 })]
        [MetricDefinition(MetricSystem.ASMS, "°F", 104, new double[] { 14, 23, 32, 41, 50, 59, 68, 77, 86, 95, 104, 113, 122, 131, 140 })]
        [Localization("Temperature_Description")]
        [Precision(0, ValueSign.Unsigned)]
        public double Temperature
        {
            get { return this.temperature; }
            // Outside values arrive in the configured metric and reach SetField only after
            // conversion, so this setter must be given Celsius.
            private set { this.SetField(ref this.temperature, value, () => this.Temperature); }
        }

        /// <summary>
        /// Each ASMS entry is the SI entry converted to feet and rounded, for example 1500 m gives
        /// 4921 ft.
        /// </summary>
        [MetricDefinition(MetricSystem.SI, "m", 1000, new double[] { 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000 })]
        [MetricDefinition(MetricSystem.ASMS, "ft", 3281, new double[] { 3281, 4921, 6562, 8202, 9843, 11483, 13123, 14764, 16404 })]
        [Localization("Altitude_Description")]
        [Precision(0, ValueSign.Unsigned)]
        public double Altitude
        {
            get { return this.altitude; }
            private set { this.SetField(ref this.altitude, value, () => this.Altitude); }
        }

        public EnvironmentalCondition(MetricSystem metric)
        {
            // The fields are written directly rather than through SetField, so construction raises
            // no change notifications. They are SI values even for an ASMS instance, which
            // therefore reports 104 °F and 3281 ft.
            this.Metric = metric;

            this.temperature = 40;
            this.altitude = 1000;
        }

        public override double GetValueInMetric(Expression<Func<EnvironmentalCondition, double>> propertySelector)
        {
            // Dispatches on the name of the selected property. Unknown names go to the base
            // implementation.
            switch (GetPropertyInfo(propertySelector).Name)
            {
                case nameof(Temperature):
                    // For example, 40 °C is read as 40 * 1.8 + 32 = 104 °F. Unlike altitude, the
                    // result is not rounded.
                    return 
                        this.Metric == MetricSystem.SI ? this.temperature : ((this.temperature * 1.8) + 32);
                case nameof(Altitude):
                    // The result is rounded to whole feet, away from zero on a midpoint, so 1000 m
                    // reads as 3281 ft.
                    return this.Metric == MetricSystem.SI ? this.altitude : Round(this.altitude * MetricConversionConstants.MetersToFeet, MidpointRounding.AwayFromZero);
                default:
                    return base.GetValueInMetric(propertySelector);
            }
        }

        protected override void SetValueInConfiguredMetric(Expression<Func<EnvironmentalCondition, double>> propertySelector, double value)
        {
            switch (GetPropertyInfo(propertySelector).Name)
            {
                case nameof(Temperature):
                    // Inverse of the read conversion: (104 - 32) * 5 / 9 = 40 °C. The result is
                    // not rounded, so 75 °F stores 23.888… °C.
                    var valTemperature = this.Metric == MetricSystem.SI ? value : (value - 32) * (5.0 / 9.0);
                    this.SetField(ref this.temperature, valTemperature, () => this.Temperature);
                    break;
                case nameof(Altitude):
                    // Rounding to whole metres drops the fractional part on a round trip: 3281 ft
                    // becomes about 1000.05 m and is stored as 1000.
                    var valAltitude = this.Metric == MetricSystem.SI ? value :Round(value * MetricConversionConstants.FeetToMeters, MidpointRounding.AwayFromZero);
                    this.SetField(ref this.altitude, valAltitude, () => this.Altitude);
                    break;
                default:
                    base.SetValueInConfiguredMetric(propertySelector, value);
                    break;
            }
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The check is for an exact type, so an instance of a derived class never equals an
            // EnvironmentalCondition.
            if (obj.GetType() != typeof(EnvironmentalCondition))
            {
                return false;
            }

            var model = (EnvironmentalCondition)obj;
            // Compares the stored SI fields. double.Equals treats NaN as equal to NaN.
            return base.Equals(model) && this.temperature.Equals(model.temperature) && this.altitude.Equals(model.altitude);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // Multiply-by-397-then-xor hash over the same two values Equals compares.
                // unchecked lets the multiplication wrap instead of throwing on overflow.
                var hashCode = (base.GetHashCode() * 397) ^ this.Temperature.GetHashCode();
                hashCode = (hashCode * 397) ^ this.Altitude.GetHashCode();
                return hashCode;
            }
        }
    }
}
