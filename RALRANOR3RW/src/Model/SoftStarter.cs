/*
 * Models one soft-starter catalogue entry built from a SoftStarterDto. Fixed capability flags and
 * limits come from the DTO, while site conditions (ambient temperature, altitude, supply voltage,
 * overload class, requested options) are settable and checked against the starter's family. The
 * family and frame size are parsed from the model string, and they drive nearly every
 * family-specific switch, from control-voltage choices to minimum currents. RatedCurrent
 * multiplies the rated-current definition by an inside-delta factor and an altitude derating
 * factor, so SiteAltitude must hold a listed altitude before it is read. GetSoftStarterDetail runs
 * the Get*Functions methods, which copy values, localized labels and HTML check or cross marks
 * into a SoftStarterCompareModel for side-by-side display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model.ThermalData;

namespace RALRANOR_3RW.Model
{
	/// <summary>
	/// Binary-serializable, except for the thermal details field further down, which carries
	/// NonSerialized.
	/// </summary>
	[Serializable]
    public class SoftStarter
    {
        /// <summary>
        /// NaN marks that no supply voltage has been chosen yet. SetSupplyVoltage is the only
        /// writer, and GetAvailableVoltageRanges refuses to run while the value is still NaN.
        /// </summary>
        private double supplyVoltage = double.NaN;

        /// <summary>
        /// These are the only values AmbientTemperature accepts, in steps of 5 from -10 to 60. The
        /// setter matches exactly, so 40 passes and 42 is rejected. GetAmbientTemperature's
        /// conversion table has one entry for each of these values.
        /// </summary>
        private static readonly double[] AmbientTemperatureRange = new[]
        {
            -10.0d, -5.0d, 0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60
        };

        /// <summary>
        /// √3 ≈ 1.732. It multiplies the rated current when the entry is an inside-delta variant;
        /// otherwise InsideDeltaCurrentFactor returns 1.
        /// </summary>
        private static readonly double InsideDeltaCurrentScaleConstant = Math.Sqrt(3);

        /// <summary>
        /// Derating factor per site altitude in metres, looked up by exact key. SiteAltitude only
        /// accepts these nine keys, and RatedCurrent is multiplied by the matching value, e.g. 2500
        /// gives 0.883. Values between keys, such as 1200, are rejected rather than interpolated.
        /// </summary>
        private static readonly Dictionary<double, double> AltitudeScaleFactors = new Dictionary<double, double>
        {
            {1000, 1.000 },
            {1500, 0.958 },
            {2000, 0.917 },
            {2500, 0.883 },
            {3000, 0.850 },
            {3500, 0.817 },
            {4000, 0.783 },
            {4500, 0.750 },
            {5000, 0.717 }
        };

		//SIZE
        private const int maxSize = 48;
        /// <summary>
        /// Full type designation. Its first five characters select Family and characters six and
        /// seven give Size, so both properties need a model at least seven characters long.
        /// </summary>
        private readonly string model;
        /// <summary>
        /// Held as a double but exposed through RbId as an int, where the cast truncates any
        /// fraction. It also takes part in Equals and GetHashCode.
        /// </summary>
        private readonly double rbID;
        private readonly bool isInsideDelta;
        /// <summary>
        /// Can only be true for 3RW40 starters whose size is below maxSize, as the HasAdditionalFan
        /// setter enforces.
        /// </summary>
        private bool hasAdditionalFan;
        private OverloadClassType overloadClass;
        private readonly double maxSupportedAltitude;
        private readonly double maxSupportedStartingTime;
        /// <summary>
        /// Copied into a fresh list in the constructor, so later changes to the DTO's collection do
        /// not reach this starter. SupportsVoltage, SetSupplyVoltage and GetAvailableVoltageRanges
        /// scan it in its stored order.
        /// </summary>
        private readonly List<VoltageRange> supportedVoltages;
        private VoltageRange voltageConfiguration;
        /// <summary>
        /// Supplies the base rated current for a family, a whole-degree ambient temperature and an
        /// overload class. CalculateRatedCurrent then scales that result.
        /// </summary>
        private SoftStarterRatedCurrentDefinition ratedCurrentDefinition;
        private double ambientTemperature;
        /// <summary>
        /// The constructor never sets it, so it starts at 0, which is not a key of
        /// AltitudeScaleFactors. RatedCurrent, and everything that reads it, throws until a listed
        /// altitude is assigned.
        /// </summary>
        private double siteAltitude;
        /// <summary>
        /// Options the user asked for. The setter checks them with SupportsAdditionalFunctions and
        /// then re-derives the default control supply voltage.
        /// </summary>
        private AdditionalFunctions additionalFunctions;
        /// <summary>
        /// Capability flags copied once from the DTO. SupportsAdditionalFunctions compares
        /// requested options against them, and the Get*Functions methods show them in the
        /// comparison model.
        /// </summary>
        private readonly bool supportsMotorOverloadProtection;
        private readonly bool supportsThermistorMotorProtection;
        private readonly bool supportsDeviceOverloadProtection;
        private readonly bool supportsMotorHeating;
        private readonly bool supportsProfibusDp;
        private readonly bool supportsProfinet;
        private readonly bool supportsProfinetStandard;
        private readonly bool supportsModbusTcp;
        private readonly bool supportsModbusRtu;
        private readonly bool supportsEthernetIP;
        private readonly bool supportsTorqueControlStarting;
        private readonly bool supportsBreakawayTorqueStarting;
        private readonly bool supportsSoftTorqueStarting;
        private readonly bool supportsExternalDisplay;
        private readonly bool supportsIntegratedDisplay;
        private readonly bool supportsStandardHMI;
        private readonly bool supportsHighFeatureHMI;
        private readonly bool supportsIP65Kit;
        private readonly bool supportsATEXCertification;
        private readonly bool supportsCoastDownStopping;
        private readonly bool supportsSoftStopping;
        private readonly bool supportsPumpStopping;
        private readonly bool supportsTorqueControlStopping;
        private readonly bool supportsDCBrakingStopping;
        /// <summary>
        /// Longest ramp-down time accepted for the ramped stopping modes and for DC and dynamic
        /// braking. A request exactly at the limit passes, because every check uses &lt;=.
        /// </summary>
        private readonly double rampDownTimeUpperLimit;
        private readonly bool supportsSlowSpeedMode;
        private readonly bool supportsAutoparameterization;
        private readonly bool supportsPumpCleaning;
        private readonly bool supportsAnalogOutput;
        private readonly bool supportsConditionMonitoring;
        private readonly bool supportsFullSpeedReverse;
        private readonly bool supportsAlternativeStoppingFunction;
        private readonly bool supportsExternalBypassOperation;
        private readonly bool supportsReverseBraking;
        /// <summary>
        /// Serializers that honour NonSerialized skip this field, leaving it null in a deserialized
        /// instance. MaxCurrentValue, MinimumSupportedCurrent and the ServiceFactor setter all
        /// dereference it.
        /// </summary>
        [NonSerialized]
        private readonly ThermalDataBase thermalDetails;
        /// <summary>
        /// Stored as given. For 3RW55 and 3RW5F starters the setter also pushes the value into the
        /// thermal details.
        /// </summary>
        private double serviceFactor;
        //NEEDED FOR OLD SAVE FILES
        [Obsolete("This field is kept for old save files only", error: true)]
        public string SANFTSTARTERINDEX;

        
        
        /// <summary>
        /// Copies every fixed value from the DTO first, then applies defaults in an order that
        /// matters. The model must already be set, because Family, the OverloadClass check and the
        /// voltage options all parse it. additionalFunctions is reset before the control-voltage
        /// default is chosen, because the 3RW40 options read it.
        /// </summary>
        public SoftStarter(SoftStarterDto dto)
        {
            rbID = dto.RbId;
            model = dto.StarterModel;
            ratedCurrentDefinition = dto.RatedCurrentDefinition;
            maxSupportedAltitude = dto.MaxSupportedAltitude;
            maxSupportedStartingTime = dto.MaxSupportedStartingTime;
            thermalDetails = dto.ThermalDetails;
            supportedVoltages = new List<VoltageRange>(dto.SupportedVoltages);
            isInsideDelta = dto.IsInsideDelta;
            supportsMotorOverloadProtection = dto.SupportsMotorOverloadProtection;
            supportsThermistorMotorProtection = dto.SupportsThermistorMotorProtection;
            supportsDeviceOverloadProtection = dto.SupportsDeviceOverloadProtection;
            supportsMotorHeating = dto.SupportsMotorHeating;
            supportsProfibusDp = dto.SupportsProfibusDp;
            supportsProfinet = dto.SupportsProfinet;
            supportsProfinetStandard = dto.SupportsProfinetStandard;
            supportsModbusTcp = dto.SupportsModbusTcp;
            supportsModbusRtu = dto.SupportsModbusRtu;
            supportsEthernetIP = dto.SupportsEthernetIP;
            supportsTorqueControlStarting = dto.SupportsTorqueControlStarting;
            supportsBreakawayTorqueStarting = dto.SupportsBreakawayTorqueStarting;
            supportsSoftTorqueStarting = dto.SupportsSoftTorqueStarting;
            supportsExternalDisplay= dto.SupportsExternalDisplay;
            supportsIntegratedDisplay = dto.SupportsIntegratedDisplay;
            supportsStandardHMI= dto.SupportsStandardHMI;
            supportsHighFeatureHMI= dto.SupportsHighFeatureHMI;
            supportsIP65Kit= dto.SupportsIP65Kit;
            supportsATEXCertification = dto.SupportsATEXCertification;
            supportsCoastDownStopping = dto.SupportsCoastDownStopping;
            supportsSoftStopping= dto.SupportsSoftStopping;
            supportsPumpStopping= dto.SupportsPumpStopping;
            supportsTorqueControlStopping= dto.SupportsTorqueControlStopping;
            supportsDCBrakingStopping= dto.SupportsDCBrakingStopping;
            rampDownTimeUpperLimit= dto.RampDownTimeUpperLimit;
            supportsSlowSpeedMode= dto.SupportsSlowSpeedMode;
            supportsAutoparameterization= dto.SupportsAutoparameterization;
            supportsPumpCleaning= dto.SupportsPumpCleaning;
            supportsAnalogOutput= dto.SupportsAnalogOutput;
            supportsConditionMonitoring= dto.SupportsConditionMonitoring;
            supportsFullSpeedReverse= dto.SupportsFullSpeedReverse;
            supportsAlternativeStoppingFunction= dto.SupportsAlternativeStoppingFunction;
            supportsExternalBypassOperation = dto.SupportsExternalBypassOperation;
            supportsReverseBraking = dto.SupportsReverseBraking;
            
            // Must run before SetControlSupplyVoltageToDefault, which for 3RW40 starters reads
            // AdditionalFunctions.ThermistorMotorProtection.
            additionalFunctions = default(AdditionalFunctions);
            SetControlSupplyVoltageToDefault();
            // Goes through the validating setter, so the value has to match the family. A 3RW30
            // only accepts Class_NotApplicable, and every other family rejects it.
            OverloadClass = Family == SoftStarterFamily._3RW30
                ? OverloadClassType.Class_NotApplicable
                : OverloadClassType.Class_10;
            // Defaults for the thermal-load inputs: one start per hour and an on-period of 60.
            // ThermalLoadPercentage divides the first by MaxNumStartsPerHourAtAnyOnPeriod.
            MinimumStartsPerHour = 1;
            OnPeriod = 60;
            // Set through the property, so 40 is checked against AmbientTemperatureRange.
            // supplyVoltage stays NaN and siteAltitude stays 0 until the caller sets them.
            AmbientTemperature = 40;
        }

        public string Model
        {
            get
            {
                return model;
            }
        }

        /// <summary>
        /// Replaces every 'F' in the model with '5', so a model beginning "3RW5F" is shown as
        /// beginning "3RW55". GetModelText then appends " Failsafe" for that family, which keeps
        /// the two distinguishable.
        /// </summary>
        public string ModelAsTag
        {
            get
            {
                return model.Replace('F', '5');
            }
        }

        public int RbId
        {
            get
            {
                return (int) rbID;
            }
        }

        public SoftStarterFamily Family
        {
            get
            {
                // Builds the enum name from an underscore and the first five model characters,
                // e.g. "3RW4024" becomes "_3RW40". Enum.Parse throws ArgumentException for a
                // prefix with no matching member, and Substring throws if the model has fewer than
                // five characters. The value is parsed again on every read.
                return (SoftStarterFamily)Enum.Parse(typeof(SoftStarterFamily), "_" + Model.Substring(0, 5));
            }
        }

        public double MaxCurrentValue
        {
            get
            {
                // 3RW30 and 3RW44 report double.MaxValue without reading thermal data. MaxCurrent
                // separately turns 3RW30 into NaN for display.
                if (Family == SoftStarterFamily._3RW30 || Family == SoftStarterFamily._3RW44)
                {
                    return double.MaxValue;
                }

                double maxCurrentValue;
                if (Family == SoftStarterFamily._3RW40)
                {
                    // 3RW40 uses I_CL10_40C and all other families I_CL05_40C, each multiplied by
                    // Cell42. The cast throws InvalidCastException when the thermal details are
                    // not a ThermalData3RW4X5XBase.
                    maxCurrentValue = ((ThermalData3RW4X5XBase)ThermalDetails).I_CL10_40C * ((ThermalData3RW4X5XBase)ThermalDetails).Cell42;
                }
                else
                {
                    maxCurrentValue = ((ThermalData3RW4X5XBase)ThermalDetails).I_CL05_40C * ((ThermalData3RW4X5XBase)ThermalDetails).Cell42;
                }

                // Rounded to two decimals with midpoints away from zero, e.g. 12.3456 becomes
                // 12.35.
                return Math.Round(maxCurrentValue, 2, MidpointRounding.AwayFromZero);
            }
        }
        
        public int Size
        {
            get
            {
                int size;
                // Characters six and seven hold the frame size, e.g. "3RW4024" gives 24. If they
                // are not digits, TryParse leaves size at 0, which counts as a small frame in
                // every comparison against maxSize.
                Int32.TryParse(Model.Substring(5, 2), out size);
                return size;
            }
        }

        public double MinimumSupportedRelStartingCurrent
        {
            get
            {
                // Returns NaN for 3RW30, which getMinRelStartingCurrent shows as "-", and
                // double.MaxValue for any family not listed.
                switch (Family)
                {
                    case SoftStarterFamily._3RW30:
                        return double.NaN;
                    case SoftStarterFamily._3RW40:
                    case SoftStarterFamily._3RW51:
                    case SoftStarterFamily._3RW52:
                    case SoftStarterFamily._3RW50:
                        return 1.3d;
                    case SoftStarterFamily._3RW44:
                    case SoftStarterFamily._3RW55:
                    case SoftStarterFamily._3RW5F:
                        return 1.25d;
                    default:
                        return double.MaxValue;
                }
            }
        }

        public int MaxNumStartsPerHour { get; set; }

        /// <summary>
        /// Divisor of ThermalLoadPercentage. Neither start limit is assigned anywhere in this
        /// class, so callers must fill both before the percentage means anything.
        /// </summary>
        public int MaxNumStartsPerHourAtAnyOnPeriod { get; set; }

        public bool IsInsideDelta
        {
            get
            {
                return isInsideDelta;
            }
        }

        public bool HasAdditionalFan 
        {
            get
            {
                return hasAdditionalFan;
            }
            set
            {
                // Only switching the fan on is checked. True is allowed just for 3RW40 starters
                // with size below 48, e.g. size 24 passes and size 55 throws. False is always
                // accepted, whatever the family.
                if (value)
                {
                    if (Family != SoftStarterFamily._3RW40 || Size >= maxSize)
                    {
                        throw new ArgumentException("additional fan is applicable only for small 3RW40 soft starters", nameof(value));
                    }
                }

                hasAdditionalFan = value;
            }
        }

        public OverloadClassType OverloadClass
        {
            get
            {
                return overloadClass;
            }
            set
            {
                // Together these two checks tie Class_NotApplicable to the 3RW30 family in both
                // directions. Any real class on a 3RW30 throws, and NotApplicable on any other
                // family throws.
                if (value == OverloadClassType.Class_NotApplicable && Family != SoftStarterFamily._3RW30)
                {
                    throw new ArgumentException("Class_NotApplicable is only for 3RW30 soft starters");
                }

                if (value != OverloadClassType.Class_NotApplicable && Family == SoftStarterFamily._3RW30)
                {
                    throw new ArgumentException($"3RW30 soft starter family does not support overload class type {value}");
                }
                    
                overloadClass = value;
            }
        }

        public OverloadClassType VisualOverloadClassType
        {
            get
            {
                // For the 3RW5x families the stored class is translated to the designation shown
                // to the user, e.g. Class_10 displays as Class_10E. The stored overloadClass,
                // which RatedCurrent uses, keeps the untranslated value.
                if (Family == SoftStarterFamily._3RW52 || Family == SoftStarterFamily._3RW55 || Family == SoftStarterFamily._3RW5F || Family == SoftStarterFamily._3RW51 || Family == SoftStarterFamily._3RW50)
                {
                    switch (overloadClass)
                    {
                        case OverloadClassType.Class_5:
                            return OverloadClassType.Class_10A;
                        case OverloadClassType.Class_10:
                            return OverloadClassType.Class_10E;
                        case OverloadClassType.Class_20:
                            return OverloadClassType.Class_20E;
                        case OverloadClassType.Class_30:
                            return OverloadClassType.Class_30E;
                        default:
                            return overloadClass;
                    }
                }
                else
                {
                    return overloadClass;
                }
            }
        }

        public int MinimumStartsPerHour { get; set; }

        public int OnPeriod { get; set; }

        public double ThermalLoadPercentage
        {
            get
            {
                // Share of the permitted start rate in use, capped at 100. One start against a
                // limit of 4 gives 25, and 8 against 4 gives 200, which is then capped. With a
                // limit of 0 the double division yields infinity, capped to 100, or NaN when the
                // minimum is also 0, and Math.Min passes NaN through.
                return Math.Min(((MinimumStartsPerHour * 100.0) / MaxNumStartsPerHourAtAnyOnPeriod), 100.0);
            }
        }

        /// <summary>
        /// Not checked against GetTypeOfTerminalsOptions, so callers must keep it among the offered
        /// values.
        /// </summary>
        public TerminalsType Terminals { get; set; }

        public Dictionary<string, string> GetTypeOfTerminalsOptions()
        {
            // Keys are enum names and values their descriptions. 3RW51 offers screw terminals
            // only; every other family offers screw and spring-loaded.
            if (Family == SoftStarterFamily._3RW51)
            {
                return new Dictionary<string, string>
                {
                    {TerminalsType.Screw.ToString(), TerminalsType.Screw.GetDescription()},
                };
            }
            return new Dictionary<string, string>
            {
                {TerminalsType.Screw.ToString(), TerminalsType.Screw.GetDescription()},
                {TerminalsType.SpringLoaded.ToString(), TerminalsType.SpringLoaded.GetDescription()},
            };
        }

        /// <summary>
        /// Assigned without validation. The constructor and every accepted AdditionalFunctions
        /// assignment overwrite it with the first entry from ControlSupplyVoltageOptions.
        /// </summary>
        public ControlSupplyVoltageType ControlSupplyVoltage { get; set; }


        public Dictionary<string, string> GetControlSupplyVoltageOptions()
        {
            // Exposes the family's voltage choices keyed by enum name with their descriptions, in
            // the same order whose first entry serves as the default.
            return ControlSupplyVoltageOptions().ToDictionary(s=>s.ToString(), s=>s.GetDescription());
        }

        private IEnumerable<ControlSupplyVoltageType> ControlSupplyVoltageOptions()
        {
            // A capacity of 2 matches the most entries any family adds. Every branch adds at least
            // one entry, so First() in SetControlSupplyVoltageToDefault always has an element. A
            // family not listed throws ArgumentException with an empty message.
            List<ControlSupplyVoltageType> optionList = new List<ControlSupplyVoltageType>(2);
            switch (Family)
            {
                case SoftStarterFamily._3RW30:
                    Add3RW30Options(optionList);
                    break;
                case SoftStarterFamily._3RW51:
                    Add3RW51Options(optionList);
                    break;
                case SoftStarterFamily._3RW40:
                    Add3RW40Options(optionList);
                    break;
                case SoftStarterFamily._3RW52:
                case SoftStarterFamily._3RW55:
                case SoftStarterFamily._3RW50:
                case SoftStarterFamily._3RW5F:
                    Add3RW52And3RW55Options(optionList);
                    break;
                case SoftStarterFamily._3RW44:
                    Add3RW44Options(optionList);
                    break;
                default:
                    throw new ArgumentException(string.Empty);
            }
            
            return optionList;
        }

        private void Add3RW44Options(List<ControlSupplyVoltageType> optionList)
        {
            optionList.Add(ControlSupplyVoltageType.AC_230V);
            optionList.Add(ControlSupplyVoltageType.AC_115V);
        }

        private void Add3RW30Options(List<ControlSupplyVoltageType> optionList)
        {
            optionList.Add(ControlSupplyVoltageType.AC_DC_110_230V);
            optionList.Add(ControlSupplyVoltageType.AC_DC_24V);
        }

        private void Add3RW51Options(List<ControlSupplyVoltageType> optionList)
        {
            optionList.Add(ControlSupplyVoltageType.AC_110_250V);
        }

        private void Add3RW52And3RW55Options(List<ControlSupplyVoltageType> optionList)
        {
            optionList.Add(ControlSupplyVoltageType.AC_110_250V);
            optionList.Add(ControlSupplyVoltageType.AC_DC_24V);
        }

        private void Add3RW40Options(List<ControlSupplyVoltageType> optionList)
        {
            // Small 3RW40 frames (size below 48) offer AC/DC supplies. Requesting thermistor motor
            // protection leaves only the 24 V variant, so the default moves from AC_DC_110_230V to
            // AC_DC_24V. Frames of 48 and above offer AC 230 V first, then AC 115 V.
            if (Size < maxSize)
            {
                if (AdditionalFunctions.ThermistorMotorProtection)
                {
                    optionList.Add(ControlSupplyVoltageType.AC_DC_24V);
                }
                else
                {
                    optionList.Add(ControlSupplyVoltageType.AC_DC_110_230V);
                    optionList.Add(ControlSupplyVoltageType.AC_DC_24V);
                }
            }
            else
            {
                optionList.Add(ControlSupplyVoltageType.AC_230V);
                optionList.Add(ControlSupplyVoltageType.AC_115V);
            }
        }

        private void SetControlSupplyVoltageToDefault()
        {
            // Takes the first offered option, so the order of the Add calls in each Add*Options
            // helper decides the default.
            ControlSupplyVoltage = ControlSupplyVoltageOptions().First();
        }

        public double MaxSupportedAltitude
        {
            get
            {
                return maxSupportedAltitude;
            }
        }

        public double MaxSupportedStartingTime
        {
            get
            {
                return maxSupportedStartingTime;
            }
        }

        public IEnumerable<VoltageRange> SupportedVoltages
        {
            get
            {
                return supportedVoltages;
            }
        }
        

        public bool SupportsVoltage(double value)
        {
            // True when any supported range contains the value. Each range's bounds are tested
            // with IsBetween.
            return SupportedVoltages.Any(s => value.IsBetween(s.Lower, s.Upper));
        }

        public IEnumerable<KeyValuePair<string, string>> GetAvailableVoltageRanges()
        {
            // SetSupplyVoltage has to run first; NaN is the unset marker.
            if (double.IsNaN(supplyVoltage))
            {
                throw new ArgumentException("first set supply voltage");
            }

            // Lists every range that contains the current supply voltage, keyed and valued by the
            // range's string form. ToDictionary throws if two ranges render to the same string.
            return SupportedVoltages.Where(s => supplyVoltage.IsBetween(s.Lower, s.Upper))
                .ToDictionary(s=>s.ToString(), s=>s.ToString());
        }

        /// <summary>
        /// Plain storage with no validation. The next SetSupplyVoltage call overwrites it with the
        /// range matching the new voltage.
        /// </summary>
        public VoltageRange VoltageConfiguration
        {
            get { return voltageConfiguration; }
            set { voltageConfiguration = value; }
        }

        public double SupplyVoltage
        {
            get
            {
                return supplyVoltage;
            }
        }

        public void SetSupplyVoltage(double value)
        {
            // Validates before changing anything, so a rejected voltage leaves both supplyVoltage
            // and voltageConfiguration untouched. When ranges overlap, the first matching range in
            // the DTO's order wins.
            if (!SupportsVoltage(value))
            {
                throw new ArgumentException("this voltage is not supported");
            }

            voltageConfiguration = SupportedVoltages.First(k => value.IsBetween(k.Lower, k.Upper));
            supplyVoltage = value;
        }

        public double MinimumSupportedCurrent
        {
            get
            {
                // With motor overload protection requested, the bare thermal-data minimum applies
                // as it is. Otherwise GetMinimumSupportedCurrent scales it by family.
                var bareValue = thermalDetails.BareMinimumSupportedCurrent;
                return additionalFunctions.MotorOverloadProtection ? bareValue : GetMinimumSupportedCurrent(bareValue);
            }
        }

        

        private double GetMinimumSupportedCurrent(double bareValue)
        {
            switch (Family)
            {
                case SoftStarterFamily._3RW30:
                    // 3RW30 ignores the bare value and uses a tenth of RatedCurrent with a floor
                    // of 1, e.g. rated 8 gives max(0.8, 1) = 1. Because this reads RatedCurrent,
                    // SiteAltitude must already be set.
                    return Math.Max(RatedCurrent * 0.1, 1);
                case SoftStarterFamily._3RW40:
                    // 3RW40 takes a fifth of the bare value with a floor of 2, e.g. bare 5 gives 2
                    // and bare 20 gives 4. The remaining families apply a plain factor without a
                    // floor.
                    return Math.Max(bareValue * 0.2, 2);
                case SoftStarterFamily._3RW44:
                    return bareValue * 0.08;
                case SoftStarterFamily._3RW50:
                    return bareValue * 0.15;
                case SoftStarterFamily._3RW51:
                    return bareValue * 0.15;
                case SoftStarterFamily._3RW52:
                    return bareValue * 0.15;
                case SoftStarterFamily._3RW55:
                    return bareValue * 0.10;
                case SoftStarterFamily._3RW5F:
                    return bareValue * 0.10;
                default:
                    throw new ArgumentOutOfRangeException(string.Empty);
            }
        }

        public double MinimumSupportedRelVoltage
        {
            get
            {
                return GetMinimumSupportedRelVoltage();
            }
        }

        /// <summary>
        /// Per-family constants. A family not listed throws ArgumentOutOfRangeException with an
        /// empty parameter name.
        /// </summary>
        private double GetMinimumSupportedRelVoltage()
        {
            switch (Family)
            {
                case SoftStarterFamily._3RW30:
                    return 40;
                case SoftStarterFamily._3RW40:
                    return 40;
                case SoftStarterFamily._3RW44:
                    return 20;
                case SoftStarterFamily._3RW51:
                    return 30;
                case SoftStarterFamily._3RW52:
                    return 30;
                case SoftStarterFamily._3RW55:
                    return 30;
                case SoftStarterFamily._3RW50:
                    return 30;
                case SoftStarterFamily._3RW5F:
                    return 30;
                default:
                    throw new ArgumentOutOfRangeException(string.Empty);
            }
        }

        /// <summary>
        /// Typed as object because the comparison model receives HTML character references here,
        /// while sibling properties hand back boxed bools or ints. The trailing asterisk separates
        /// the 3RW50, 3RW51 and 3RW52 marks from the plain 3RW55 and 3RW5F ones.
        /// </summary>
        public object SupportsOperatingMeasuredValueDisplay
        {
            get
            {
                return GetSupportsOperatingMeasuredValueDisplay();
            }
        }

        private object GetSupportsOperatingMeasuredValueDisplay()
        {
            switch (Family)
            {
                case SoftStarterFamily._3RW30:
                    return "&#x2717;"; //✗
                case SoftStarterFamily._3RW40:
                    return "&#x2717;"; //✗
                case SoftStarterFamily._3RW50:
                    return "&#10003;*"; //✓
                case SoftStarterFamily._3RW51:
                    return "&#10003;*"; //✓
                case SoftStarterFamily._3RW52:
                    return "&#10003;*"; //✓
                case SoftStarterFamily._3RW55:
                    return "&#10003;"; //✓
                case SoftStarterFamily._3RW5F:
                    return "&#10003;"; //✓
                default:
                    throw new ArgumentOutOfRangeException(string.Empty);
            }
        }

        public object SupportsInsideDelta
        {
            get
            {
                return GetSupportsInsideDelta();
            }
        }

        /// <summary>
        /// Tells whether the family offers inside-delta wiring at all. IsInsideDelta, by contrast,
        /// says whether this particular entry is an inside-delta variant. The general comparison
        /// row uses this family-level value.
        /// </summary>
        private object GetSupportsInsideDelta()
        {
            switch (Family)
            {
                case SoftStarterFamily._3RW30:
                    return false; 
                case SoftStarterFamily._3RW40:
                    return false; 
                case SoftStarterFamily._3RW50:
                    return false; 
                case SoftStarterFamily._3RW51:
                    return true; 
                case SoftStarterFamily._3RW52:
                    return true; 
                case SoftStarterFamily._3RW55:
                    return true; 
                case SoftStarterFamily._3RW5F:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException(string.Empty);
            }
        }

        public object SupportsLogBooks
        {
            get
            {
                return GetSupportLogBooks();
            }
        }

        private object GetSupportLogBooks()
        {
            switch (Family)
            {
                case SoftStarterFamily._3RW30:
                    return "&#x2717;"; //✗
                case SoftStarterFamily._3RW40:
                    return "&#x2717;"; //✗
                case SoftStarterFamily._3RW50:
                    return "&#10003;*"; //✓
                case SoftStarterFamily._3RW51:
                    return "&#10003;*"; //✓
                case SoftStarterFamily._3RW52:
                    return "&#10003;*"; //✓
                case SoftStarterFamily._3RW55:
                    return "&#10003;"; //✓
                case SoftStarterFamily._3RW5F:
                    return "&#10003;"; //✓
                default:
                    throw new ArgumentOutOfRangeException(string.Empty);
            }
        }

        public object SupportsStatDataSlavePointer
        {
            get
            {
                return GetSupportsStatDataSlavePointer();
            }
        }

        private object GetSupportsStatDataSlavePointer()
        {
            switch (Family)
            {
                case SoftStarterFamily._3RW30:
                    return "&#x2717;"; //✗
                case SoftStarterFamily._3RW40:
                    return "&#x2717;"; //✗
                case SoftStarterFamily._3RW50:
                    return "&#10003;*"; //✓
                case SoftStarterFamily._3RW51:
                    return "&#10003;*"; //✓
                case SoftStarterFamily._3RW52:
                    return "&#10003;*"; //✓
                case SoftStarterFamily._3RW55:
                    return "&#10003;"; //✓
                case SoftStarterFamily._3RW5F:
                    return "&#10003;"; //✓
                default:
                    throw new ArgumentOutOfRangeException(string.Empty);
            }
        }

        public object SupportsTraceFunction
        {
            get
            {
                return DoesSupportsTraceFunction();
            }
        }

        /// <summary>
        /// Only 3RW55 and 3RW5F return true. The programmable-control, parameterization and
        /// heavy-starting switches below follow the same split.
        /// </summary>
        private object DoesSupportsTraceFunction()
        {
            switch (Family)
            {
                case SoftStarterFamily._3RW30:
                    return false;
                case SoftStarterFamily._3RW40:
                    return false;
                case SoftStarterFamily._3RW50:
                    return false;
                case SoftStarterFamily._3RW51:
                    return false;
                case SoftStarterFamily._3RW52:
                    return false;
                case SoftStarterFamily._3RW55:
                    return true;
                case SoftStarterFamily._3RW5F:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException(string.Empty);
            }
        }

        public object SupportsProgrammableControlIpOp
        {
            get
            {
                return DoesSupportsProgrammableControlIpOp();
            }
        }

        private object DoesSupportsProgrammableControlIpOp()
        {
            switch (Family)
            {
                case SoftStarterFamily._3RW30:
                    return false;
                case SoftStarterFamily._3RW40:
                    return false;
                case SoftStarterFamily._3RW50:
                    return false;
                case SoftStarterFamily._3RW51:
                    return false;
                case SoftStarterFamily._3RW52:
                    return false;
                case SoftStarterFamily._3RW55:
                    return true;
                case SoftStarterFamily._3RW5F:
                    return true;

                default:
                    throw new ArgumentOutOfRangeException(string.Empty);
            }
        }

        public object NumberOfParameterSets
        {
            get
            {
                return GetNumberOfParameterSets();
            }
        }

        /// <summary>
        /// 3RW55 and 3RW5F report three parameter sets and the other listed families one. The boxed
        /// int goes into the comparison model unchanged.
        /// </summary>
        private object GetNumberOfParameterSets()
        {
            switch (Family)
            {
                case SoftStarterFamily._3RW30:
                    return 1;
                case SoftStarterFamily._3RW40:
                    return 1;
                case SoftStarterFamily._3RW50:
                    return 1;
                case SoftStarterFamily._3RW51:
                    return 1;
                case SoftStarterFamily._3RW52:
                    return 1;
                case SoftStarterFamily._3RW55:
                    return 3;
                case SoftStarterFamily._3RW5F:
                    return 3;

                default:
                    throw new ArgumentOutOfRangeException(string.Empty);
            }
        }

        public object IsParameterizableViaSoftware
        {
            get
            {
                return GetIsParameterizableViaSoftware();
            }
        }

        private object GetIsParameterizableViaSoftware()
        {
            switch (Family)
            {
                case SoftStarterFamily._3RW30:
                    return false;
                case SoftStarterFamily._3RW40:
                    return false;
                case SoftStarterFamily._3RW50:
                    return false;
                case SoftStarterFamily._3RW51:
                    return false;
                case SoftStarterFamily._3RW52:
                    return false;
                case SoftStarterFamily._3RW55:
                    return true;
                case SoftStarterFamily._3RW5F:
                    return true;

                default:
                    throw new ArgumentOutOfRangeException(string.Empty);
            }
        }

        public object NumberOfControlledPhases
        {
            get
            {
                return GetNumberOfControlledPhases();
            }
        }

        /// <summary>
        /// 3RW30, 3RW40 and 3RW50 control two phases; 3RW51 and later families control three.
        /// </summary>
        private object GetNumberOfControlledPhases()
        {
            switch (Family)
            {
                case SoftStarterFamily._3RW30:
                    return 2;
                case SoftStarterFamily._3RW40:
                    return 2;
                case SoftStarterFamily._3RW50:
                    return 2;
                case SoftStarterFamily._3RW51:
                    return 3;
                case SoftStarterFamily._3RW52:
                    return 3;
                case SoftStarterFamily._3RW55:
                    return 3;
                case SoftStarterFamily._3RW5F:
                    return 3;

                default:
                    throw new ArgumentOutOfRangeException(string.Empty);
            }
        }

        public object SupportsHeavyStartingClass
        {
            get
            {
                return DoesSupportsHeavyStartingClass();
            }
        }

        private object DoesSupportsHeavyStartingClass()
        {
            switch (Family)
            {
                case SoftStarterFamily._3RW30:
                    return false;
                case SoftStarterFamily._3RW40:
                    return false;
                case SoftStarterFamily._3RW50:
                    return false;
                case SoftStarterFamily._3RW51:
                    return false;
                case SoftStarterFamily._3RW52:
                    return false;
                case SoftStarterFamily._3RW55:
                    return true;
                case SoftStarterFamily._3RW5F:
                    return true;

                default:
                    throw new ArgumentOutOfRangeException(string.Empty);
            }
        }

        private double SiteAltitudeScaleFactor
        {
            get
            {
                // Exact-key lookup with Single. It throws InvalidOperationException when
                // SiteAltitude is not a listed key, which includes the initial 0.
                return AltitudeScaleFactors.Single(s => s.Key.Equals(SiteAltitude)).Value;
            }
        }

        public double InsideDeltaCurrentFactor
        {
            get
            {
                return IsInsideDelta ? InsideDeltaCurrentScaleConstant : 1;
            }
        }

        public double RatedCurrent
        {
            get
            {
                return CalculateRatedCurrent();
            }
        }

        private double CalculateRatedCurrent()
        {
            // Base current from the definition, times √3 for inside-delta, times the altitude
            // factor. For example, a base of 100 A inside delta at 2000 m gives 100 × 1.732 ×
            // 0.917 ≈ 158.8 A. The temperature cast to int loses nothing, because the setter only
            // admits whole multiples of 5.
            return ratedCurrentDefinition.GetRatedCurrent(Family, (int)AmbientTemperature, overloadClass) * InsideDeltaCurrentFactor * SiteAltitudeScaleFactor;

        }

        public double AmbientTemperature
        {
            get
            {
                return ambientTemperature;
            }
            set
            {
                // Exact match against AmbientTemperatureRange. A rejected value throws before the
                // field changes.
                if (!AmbientTemperatureRange.Any(r => r.Equals(value)))
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }
                ambientTemperature = value;
            }
        }

        public double SiteAltitude
        {
            get
            {
                return siteAltitude;
            }
            set
            {
                // Only the nine keys of AltitudeScaleFactors pass, e.g. 1000 or 3500. Anything
                // else throws and leaves the altitude unchanged.
                if (!AltitudeScaleFactors.Any(s => s.Key.Equals(value)))
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }
                siteAltitude = value;
            }
        }

        public AdditionalFunctions AdditionalFunctions
        {
            get
            {
                return additionalFunctions;
            }
            set
            {
                // A rejected set leaves both the options and the control supply voltage unchanged.
                // An accepted set resets ControlSupplyVoltage to the family default, even if the
                // caller had chosen another value.
                if (!SupportsAdditionalFunctions(value))
                {
                    throw new ArgumentException("Soft Starter does not support additional functions.");
                }

                additionalFunctions = value;
                SetControlSupplyVoltageToDefault();
            }
        }

        public bool SupportsAdditionalFunctions(AdditionalFunctions af)
        {
            // The 3RW5x grouping used by the Round5 cable rule.
            var is3RW5xFamily = Family == SoftStarterFamily._3RW52 || Family == SoftStarterFamily._3RW51 ||
                                    Family == SoftStarterFamily._3RW50 || Family == SoftStarterFamily._3RW5F ||
                                    Family == SoftStarterFamily._3RW55;

            // Each cross-option rule has the form "not requested, or allowed". Here a Round5
            // display connection cable for an external display is only allowed on 3RW5x families.
            var round5CableAllowed = !af.ExternalDisplay || af.DisplayConnectionCable != DisplayConnectionCable.Round5 ||
                                      is3RW5xFamily;

            // Analog output combined with thermistor protection is only allowed on 3RW55 and
            // 3RW5F. Each option on its own is judged by its own capability flag further down.
            var analogOutputWithThermistorAllowed = !af.AnalogOutput || !af.ThermistorMotorProtection ||
                    Family == SoftStarterFamily._3RW55 || Family == SoftStarterFamily._3RW5F;

            // External bypass operation together with active safety functionality is always
            // refused, whatever the capability flags say.
            var bypassWithSafetyRequested = af.ExternalBypassOperation && af.IsSafetyFunctionalityActive;


            // Only constrains 3RW5F. There, pump cleaning is accepted only together with
            // full-speed reverse, so PumpCleaning without FullSpeedReverse makes the whole check
            // false.
            var isFailsafe = Family != SoftStarterFamily._3RW5F ||
                             (!af.PumpCleaning || af.FullSpeedReverse);

            // Each option clause is true when the option is not requested or the matching
            // capability flag is set, so unrequested options never fail. The HMI type, stopping
            // mode with ramp-down time, and communication module go to helpers that throw
            // ArgumentOutOfRangeException for enum values they do not know, instead of returning
            // false.
            return
                      (!af.MotorOverloadProtection || supportsMotorOverloadProtection == af.MotorOverloadProtection) &&
                      (!af.ThermistorMotorProtection || supportsThermistorMotorProtection == af.ThermistorMotorProtection) &&
                      (!af.DeviceOverloadProtection || supportsDeviceOverloadProtection == af.DeviceOverloadProtection) &&
                      (!af.MotorHeating || supportsMotorHeating == af.MotorHeating) &&
                     (!af.SlowSpeedMode || supportsSlowSpeedMode == af.SlowSpeedMode) &&
                    (!af.Autoparameterization || supportsAutoparameterization == af.Autoparameterization) &&
                    (!af.PumpCleaning || supportsPumpCleaning == af.PumpCleaning) &&
                    (!af.AnalogOutput || supportsAnalogOutput == af.AnalogOutput) &&
                     (!af.ConditionMonitoring || supportsConditionMonitoring == af.ConditionMonitoring) &&
                     (!af.FullSpeedReverse || supportsFullSpeedReverse == af.FullSpeedReverse) &&
                     (!af.AlternativeStoppingFunction || supportsAlternativeStoppingFunction == af.AlternativeStoppingFunction) &&
                    (!af.TorqueControl || supportsTorqueControlStarting == af.TorqueControl) &&
                    (!af.BreakawayTorque || supportsBreakawayTorqueStarting == af.BreakawayTorque) &&
                    (!af.SoftTorque || supportsSoftTorqueStarting == af.SoftTorque) &&
                     (!af.ExternalDisplay || supportsExternalDisplay == af.ExternalDisplay) &&
                     (!af.IP65DoorMountingKit || supportsIP65Kit == af.IP65DoorMountingKit) &&
                    (!af.IntegratedDisplay || supportsIntegratedDisplay == af.IntegratedDisplay) &&
                     (!af.ExternalBypassOperation || supportsExternalBypassOperation == af.ExternalBypassOperation) &&
                     SupportsHMIType(af.HMIType) &&
                     (!af.ATEXCertification || supportsATEXCertification == af.ATEXCertification) &&
                     round5CableAllowed && analogOutputWithThermistorAllowed && !bypassWithSafetyRequested && SupportsStoppingMode(af.StoppingMode, af.RampDownTime) &&
                     SupportsCommunicationModel(af.CommunicationModule) &&
                     isFailsafe;
        }

        private bool SupportsHMIType(HMIType hmiType)
        {
            // None is always accepted; Standard and HighFeature defer to their capability flags.
            switch (hmiType)
            {
                case HMIType.None:
                    return true;
                case HMIType.Standard:
                    return supportsStandardHMI;
                case HMIType.HighFeature:
                    return supportsHighFeatureHMI;
                default:
                    throw new ArgumentOutOfRangeException(nameof(hmiType), hmiType, null);
            }
        }

        private bool SupportsStoppingMode(StoppingMode mode, double rampDownTime)
        {
            // Coast-down only needs its flag. Reverse braking has no ramp-time limit but, like DC
            // and dynamic braking, is refused for inside-delta entries. The ramped modes require
            // rampDownTime <= rampDownTimeUpperLimit, so 25 against a limit of 20 fails.
            switch (mode)
            {
                case StoppingMode.CoastDown: //Coast down, no more checks required
                    return supportsCoastDownStopping;
                case StoppingMode.ReverseBraking:
                    return supportsReverseBraking && !IsInsideDelta;
                case StoppingMode.VoltageRamp:
                    return supportsSoftStopping && rampDownTime <= rampDownTimeUpperLimit;
                case StoppingMode.PumpStop:
                    return supportsPumpStopping && rampDownTime <= rampDownTimeUpperLimit;
                case StoppingMode.TorqueControl:
                    return supportsTorqueControlStopping && rampDownTime <= rampDownTimeUpperLimit;
                case StoppingMode.DCBraking:
                // DC braking and dynamic braking share one capability flag and the same checks.
                case StoppingMode.DynamicBraking:
                    return supportsDCBrakingStopping && rampDownTime <= rampDownTimeUpperLimit && !IsInsideDelta;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
        }

        private bool SupportsCommunicationModel(CommunicationModule communicationModule)
        {
            // None always passes. ProfinetHighFeature maps to the plain supportsProfinet flag, and
            // ProfinetStandard to its own flag.
            switch (communicationModule)
            {
                case CommunicationModule.None:
                    return true;
                case CommunicationModule.ProfinetStandard:
                    return supportsProfinetStandard;
                case CommunicationModule.ProfinetHighFeature:
                    return supportsProfinet;
                case CommunicationModule.ProfibusDp:
                    return supportsProfibusDp;
                case CommunicationModule.ModbusTcp:
                    return supportsModbusTcp;
                case CommunicationModule.ModbusRtu:
                    return supportsModbusRtu;
                case CommunicationModule.EthernetIP:
                    return supportsEthernetIP;
                default:
                    throw new ArgumentOutOfRangeException(nameof(communicationModule), communicationModule, null);
            }
        }

        public ThermalDataBase ThermalDetails
        {
            get
            {
                return thermalDetails;
            }
        }

        public double ServiceFactor
        {
            get
            {
                return serviceFactor;
            }
            set
            {
                serviceFactor = value;
                // For 3RW55 and 3RW5F the value is also pushed into the thermal details, which are
                // cast to ThermalData3RW5X; the cast throws InvalidCastException for another type.
                // Clone is shallow, so clones share this thermal object, and setting the factor on
                // one copy reconfigures it for all of them.
                if (Family == SoftStarterFamily._3RW55 || Family == SoftStarterFamily._3RW5F)
                {
                    ((ThermalData3RW5X)this.thermalDetails).ConfigureServiceFactor(this.serviceFactor);
                }
            }
        }

        /// <summary>
        /// Reduces the expression text to its last member name and maps it to a resource key, not
        /// to localized text. For example, "s =&gt; s.IsInsideDelta" loses its spaces to become
        /// "s=&gt;s.IsInsideDelta" and then splits to "IsInsideDelta". Any other member throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public  string GetDescription<TValue>(Expression<Func<SoftStarter, TValue>> selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(string.Empty);
            }

            switch (selector.ToString().Replace(" ", "").Split('.').Last())
            {
                case "IsInsideDelta":
                    return "InsideDelta_Description";
                case "HasAdditionalFan":
                    return "AdditionalFan_Description";
                default:
                    throw new ArgumentOutOfRangeException(nameof(selector), "use this method only for IsInsideDelta or HasAdditionalFan properties" );
            }
        }

        public double GetScaledValue(Expression<Func<SoftStarter, double>> selector)
        {
            // PropertyName resolves the selected member's name. Only the two cases below are
            // handled; anything else throws.
            var property = selector.PropertyName();
            switch (property)
            {
                case "RatedCurrent":
                    // Decimal places shrink as the current grows: below 10 keeps two (7.4567
                    // becomes 7.46), from 10 up to 100 keeps one (42.37 becomes 42.4), and 100 or
                    // more keeps none (158.83 becomes 159). The second if must follow the first so
                    // it overrides it for values under 10. RatedCurrent is recomputed on each
                    // read.
                    int round = 0;
                    if (RatedCurrent < 100)
                    {
                        round = 1;
                    }
                    if (RatedCurrent < 10)
                    {
                        round = 2;
                    }
                    return RatedCurrent.RoundAwayFromZero(round);
                case "ThermalLoadPercentage":
                    return ThermalLoadPercentage.RoundAwayFromZero(0);
                default: throw new ArgumentOutOfRangeException(nameof(selector),
                    "use this method only for RatedCurrent and ThermalLoadPercentage properties");
            }
        }

        public SoftStarter Clone()
        {
           
            // MemberwiseClone copies fields one level deep. The copy shares the supportedVoltages
            // list and the thermal details object with the original, while value fields such as
            // ambientTemperature and siteAltitude are copied.
            return (SoftStarter)MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type comparison, so an instance of a derived type never equals a SoftStarter.
            // Only Model, IsInsideDelta, HasAdditionalFan and rbID are compared. Site conditions
            // and chosen options are ignored, so differently configured copies of one entry are
            // equal.
            if (obj.GetType() != typeof(SoftStarter)) return false;
            var other = (SoftStarter) obj;
            return Model == other.Model && IsInsideDelta == other.IsInsideDelta && HasAdditionalFan == other.HasAdditionalFan && rbID.Equals(other.rbID);
        }

        private string CheckIconWithSingleStar
        {
            get
            {
                // 3RW55 and 3RW5F get a bare check mark. Other families get the mark followed by
                // one asterisk here, or by two in CheckIconWithTwoStar.
                if (Family == SoftStarterFamily._3RW55 || Family == SoftStarterFamily._3RW5F)
                {
                    return "&#10003;";//✓
                }

                return "&#10003;*";//✓
            }
        }

        private string CheckIconWithTwoStar
        {
            get
            {
                if (Family == SoftStarterFamily._3RW55 || Family == SoftStarterFamily._3RW5F)
                {
                    return "&#10003;";//✓
                }

                return "&#10003;**";//✓
            }
        }

        private double MaxCurrent
        {
            get
            {
                // 3RW30 is reported as NaN so getMaxCurrent shows "-". 3RW44 still yields
                // double.MaxValue from MaxCurrentValue.
                if (Family != SoftStarterFamily._3RW30)
                {
                    return this.MaxCurrentValue;
                }

                return double.NaN;
            }
        }

        private string DoesSupportThermistorMotorProtection
        {
            get
            {
                // A cross when the starter lacks thermistor protection, otherwise the family's
                // two-asterisk check mark.
                if (!this.supportsThermistorMotorProtection)
                {
                    return "&#x2717;";//x
                }

                return CheckIconWithTwoStar;
            }
        }

        private string DoesSupportsThermistorMotorProtection
        {
            get
            {
                if (!this.supportsThermistorMotorProtection)
                {
                    return "&#x2717;";//x
                }

                return CheckIconWithTwoStar;
            }
        }

        private string DoesSupportsIntegratedDisplay
        {
            get
            {
                // Same pattern with the single-asterisk mark; the high-feature HMI property below
                // uses it as well.
                if (!this.supportsIntegratedDisplay)
                {
                    return "&#x2717;";//x
                }

                return CheckIconWithSingleStar;

            }
        }

        private string DoesSupportsHighFeatureHMI
        {
            get
            {
                if (!supportsHighFeatureHMI)
                {
                    return "&#x2717;";//x
                }

                return CheckIconWithSingleStar;
            }
        }

        private string DoesSupportsAnalogOutput
        {
            get
            {
                // A cross without analog output, otherwise the two-asterisk mark of the family.
                if (!supportsAnalogOutput)
                {
                    return "&#x2717;";//x
                }

               return CheckIconWithTwoStar;
            }
        }

        /// <summary>
        /// Typed as object so the table cell can hold either the number or the dash placeholder.
        /// </summary>
        private object getMaxCurrent()
        {
            if (double.IsNaN(MaxCurrent))
            {
                return "-";
            }
            else
            {
                return MaxCurrent;
            }
        }

        private object getMinRelStartingCurrent()
        {
            if (double.IsNaN(MinimumSupportedRelStartingCurrent))
            {
                return "-";
            }
            else
            {
                return MinimumSupportedRelStartingCurrent;
            }
        }

        public void GetGeneralFunctions(SoftStarterCompareModel softStarterCompareObj, MetricSystem metricSystem)
        {
            // A null model is ignored without error; every Get*Functions method opens with the
            // same guard.
            if (softStarterCompareObj != null)
            {

                // Each row pairs a value with a localized label. Unit suffixes such as " [A]" are
                // appended to the label, not to the value.
                softStarterCompareObj.general.model = new PropertyDetail(GetModelText(), LocalizationHelper.GetString("Model_Text", null));

                softStarterCompareObj.general.maxCurrentValue = new PropertyDetail(getMaxCurrent(),
                    LocalizationHelper.GetString("Max_Supported_Current_Text", null) + " [A]");

                softStarterCompareObj.general.size = new PropertyDetail(Size, LocalizationHelper.GetString("Size_Text", null));

                softStarterCompareObj.general.minimumSupportedRelStartingCurrent = new PropertyDetail(
                    getMinRelStartingCurrent(),
                    LocalizationHelper.GetString("Min_Supported_Rel_Starting_Current_Text", null));

                softStarterCompareObj.general.maxNumStartsPerHour = new PropertyDetail(MaxNumStartsPerHour,
                    LocalizationHelper.GetString("SelectionTab_ColumnNumberOfStartsPerHour_Description", null));

                softStarterCompareObj.general.maxNumStartsPerHourAtAnyOnPeriod = new PropertyDetail(
                    MaxNumStartsPerHourAtAnyOnPeriod, LocalizationHelper.GetString("Max_No_Starts/h_AtAnyPeriod_Text", null));

                // Shows whether the family offers inside-delta wiring, not whether this entry is
                // wired that way.
                softStarterCompareObj.general.isInsideDelta = new PropertyDetail(SupportsInsideDelta,
                    LocalizationHelper.GetString("InsideDelta_Description", null));

                // Shows whether an additional fan can be fitted (3RW40 below size 48), not whether
                // one is selected.
                softStarterCompareObj.general.hasAdditionalFan = new PropertyDetail(
                    GetLegend(Family == SoftStarterFamily._3RW40 && (Size < maxSize)),
                    LocalizationHelper.GetString("AdditionalForm_AdditionalFan_Description", null));


                softStarterCompareObj.general.terminalOptions = new PropertyDetail(
                    GetTypeOfTerminalsOptions().ToList(), LocalizationHelper.GetString("Terminal_Options_Text", null));

                softStarterCompareObj.general.controlSupplyVoltageOptions = new PropertyDetail(
                    GetControlSupplyVoltageOptions().ToList(),
                    LocalizationHelper.GetString("SelectionTab_ControlSupplyVoltage_Description", null) + " [V]");

                // Altitude is held in metres. Outside SI it is multiplied by MetersToFeet, and the
                // int cast truncates toward zero.
                softStarterCompareObj.general.maxSupportedAltitude = new PropertyDetail(
                    (int) (maxSupportedAltitude * (metricSystem == MetricSystem.SI ? 1 : MetricConversionConstants.MetersToFeet)),
                    LocalizationHelper.GetString("Max_Supported_Altitude_Text", null) +
                    (metricSystem == MetricSystem.SI ? " [m]" : " [ft]"));

                softStarterCompareObj.general.maxSupportedStartingTime = new PropertyDetail(MaxSupportedStartingTime,
                    LocalizationHelper.GetString("Max_Supported_Starting_Time_Text", null) + " [s]");

                softStarterCompareObj.general.supportedVoltages = new PropertyDetail(SupportedVoltages,
                    LocalizationHelper.GetString("Supported_Voltages_Text", null) + " [V]");

                softStarterCompareObj.general.minimumSupportedCurrent = new PropertyDetail(MinimumSupportedCurrent,
                    LocalizationHelper.GetString("Min_Supported_Current_Text", null) + " [A]");

                softStarterCompareObj.general.minimumSupportedRelVoltage = new PropertyDetail(MinimumSupportedRelVoltage,
                    LocalizationHelper.GetString("Min_Supported_Rel_Voltage_Text", null));

                softStarterCompareObj.general.rampDownTimeUpperLimit = new PropertyDetail(rampDownTimeUpperLimit,
                    LocalizationHelper.GetString("Ramp_Down_Time_Upper_Limit_Text", null) + " [s]");

                // Unrounded; GetScaledValue is the rounding path. Like RatedCurrent, it needs
                // SiteAltitude set.
                softStarterCompareObj.general.ratedCurrent = new PropertyDetail(CalculateRatedCurrent(),
                    LocalizationHelper.GetString("RatedCurrentColumn_Description", null) + " [A]");

                // GetAmbientTemperature converts only for ASMS, while the label switches to °F for
                // any value other than SI.
                softStarterCompareObj.general.ambientTemperature = new PropertyDetail(
                    GetAmbientTemperature((int) AmbientTemperature, metricSystem),
                    LocalizationHelper.GetString("Ambient_Temperature_Description", null) +
                    (metricSystem == MetricSystem.SI ? " [°C]" : " [°F]"));
            }
        }

        public void GetStartingModeFunctions(SoftStarterCompareModel softStarterCompareObj, MetricSystem metricSystem)
        {
            if (softStarterCompareObj != null)
            {
                //general
                softStarterCompareObj.startingMode.supportsTorqueControlStarting = new PropertyDetail(supportsTorqueControlStarting, LocalizationHelper.GetString("AdditionalForm_TorqueControl_Description", null));
                // Starting-mode rows carry raw booleans rather than the legend strings used by the
                // communication and HMI rows.
                softStarterCompareObj.startingMode.supportsBreakawayTorqueStarting = new PropertyDetail(supportsBreakawayTorqueStarting, LocalizationHelper.GetString("AdditionalForm_BreakawayTorque_Description", null));
                softStarterCompareObj.startingMode.supportsSoftTorqueStarting = new PropertyDetail(supportsSoftTorqueStarting, LocalizationHelper.GetString("AdditionalForm_SoftTorque_Description", null));

            }
        }

        public void GetStoppingModeFunctions(SoftStarterCompareModel softStarterCompareObj, MetricSystem metricSystem)
        {
            if (softStarterCompareObj != null)
            {
                //general
                softStarterCompareObj.stoppingMode.supportsCoastDownStopping = new PropertyDetail(supportsCoastDownStopping, LocalizationHelper.GetString("Coast_Down_Stopping_Text", null));
                softStarterCompareObj.stoppingMode.supportsSoftStopping = new PropertyDetail(supportsSoftStopping, LocalizationHelper.GetString("Soft_Stopping_Text", null));
                softStarterCompareObj.stoppingMode.supportsPumpStopping = new PropertyDetail(supportsPumpStopping, LocalizationHelper.GetString("Pump_Stopping_Text", null));
                softStarterCompareObj.stoppingMode.supportsTorqueControlStopping = new PropertyDetail(supportsTorqueControlStopping, LocalizationHelper.GetString("Torque_Control_Stopping_Text", null));
                // The braking rows are forced false for inside-delta entries, in line with
                // SupportsStoppingMode.
                softStarterCompareObj.stoppingMode.supportsDCBrakingStopping = new PropertyDetail(supportsDCBrakingStopping && !IsInsideDelta, LocalizationHelper.GetString("StoppingMode.DCBraking_Description", null));
                softStarterCompareObj.stoppingMode.supportsReverseBraking = new PropertyDetail(supportsReverseBraking && !IsInsideDelta, LocalizationHelper.GetString("StoppingMode.ReverseBraking_Description", null));
                // Dynamic braking also depends on the ramp-down time currently requested in
                // AdditionalFunctions. So this row can change when the options change, unlike the
                // purely capability-based rows around it.
                softStarterCompareObj.stoppingMode.supportsDynamicBrakingStopping = new PropertyDetail(supportsDCBrakingStopping && (AdditionalFunctions.RampDownTime <= rampDownTimeUpperLimit) && !IsInsideDelta, LocalizationHelper.GetString("StoppingMode.DynamicBraking_Description", null));

            }
        }

        public void GetCommunicationFunctions(SoftStarterCompareModel softStarterCompareObj, MetricSystem metricSystem)
        {
            if (softStarterCompareObj != null)
            {
                //CommunicationModule
                softStarterCompareObj.communication.supportsProfibusDp = new PropertyDetail(GetLegend(supportsProfibusDp),LocalizationHelper.GetString("CommunicationModule.ProfibusDp_Description", null));
                // Communication rows go through GetLegend, which gives a cross or a
                // single-asterisk check mark regardless of family.
                softStarterCompareObj.communication.supportsProfinet = new PropertyDetail(GetLegend(supportsProfinet),LocalizationHelper.GetString("CommunicationModule.ProfinetHighFeature_Description", null));
                softStarterCompareObj.communication.supportsProfinetStandard = new PropertyDetail(GetLegend(supportsProfinetStandard),LocalizationHelper.GetString("CommunicationModule.ProfinetStandard_Description", null));
                softStarterCompareObj.communication.supportsModbusTcp = new PropertyDetail(GetLegend(supportsModbusTcp),LocalizationHelper.GetString("CommunicationModule.ModbusTcp_Description", null));
                softStarterCompareObj.communication.supportsModbusRtu = new PropertyDetail(GetLegend(supportsModbusRtu), LocalizationHelper.GetString("CommunicationModule.ModbusRtu_Description", null));
                softStarterCompareObj.communication.supportsEthernetIP = new PropertyDetail(GetLegend(supportsEthernetIP), LocalizationHelper.GetString("CommunicationModule.EthernetIP_Description", null));

            }
        }

         public void GetSpecialFunctions(SoftStarterCompareModel softStarterCompareObj, MetricSystem metricSystem)
        {
            if (softStarterCompareObj != null)
            {
                softStarterCompareObj.specialFunctions.supportsMotorHeating = new PropertyDetail(supportsMotorHeating,LocalizationHelper.GetString("AdditionalForm_MotorHeating_Description", null));
                softStarterCompareObj.specialFunctions.supportsSlowSpeedMode = new PropertyDetail(supportsSlowSpeedMode, LocalizationHelper.GetString("Slow_Speed_Mode_Text", null));
                softStarterCompareObj.specialFunctions.supportsAutoparameterization = new PropertyDetail(supportsAutoparameterization,LocalizationHelper.GetString("AdditionalForm_Autoparameterization_Description", null));
                softStarterCompareObj.specialFunctions.supportsPumpCleaning = new PropertyDetail(supportsPumpCleaning,LocalizationHelper.GetString("AdditionalForm_PumpCleaning_Description", null));
                // Analog output is shown as a family-dependent mark string, while its neighbours
                // are raw booleans.
                softStarterCompareObj.specialFunctions.supportsAnalogOutput = new PropertyDetail(DoesSupportsAnalogOutput, LocalizationHelper.GetString("AdditionalForm_AnalogOutput_Description", null));
                softStarterCompareObj.specialFunctions.supportsConditionMonitoring = new PropertyDetail(supportsConditionMonitoring,LocalizationHelper.GetString("AdditionalForm_ConditionMonitoring_Description", null));
                softStarterCompareObj.specialFunctions.supportsFullSpeedReverse = new PropertyDetail(supportsFullSpeedReverse,LocalizationHelper.GetString("AdditionalForm_FullSpeedReverse_Description", null));
                // This row is written into the stoppingMode group, which GetStoppingModeFunctions
                // otherwise fills.
                softStarterCompareObj.stoppingMode.supportsAlternativeStoppingFunction = new PropertyDetail(supportsAlternativeStoppingFunction, LocalizationHelper.GetString("AdditionalForm_AlternativeStoppingFunction_Description", null));
                softStarterCompareObj.specialFunctions.supportsExternalBypassOperation = new PropertyDetail(supportsExternalBypassOperation, LocalizationHelper.GetString("AdditionalForm_ExternalBypassOperation_Description", null));

            }
        }
        
        public void GetHmiFunctions(SoftStarterCompareModel softStarterCompareObj, MetricSystem metricSystem)
        {
            if (softStarterCompareObj != null)
            {
                softStarterCompareObj.hmi.supportsExternalDisplay = new PropertyDetail(GetLegend(supportsExternalDisplay),LocalizationHelper.GetString("AdditionalForm_ExternalDisplay_Description", null));
                // Integrated display and high-feature HMI use the family-dependent single-asterisk
                // marks. The other HMI rows use GetLegend.
                softStarterCompareObj.hmi.supportsIntegratedDisplay = new PropertyDetail(DoesSupportsIntegratedDisplay, LocalizationHelper.GetString("AdditionalForm_IntegratedDisplay_Description", null));
                softStarterCompareObj.hmi.supportsStandardHMI = new PropertyDetail(GetLegend(supportsStandardHMI),LocalizationHelper.GetString("Standard_HMI_Text", null));
                softStarterCompareObj.hmi.supportsHighFeatureHMI = new PropertyDetail(DoesSupportsHighFeatureHMI, "HMI " + LocalizationHelper.GetString("HMIType.HighFeature_Description", null));
                softStarterCompareObj.hmi.supportsIP65Kit = new PropertyDetail(GetLegend(supportsIP65Kit), LocalizationHelper.GetString("AdditionalForm_IP65DoorMountingKit_Description", null));
            }
        }
        
        public void GetCertificationFunctions(SoftStarterCompareModel softStarterCompareObj, MetricSystem metricSystem)
        {
            if (softStarterCompareObj != null)
            {
                //supportsThermistorMotorProtection, supportsDeviceOverloadProtection check
                softStarterCompareObj.certification.supportsMotorOverloadProtection = new PropertyDetail(supportsMotorOverloadProtection,LocalizationHelper.GetString("AdditionalFunctions_WithMotorOverloadProtection_Description", null));
                // Thermistor protection appears as a cross or the family's two-asterisk mark,
                // while motor overload protection and ATEX are raw booleans.
                softStarterCompareObj.certification.supportsThermistorMotorProtection = new PropertyDetail(DoesSupportThermistorMotorProtection,LocalizationHelper.GetString("AdditionalFunctions_WithThermistorMotorProtection_Description", null)); //DoesSupportThermistorMotorProtection #FailSafe
                softStarterCompareObj.certification.supportsDeviceOverloadProtection = new PropertyDetail(DoesSupportsThermistorMotorProtection,LocalizationHelper.GetString("AdditionalFunctions_WithCompleteMotorProtection_Description", null)); //DoesSupportsThermistorMotorProtection -1
                softStarterCompareObj.certification.supportsATEXCertification = new PropertyDetail(supportsATEXCertification, LocalizationHelper.GetString("ATEX_Certification_Text", null));

            }
        }
         
         public void GetMiscFunctions(SoftStarterCompareModel softStarterCompareObj, MetricSystem metricSystem)
         {
             if (softStarterCompareObj != null)
             {
                 // Each of these properties switches on Family and throws
                 // ArgumentOutOfRangeException for a family it does not list, which aborts
                 // GetSoftStarterDetail.
                 softStarterCompareObj.miscellanious.supportsOperatingMeasuredValueDisplay = new PropertyDetail(SupportsOperatingMeasuredValueDisplay, LocalizationHelper.GetString("OperatingMeasuredValueDisplay_Description", null));
                 softStarterCompareObj.miscellanious.supportsLogBooks = new PropertyDetail(SupportsLogBooks, LocalizationHelper.GetString("SupportsLogBooks_Description", null));
                 softStarterCompareObj.miscellanious.supportsStatDataSlavePointer = new PropertyDetail(SupportsStatDataSlavePointer, LocalizationHelper.GetString("StatisticalDataSlavePointer_Description", null));
                 softStarterCompareObj.miscellanious.supportsTraceFunction = new PropertyDetail(SupportsTraceFunction, LocalizationHelper.GetString("TraceFunction_Description", null));
                 softStarterCompareObj.miscellanious.supportsProgrammableControlIpOp = new PropertyDetail(SupportsProgrammableControlIpOp, LocalizationHelper.GetString("ProgrammableControlIPOp_Description", null));
                 softStarterCompareObj.miscellanious.numberOfParameterSets = new PropertyDetail(NumberOfParameterSets, LocalizationHelper.GetString("NumberOfParameterSets_Description", null));
                 softStarterCompareObj.miscellanious.isParameterizableViaSoftware = new PropertyDetail(IsParameterizableViaSoftware, LocalizationHelper.GetString("ParameterizableViaSoftware_Description", null));
                 softStarterCompareObj.miscellanious.numberOfControlledPhases = new PropertyDetail(NumberOfControlledPhases, LocalizationHelper.GetString("NumberOfControlledPhases_Description", null));
                 softStarterCompareObj.miscellanious.supportsHeavyStartingClass = new PropertyDetail(SupportsHeavyStartingClass, LocalizationHelper.GetString("HeavyStartingClass_Description", null));
             }
         }

        public SoftStarterCompareModel GetSoftStarterDetail(MetricSystem metricSystem)
       {
            // All eight groups are created up front because the fill methods write into their
            // fields without null checks. The fill order does not change the result, since each
            // method writes separate rows.
            SoftStarterCompareModel starterObj = new SoftStarterCompareModel()
            {
                general = new GeneralFunctions(),
                hmi = new HMIFunctions(),
                startingMode = new StartingModeFunctions(),
                stoppingMode = new StoppingModeFunctions(),
                specialFunctions = new SpecialFunctions(),
                miscellanious = new MiscFunctions(),
                communication = new CommunicationFunctions(),
                certification = new CertificationFunctions()
            };

            this.GetGeneralFunctions(starterObj , metricSystem);
            this.GetStartingModeFunctions(starterObj, metricSystem);
            this.GetStoppingModeFunctions(starterObj, metricSystem);
            this.GetSpecialFunctions(starterObj , metricSystem);
            this.GetMiscFunctions(starterObj, metricSystem);
            this.GetCommunicationFunctions(starterObj, metricSystem);
            this.GetCertificationFunctions(starterObj, metricSystem);
            this.GetHmiFunctions(starterObj, metricSystem);

            return starterObj;
       }

       private string GetLegend(bool b)
       {
           // A cross for false, otherwise the check mark with one asterisk for every family.
           if (!b)
           {
               return "&#x2717;";//x
           }
           return "&#10003;*";//✓
       }

       private object GetModelText()
        {
            // For example, a 3RW5F inside-delta entry becomes the tag with 'F' replaced, then "
            // Failsafe", then the localized inside-delta text in parentheses. A fitted fan adds
            // one more parenthesized suffix.
            string model = ModelAsTag;

            if (Family == SoftStarterFamily._3RW5F)
            {
                model += " Failsafe";
            }

            if (IsInsideDelta)
            {
                model += " (" + LocalizationHelper.GetString("InsideDelta_Description", null) + ")";
            }

            if (HasAdditionalFan)
            {
                model += " (" + LocalizationHelper.GetString("AdditionalForm_AdditionalFan_Description", null) + ")";
            }

            return model;
        }

        int GetAmbientTemperature(int ambientTemperatureValue, MetricSystem metricSystem)
        {
            // Celsius-to-Fahrenheit pairs (F = C × 9/5 + 32, e.g. 40 → 104) for exactly the values
            // AmbientTemperatureRange allows. The table is rebuilt on every call.
            Dictionary<int, int> temperatureMap = new Dictionary<int, int>
            {
                { -10, 14 },
                { -5, 23 },
                { 0, 32 },
                { 5, 41 },
                { 10, 50 },
                { 15, 59 },
                { 20, 68 },
                { 25, 77 },
                { 30, 86 },
                { 35, 95 },
                { 40, 104 },
                { 45, 113 },
                { 50, 122 },
                { 55, 131 },
                { 60, 140 }
            };

            if(metricSystem == MetricSystem.ASMS)
            {
                // First throws InvalidOperationException for a value missing from the table.
                // Outside ASMS the Celsius key is returned unchanged.
                return temperatureMap.First(t => t.Key == ambientTemperatureValue).Value;
            }

            return temperatureMap.First(t => t.Key == ambientTemperatureValue).Key;
        }
        

        public override int GetHashCode()
        {
            unchecked
            {
                // Starts from 397² = 157609 and folds in the same four fields Equals compares, so
                // equal instances hash alike; unchecked lets the multiplications wrap on overflow.
                // HasAdditionalFan is settable, so changing it on an instance held in a hashed
                // collection changes its hash under that collection.
                int hash = 397 * 397;
                hash = hash ^ Model.GetHashCode();
                hash = (hash * 397) ^ IsInsideDelta.GetHashCode();
                hash = (hash * 397) ^ HasAdditionalFan.GetHashCode();
                hash = (hash * 397) ^ rbID.GetHashCode();
                return hash;
            }
        }
    }
}
