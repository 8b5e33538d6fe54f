/*
 * Models an electrical supply as its frequency, its voltage and whether the network is isolated.
 * The constructor assigns the metric system and then fills frequency and voltage from the
 * MetricDefinition attribute defaults, which differ per system: SI gives 50 Hz and 400 V, and ASMS
 * gives 60 Hz and 460 V. The voltage choices can be narrowed by site altitude. Equality and
 * hashing cover the base state plus all three values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Defines the basic characteristics of power supply.
    /// </summary>
    [Serializable]
    public class Supply : ModelBase<Supply>
    {
        /// <summary>
        /// Both tuples share the same voltage limit and differ only in the altitude value, which
        /// VoltageLimitAtAltitude picks by Metric.
        /// </summary>
        private static readonly System.Tuple<double, double> VoltageLimitAtAltitudeSI = new(Constants.Voltage480, 2000.0);
        private static readonly System.Tuple<double, double> VoltageLimitAtAltitudeASMS = new(Constants.Voltage480, 6562.0);

        /// <summary>
        /// Gets a tuple (voltage limit, altitude limit) representing that above the altitude (numeric part of item 2), 
        /// the wye-delta connection is no longer possible and voltages below the limit (numeric part of item 1) will be displayed. 
        /// </summary>
        public Tuple<double, double> VoltageLimitAtAltitude
        {
            get
            {
                // Every metric other than SI, not only ASMS, gets the ASMS tuple.
                return Metric switch
                {
                    MetricSystem.SI => VoltageLimitAtAltitudeSI,
                    _ => VoltageLimitAtAltitudeASMS,
                };
            }
        }

        private double frequency;
        /// <summary>Gets or set supply frequency in Hertz.</summary>
        [MetricDefinition(MetricSystem.SI, "Hz", 50.0, new[] { 50.0, 60.0 }, new[] { "50", "60" })]
        [MetricDefinition(MetricSystem.ASMS, "Hz", 60.0, new[] { 50.0, 60.0 }, new[] { "50", "60" })]
        [Localization("Frequency_Description")]
        public double Frequency
        {
            get { return frequency; }
            private set { SetField(ref frequency, value, nameof(Frequency)); }
        }
        private double voltage;
        /// <summary>Gets or set supply voltage in Volts.</summary>
        [MetricDefinition(MetricSystem.SI, "V", 400.0, new[] { 200.0, 208, 220, 230, 240, 346, 380, 400, 415, 440, 460, 480, 500, 525, 550, 575, 600, 660, 690 })]
        [MetricDefinition(MetricSystem.ASMS, "V", 460.0, new[] { 200.0, 208, 220, 230, 240, 346, 380, 400, 415, 440, 460, 480, 500, 525, 550, 575, 600, 660, 690 })]
        [Localization("Voltage_Description")]
        public double Voltage
        {
            get { return voltage; }
            private set { SetField(ref voltage, value, nameof(Voltage)); }
        }
        /// <summary>Gets or set isolated supply condition.</summary>
        public bool ITNetwork { get; set; }

        /// <summary>Default constructor</summary>
        public Supply(MetricSystem metric)
        {
            Metric = metric;
            Frequency = this.GetDefault(x => x.Frequency);
            Voltage = this.GetDefault(x => x.Voltage);
        }

        public Dictionary<string, string> GetVoltageValueDictionaryAtAltitude(double siteAltitudeSI)
        {
            Dictionary<string, string> originalDictionary = this.GetValueDictionary(x => x.Voltage);
            return (siteAltitudeSI > VoltageLimitAtAltitudeSI.Item2 ? 
                originalDictionary.Where(x => Convert.ToDouble(x.Key) <= VoltageLimitAtAltitudeSI.Item1) 
                : 
                originalDictionary.Select(x => x))
                .ToDictionary(b => b.Key, b => b.Value); 
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a derived instance never equals a Supply.
            if (obj.GetType() != GetType()) return false;
            Supply other = (Supply)obj;
            return base.Equals(other) && frequency.Equals(other.frequency) && voltage.Equals(other.voltage)
                   && ITNetwork == other.ITNetwork;
        }
        public override int GetHashCode()
        {
            // The unchecked block lets the multiply-by-397 combination wrap on overflow rather
            // than throw. It hashes the same three values that Equals compares.
            unchecked
            {
                var hashCode = base.GetHashCode();
                hashCode = (hashCode*397) ^ Frequency.GetHashCode();
                hashCode = (hashCode*397) ^ Voltage.GetHashCode();
                hashCode = (hashCode*397) ^ ITNetwork.GetHashCode();
                return hashCode;
            }
        }
    }
}
