/*
 * Scores how complete and reliable the inputs of a drive simulation are, as a percentage, and
 * builds localized text that explains the score and what would raise it. Four dictionaries map
 * each state of the motor, load, load-class and moment-of-inertia choices to a rule method. Each
 * rule returns a QualityResult that carries a numeric score and a message with a title, info lines
 * and improvements taken from the static improvement tables. CalculateDataQuality combines the
 * rule scores into a cached total, either as a weighted sum or as a capped mean in load-class
 * mode, and TotalQualityPercentage rounds that total to steps of ten. InitRules must run before
 * any rule lookup, and CalculateDataQuality must be called again after the states or rated values
 * change, because only it refreshes the total. DecimalDigitPrecision is a separate double comparer
 * that works with a tolerance.
 */
using RALRANOR_3RW.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Holds the current selection states and rated values and turns them into a score and message
    /// text. Custom serialization stores only part of this state, and the rule dictionaries are
    /// rebuilt on deserialization rather than stored.
    /// </summary>
    [Serializable()]
    public class DataQualityModel : ISerializable
    {
        #region Constants

        // Used Weights in percentage
        private const double MotorSelectionPercentage = 30;
        /// <summary>
        /// The three weights add up to 100, so the weighted sum in CalculateDataQuality stays
        /// within 0 to 100 as long as each rule score does.
        /// </summary>
        private const double LoadSelectionPercentage = 30;
        private const double InertiaPercentage = 40;

        /// <summary>
        /// Upper bound for the total in load-class mode. CalculateDataQuality clamps the mean of
        /// the motor and load-class scores to it, so that mode never reports more than 70.
        /// </summary>
        private const double MaxDataQualityInLoadClass = 70;

        #endregion

        #region Fields

        /// <summary>
        /// Unrounded total from the last CalculateDataQuality call. TotalQualityPercentage reads it
        /// and nothing else updates it, so it goes stale when states change without a new
        /// calculation.
        /// </summary>
        private double totalQualityPercentage;

        /// <summary>
        /// Each entry pairs a localization key with the rating it would reach. HandleImprovements
        /// lists entries from the end of the array, so the order runs from lowest to highest gain.
        /// The last entry is dropped when GarvotorMotorsEnabled is false.
        /// </summary>
        private static readonly Tuple<string, double>[] MotorImprovements =
        {
            new Tuple<string, double>("DataQualityMotorImprovementAuto_Description", 50),
            new Tuple<string, double>("DataQualityMotorImprovementCustom_Description", 90),
            new Tuple<string, double>("DataQualityMotorImprovementSiemens_Description", 100),
            new Tuple<string, double>("DataQualityMotorImprovementGarvotor_Description", 100),
        };

        /// <summary>
        /// Ordered so that taking the last two entries leaves out the 80 entry. NoLoadSelectionRule
        /// lists all three and CustomLoadSelectionWithPredefinedCurveType lists the last two.
        /// GetLoadClassImprovements also appends this table after a load-class entry.
        /// </summary>
        private static readonly Tuple<string, double>[] LoadImprovements =
        {
            new Tuple<string, double>("DataQualityLoadImprovementCustomWithPredefinedCurve_Description", 80),
            new Tuple<string, double>("DataQualityLoadImprovementPredefined_Description", 100),
            new Tuple<string, double>("DataQualityLoadImprovementCustomWithCustomCurve_Description", 100),
        };

        /// <summary>
        /// GetLoadClassImprovements picks the first entry when no class is chosen and the second
        /// when a class is chosen without a starting time, then appends LoadImprovements.
        /// </summary>
        private static readonly Tuple<string, double>[] loadClassImprovements =
        {
            new Tuple<string, double>("DataQualityLoadClassImprovementType_Description", 70),
            new Tuple<string, double>("DataQualityLoadClassImprovementTime_Description", 70),
        };

        /// <summary>
        /// Ordered by the rating each entry reaches. The inertia rules take 3, 2, 1 or 0 entries
        /// from the end, so each state lists only the steps above itself; for example, the 40 rule
        /// lists the 60 and 100 entries.
        /// </summary>
        private static readonly Tuple<string, double>[] InertiaImprovements =
        {
            new Tuple<string, double>("DataQualityInertiaImprovementType_Description", 40),
            new Tuple<string, double>("DataQualityInertiaImprovementTime_Description", 60),
            new Tuple<string, double>("DataQualityInertiaImprovementManual_Description", 100)
        };

        #endregion

        #region Auxiliary Classes

        /// <summary>
        /// Accumulates one section of the info text together with the score it reports. Each Add
        /// method appends localized text resolved with the stored culture, and text is only ever
        /// appended, so the calls must come in display order.
        /// </summary>
        private class QualityResult
        {
            private string qualityMessage = "";

            /// <summary>
            /// Passed to LocalizationHelper.GetString for every key. It is null when the rules run
            /// from CalculateDataQuality.
            /// </summary>
            private readonly CultureInfo culture;

            public QualityResult(CultureInfo culture)
            {
                this.culture = culture;
            }

            public string Message => qualityMessage;

            /// <summary>
            /// The section's score in percent. CalculateDataQuality reads only this value and
            /// discards the message.
            /// </summary>
            public double Value { get; set; }

            /// <summary>
            /// Rounds with Math.Round, which uses banker's rounding at midpoints, so a ratio-based
            /// score of 26.67 shows as 27 while Value keeps 26.67. Two line breaks separate the
            /// title from the info lines.
            /// </summary>
            public void AddTitle(string locId, double value)
            {
                qualityMessage += LocalizationHelper.GetString(locId, culture) + Math.Round(value).ToString() + " %" + Environment.NewLine + Environment.NewLine;
            }

            public void AddInfoHeader(string locId)
            {
                qualityMessage += "\t" + LocalizationHelper.GetString(locId, culture) + Environment.NewLine;
            }

            public void AddInfoHeaderNoNewLine(string locId)
            {
                qualityMessage += "\t" + LocalizationHelper.GetString(locId, culture);
            }

            public void AddInfoDetail(string locId)
            {
                qualityMessage += "\t\t" + LocalizationHelper.GetString(locId, culture) + Environment.NewLine;
            }

            /// <summary>
            /// Unlike AddTitle, this appends the value unrounded. ToString formats it with the
            /// current thread culture rather than the stored culture, and a space and the unit
            /// follow.
            /// </summary>
            public void AddInfoDetail(string locId, double value, string unit)
            {
                qualityMessage += "\t\t" + LocalizationHelper.GetString(locId, culture) + value.ToString() + " " + unit + Environment.NewLine;
            }

            /// <summary>
            /// Starts with a line break instead of ending with one. Together with
            /// AddImprovementDetail, this keeps the section free of a trailing newline.
            /// </summary>
            public void AddImprovementHeader(string locId)
            {
                qualityMessage += Environment.NewLine + "\t" + LocalizationHelper.GetString(locId, culture);
            }

            public void AddImprovementDetail(string locId, double value)
            {
                qualityMessage += Environment.NewLine + "\t\t" + LocalizationHelper.GetString(locId, culture) + value.ToString() + " %";
            }
        }

        #endregion

        #region Delegates

        /// <summary>
        /// The culture defaults to null so that CalculateDataQuality can invoke the rules without
        /// one and use only the returned Value.
        /// </summary>
        private delegate QualityResult QualityRuleFunc(CultureInfo info = null);

        #endregion

        #region Properties

        /// <summary>
        /// Passed to each Motor built in the auto-selection rules, and also serialized.
        /// </summary>
        private MetricSystem Metric { get; set; }

        public MotorSelectionState MotorSelectionState { get; set; }

        public LoadSelectionState LoadSelectionState { get; set; }

        public MomentOfInertiaState MomentOfInertiaState { get; set; }

        public LoadClassSelectionState LoadClassSelectionState { get; set; }

        /// <summary>
        /// These are the rated value the user entered and the rated value of the motor that
        /// auto-selection chose, both in the quantity named by Selector.
        /// CalculateRatioEnteredAndSelectedValues compares them.
        /// </summary>
        public double EnteredRatedValue { get; set; }

        public double SelectedRatedValue { get; set; }

        public bool IsAutoSelectionWrtRatedCurrent { get; set; }

        public SimulationType SimulationType { get; set; }

        /// <summary>
        /// Controls whether the last MotorImprovements entry is offered and, with it, the
        /// improvement counts that the motor rules pass.
        /// </summary>
        public bool GarvotorMotorsEnabled { get; set; }

        public static double MaxQualityValue => 100;

        /// <summary>
        /// Chooses which Motor property the auto rules describe: RatedCurrent when
        /// IsAutoSelectionWrtRatedCurrent is set, otherwise RatedPower. The expression goes to
        /// Motor.GetDescription and Motor.GetUnit to build the localization key suffix and the unit
        /// shown next to the entered and selected values.
        /// </summary>
        public Expression<Func<Motor, double>> Selector
        {
            get
            {
                if (!IsAutoSelectionWrtRatedCurrent)
                    return p => p.RatedPower;
                else
                    return p =>  p.RatedCurrent;
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// InitRules runs first because CalculateDataQuality looks up the rule dictionaries.
        /// SimulationType is not assigned here, so the first calculation uses its default value,
        /// and EnteredRatedValue and SelectedRatedValue start at zero.
        /// </summary>
        public DataQualityModel(MetricSystem metric)
        {
            InitRules();
            Metric = metric;
            MotorSelectionState = MotorSelectionState.NoSelection;
            LoadSelectionState = LoadSelectionState.NoSelection;
            LoadClassSelectionState = LoadClassSelectionState.NoSelection;
            MomentOfInertiaState = MomentOfInertiaState.NoValue;
            IsAutoSelectionWrtRatedCurrent = false;
            // Every state set above maps to a rule that scores 0, so the initial total is 0 in
            // either simulation path.
            CalculateDataQuality();
        }

        #endregion

        #region Rules

        /// <summary>
        /// Maps each motor selection state to its rule. A state without an entry makes the lookup
        /// throw KeyNotFoundException.
        /// </summary>
        private Dictionary<MotorSelectionState, QualityRuleFunc> motorRules;

        private const double MotorNoSelectionFactor = 0;
        /// <summary>
        /// The auto-selection factors are scaled by the entered/selected ratio, so they are maxima.
        /// The manual factors are used as they stand.
        /// </summary>
        private const double MotorCustomAutoSelectionFactor = 40;
        private const double MotorSiemensAutoSelectionFactor = 50;
        private const double MotorCustomSelectionFactor = 90;
        private const double MotorSiemensSelectionFactor = 100;

        

        private Dictionary<LoadSelectionState, QualityRuleFunc> loadRules;

        private const double LoadNoSelectionFactor = 0;
        private const double LoadCustomSelectionWithPredefinedCurveFactor = 80;
        private const double LoadPredefinedSelectionFactor = 100;
        private const double LoadCustomSelectionFactor = 100;

        

        /// <summary>
        /// Used instead of loadRules when SimulationType is BasedOnLoadClass, both for the score
        /// and for the load section of the message.
        /// </summary>
        private Dictionary<LoadClassSelectionState, QualityRuleFunc> loadClassRules;

        private const double LoadNoClassSelectionFactor = 0;
        /// <summary>
        /// A class chosen without a starting time scores the same 0 as no selection. Only a class
        /// with a starting time earns 70.
        /// </summary>
        private const double LoadClassSelectionWithoutStartingTimeFactor = 0;
        private const double LoadClassSelectedTimeGivenFactor = 70;

        

        private Dictionary<MomentOfInertiaState, QualityRuleFunc> inertiaRules;

        private const double InertiaNoValueFactor = 0;
        private const double InertiaLoadTypeEstimatedFactor = 40;
        private const double InertiaStartingTimeEstimatedFactor = 60;
        private const double InertiaManualInputFactor = 100;

        

        /// <summary>
        /// Rounds the cached total to a multiple of ten for display. A total above 0 but below 10
        /// shows as 10, so any credit stays visible. A total above 10 and below 90 is divided by
        /// ten, rounded with the RoundAwayFromZero helper and scaled back. Everything else,
        /// including 0, exactly 10, and 90 or more, is truncated, so 95 shows as 90 and 100 as 100.
        /// </summary>
        public int TotalQualityPercentage
        {
            get
            {
                if (totalQualityPercentage > 0 && totalQualityPercentage < 10)
                {
                    return 10;
                }
                else if (totalQualityPercentage > 10 && totalQualityPercentage < MotorCustomSelectionFactor)
                {
                    return (int)((totalQualityPercentage / 10).RoundAwayFromZero(0)) * 10;
                }
                else
                {
                    return ((int)totalQualityPercentage / 10) * 10;
                }
            }
        }

        /// <summary>
        /// Builds the four state-to-rule maps as delegates bound to this instance, so each rule
        /// reads the current property values whenever it runs. Both constructors call this before
        /// anything else.
        /// </summary>
        private void InitRules()
        {
            motorRules = new Dictionary<MotorSelectionState, QualityRuleFunc>
            {
                {
                    MotorSelectionState.NoSelection,
                    NoMotorSelectionRule
                },
                {
                    MotorSelectionState.AutoSelectionCustom,
                    AutoCustomMotorSelection
                },
                {
                    MotorSelectionState.AutoSelectionSiemens,
                    AutoSiemensMotorSelection
                },
                {
                    MotorSelectionState.ManualSelectionCustom,
                    ManualCustomMotorSelection
                },
                {
                    MotorSelectionState.ManualSelectionSiemens,
                    ManualSiemensMotorSelection
                },
                {
                    MotorSelectionState.ManualSelectionGarvotor,
                    ManualGarvotorMotorSelection
                },
                {
                MotorSelectionState.AutoSelectionGarvotor,
                AutoGarvotorMotorSelection
                }
            };

            loadRules = new Dictionary<LoadSelectionState, QualityRuleFunc>
            {
                {LoadSelectionState.NoSelection, NoLoadSelectionRule},
                {
                    LoadSelectionState.CustomLoadSelectionWithPredefinedCurve,
                    CustomLoadSelectionWithPredefinedCurveType
                },
                {
                    LoadSelectionState.PredefinedLoadSelection,
                    PredefinedLoadSelection
                },
                {
                    LoadSelectionState.CustomLoadSelection,
                    CustomLoadSelection
                }
            };

            loadClassRules = new Dictionary<LoadClassSelectionState, QualityRuleFunc>
            {
                {LoadClassSelectionState.NoSelection, NoLoadClassSelectionRule},
                {
                    LoadClassSelectionState.ClassSelectionWithStartingTime,
                    LoadClassSelectionWithStartingTimeRule
                },
                {
                    LoadClassSelectionState.ClassSelectionWithoutStartingtime,
                    LoadClassSelectionWithoutStartingTimeRule
                },
            };

            inertiaRules = new Dictionary<MomentOfInertiaState, QualityRuleFunc>
            {
                {MomentOfInertiaState.NoValue, NoMomentOfInertiaRule},
                {
                    MomentOfInertiaState.LoadTypeEstimated,
                    MomentOfInertiaEstimatedWithLoadTypeRule
                },
                {
                    MomentOfInertiaState.StartingTimeEstimated,
                    MomentOfInertiaEstimatedWithStartingTimeRule
                },
                {
                    MomentOfInertiaState.ManualInput,
                    ManualMomentOfInertiaInputRule
                }
            };
        }

        /// <summary>
        /// Stores the raw total in totalQualityPercentage. Outside load-class mode, the motor, load
        /// and inertia scores are weighted 30, 30 and 40 percent. For example, a manual custom
        /// motor at 90, a custom load with a predefined curve at 80 and load-type inertia at 40
        /// give 27 + 24 + 16 = 67.
        /// </summary>
        public void CalculateDataQuality()
        {
            var dataQuality = 0.0;

            // Only the motor and load-class rules count in this mode, and the inertia rule is not
            // consulted. For example, a manual custom motor at 90 and a class with a starting time
            // at 70 average to 80, which the cap lowers to 70.
            if (SimulationType == SimulationType.BasedOnLoadClass)
            {
                dataQuality += motorRules[MotorSelectionState]().Value;
                dataQuality += loadClassRules[LoadClassSelectionState]().Value;

                // Arithmetic mean
                dataQuality = dataQuality / 2.0;

                // Maximum
                dataQuality = Math.Min(MaxDataQualityInLoadClass, dataQuality);
            }
            else
            {
                dataQuality += motorRules[MotorSelectionState]().Value * MotorSelectionPercentage / 100;
                dataQuality += loadRules[LoadSelectionState]().Value * LoadSelectionPercentage / 100;
                dataQuality += inertiaRules[MomentOfInertiaState]().Value * InertiaPercentage / 100;
            }

            totalQualityPercentage = dataQuality;
        }

        /// <summary>
        /// Returns four sections in a fixed order: total, motor, load and inertia. The rule
        /// sections are rebuilt from the current states, but the total section uses the cached
        /// total, so it matches them only if CalculateDataQuality ran after the last change. The
        /// load section switches to the load-class rules in load-class mode, and the inertia
        /// section is built in either mode.
        /// </summary>
        public string[] ConstructDataQualityInfoMessage(CultureInfo culture = null)
        {

            var totalMessage = ConstructTotalDataQualityMessage(culture);
            var motorMessage = ConstructMotorDataQualityMessage(culture);
            var loadMessage = ConstructLoadDataQualityMessage(culture);
            var inertiaMessage = ConstructInertiaDataQualityMessage(culture);

            var message = new string[] { totalMessage, motorMessage, loadMessage, inertiaMessage };

            return message;
        }

        private Tuple<string, double>[] GetMotorImprovements()
        {
            // Take(3) leaves out the Garvotor entry, which is last. This is why the counts passed
            // with GetMotorImprovements drop by one when GarvotorMotorsEnabled is false.
            return MotorImprovements.Take(GarvotorMotorsEnabled ? 4 : 3).ToArray();
        }

        private string ConstructMotorDataQualityMessage(CultureInfo culture)
        {
            return motorRules[MotorSelectionState](culture).Message;
        }

        private QualityResult NoMotorSelectionRule(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityMotorTitle_Description", MotorNoSelectionFactor);
            qualityResult.AddInfoHeader("DataQualityMotorNone_Description");
            // Lists every motor improvement: 4 entries when GarvotorMotorsEnabled is set,
            // otherwise 3, which in both cases is all of GetMotorImprovements.
            HandleImprovements(GetMotorImprovements(), GarvotorMotorsEnabled ? 4 : 3, qualityResult);
            qualityResult.Value = MotorNoSelectionFactor;

            return qualityResult;
        }

        /// <summary>
        /// Scores 40 times the entered/selected ratio, so an exact match scores 40. For example,
        /// entered 5 and selected 7.5 give 40 × 0.667 ≈ 26.7. The improvement count leaves out the
        /// first table entry, whose rating is 50.
        /// </summary>
        private QualityResult AutoCustomMotorSelection(CultureInfo culture)
        {
            // Built only to resolve the description key suffix and the unit of the property that
            // Selector picks. None of its own values are read here.
            var dummyMotor = new Motor(Metric);

            var result = MotorCustomAutoSelectionFactor * CalculateRatioEnteredAndSelectedValues();

            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityMotorTitle_Description", result);
            qualityResult.AddInfoHeader("DataQualityMotorCustomAutoWrt" + dummyMotor.GetDescription(Selector));
            qualityResult.AddInfoDetail("DataQualityMotorEntered" + dummyMotor.GetDescription(Selector), EnteredRatedValue, dummyMotor.GetUnit(Selector));
            qualityResult.AddInfoDetail("DataQualityMotorSelected" + dummyMotor.GetDescription(Selector), SelectedRatedValue, dummyMotor.GetUnit(Selector));
            HandleImprovements(GetMotorImprovements(), GarvotorMotorsEnabled ? 3 : 2, qualityResult);
            qualityResult.Value = result;

            return qualityResult;
        }

        /// <summary>
        /// Works like AutoCustomMotorSelection except for the 50 factor and the header key, so an
        /// exact match scores 50.
        /// </summary>
        private QualityResult AutoSiemensMotorSelection(CultureInfo culture)
        {
            var dummyMotor = new Motor(Metric);

            var result = MotorSiemensAutoSelectionFactor * CalculateRatioEnteredAndSelectedValues();

            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityMotorTitle_Description", result);
            qualityResult.AddInfoHeader("DataQualityMotorAutoWrt" + dummyMotor.GetDescription(Selector));
            qualityResult.AddInfoDetail("DataQualityMotorEntered" + dummyMotor.GetDescription(Selector), EnteredRatedValue, dummyMotor.GetUnit(Selector));
            qualityResult.AddInfoDetail("DataQualityMotorSelected" + dummyMotor.GetDescription(Selector), SelectedRatedValue, dummyMotor.GetUnit(Selector));
            HandleImprovements(GetMotorImprovements(), GarvotorMotorsEnabled ? 3 : 2, qualityResult);
            qualityResult.Value = result;

            return qualityResult;
        }

        /// <summary>
        /// Uses the same 50 factor as the rule above and differs only in the header key.
        /// </summary>
        private QualityResult AutoGarvotorMotorSelection(CultureInfo culture)
        {
            var dummyMotor = new Motor(Metric);

            var result = MotorSiemensAutoSelectionFactor * CalculateRatioEnteredAndSelectedValues();

            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityMotorTitle_Description", result);
            qualityResult.AddInfoHeader("DataQualityAutomaticGarvotorMotorWrt" + dummyMotor.GetDescription(Selector));
            qualityResult.AddInfoDetail("DataQualityMotorEntered" + dummyMotor.GetDescription(Selector), EnteredRatedValue, dummyMotor.GetUnit(Selector));
            qualityResult.AddInfoDetail("DataQualityMotorSelected" + dummyMotor.GetDescription(Selector), SelectedRatedValue, dummyMotor.GetUnit(Selector));
            HandleImprovements(GetMotorImprovements(), GarvotorMotorsEnabled ? 3 : 2, qualityResult);
            qualityResult.Value = result;

            return qualityResult;
        }

        /// <summary>
        /// Returns the smaller value divided by the larger, so for positive values the result lies
        /// in (0, 1] and is 1 on an exact match. For example, entered 10 and selected 8 give 1.25,
        /// which is above 1, so 8 / 10 = 0.8 is returned.
        /// </summary>
        private double CalculateRatioEnteredAndSelectedValues()
        {
            var result = EnteredRatedValue / SelectedRatedValue;

            return result > 1.0 ? SelectedRatedValue / EnteredRatedValue : result;
        }

        private QualityResult ManualCustomMotorSelection(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityMotorTitle_Description", MotorCustomSelectionFactor);
            qualityResult.AddInfoHeader("DataQualityMotorCustom_Description");
            // Only the entries rated 100 remain: with three entries that is the last one, and with
            // four it is the last two.
            HandleImprovements(GetMotorImprovements(), GarvotorMotorsEnabled ? 2 : 1, qualityResult);
            qualityResult.Value = MotorCustomSelectionFactor;

            return qualityResult;
        }

        private QualityResult ManualSiemensMotorSelection(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityMotorTitle_Description", MotorSiemensSelectionFactor);
            qualityResult.AddInfoHeader("DataQualityMotorSiemens_Description");
            // This is the full motor score, and a count of 0 makes HandleImprovements write no
            // improvements section.
            HandleImprovements(GetMotorImprovements(), 0, qualityResult);
            qualityResult.Value = MotorSiemensSelectionFactor;

            return qualityResult;
        }

        /// <summary>
        /// Scores like the manual rule above, with the same factor of 100, and differs only in the
        /// header key.
        /// </summary>
        private QualityResult ManualGarvotorMotorSelection(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityMotorTitle_Description", MotorSiemensSelectionFactor);
            qualityResult.AddInfoHeader("DataQualityMotorGarvotor_Description");
            HandleImprovements(GetMotorImprovements(), 0, qualityResult);
            qualityResult.Value = MotorSiemensSelectionFactor;

            return qualityResult;
        }

        /// <summary>
        /// Appends the last count entries of improvements in table order under one header. With a
        /// count of 0 or less nothing is added, not even the header. For example,
        /// InertiaImprovements with count 2 starts at index 3 - 2 = 1 and lists the 60 and 100
        /// entries. The count must not exceed the array length, or the start index becomes negative
        /// and indexing throws.
        /// </summary>
        private void HandleImprovements(Tuple<string, double>[] improvements, int count, QualityResult result)
        {
            if (count > 0)
            {
                result.AddImprovementHeader("DataQualityImprovementsTitle_Description");
                for (var index = improvements.Length - count; index < improvements.Length; index++)
                {
                    result.AddImprovementDetail(improvements[index].Item1, improvements[index].Item2);
                }
            }
        }

        /// <summary>
        /// Chooses the rule table by SimulationType, so the load section describes load classes in
        /// load-class mode and load selection otherwise, matching the terms CalculateDataQuality
        /// scores.
        /// </summary>
        private string ConstructLoadDataQualityMessage(CultureInfo culture)
        {
            if (SimulationType == SimulationType.BasedOnLoadClass)
            {
                return loadClassRules[LoadClassSelectionState](culture).Message;
            }

            return loadRules[LoadSelectionState](culture).Message;
        }

        private QualityResult NoLoadSelectionRule(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityLoadTitle_Description", LoadNoSelectionFactor);
            qualityResult.AddInfoHeader("DataQualityLoadNone_Description");
            HandleImprovements(LoadImprovements, 3, qualityResult);
            qualityResult.Value = LoadNoSelectionFactor;

            return qualityResult;
        }

        private QualityResult CustomLoadSelectionWithPredefinedCurveType(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityLoadTitle_Description", LoadCustomSelectionWithPredefinedCurveFactor);
            qualityResult.AddInfoHeader("DataQualityLoadCustomWithPredefinedCurve_Description");
            // Lists the last two entries, both rated 100, and leaves out the 80 entry that
            // describes the current state.
            HandleImprovements(LoadImprovements, 2, qualityResult);
            qualityResult.Value = LoadCustomSelectionWithPredefinedCurveFactor;

            return qualityResult;
        }

        /// <summary>
        /// Like CustomLoadSelection below, this scores the full 100 and writes no improvements
        /// section.
        /// </summary>
        private QualityResult PredefinedLoadSelection(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityLoadTitle_Description", LoadPredefinedSelectionFactor);
            qualityResult.AddInfoHeader("DataQualityLoadPredefined_Description");
            qualityResult.Value = LoadPredefinedSelectionFactor;

            return qualityResult;
        }

        private QualityResult CustomLoadSelection(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityLoadTitle_Description", LoadCustomSelectionFactor);
            qualityResult.AddInfoHeader("DataQualityLoadCustomWithCustomCurve_Description");
            qualityResult.Value = LoadCustomSelectionFactor;

            return qualityResult;
        }

        private QualityResult NoLoadClassSelectionRule(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityLoadTitle_Description", LoadNoClassSelectionFactor);
            qualityResult.AddInfoHeader("DataQualityLoadClassNone_Description");
            // Lists every entry of GetLoadClassImprovements, which for this state is the first
            // load-class entry followed by the three load entries.
            HandleImprovements(GetLoadClassImprovements(), GetLoadClassImprovements().Length, qualityResult);
            qualityResult.Value = LoadNoClassSelectionFactor;

            return qualityResult;
        }

        /// <summary>
        /// Scores 70 but still lists improvements, because for this state GetLoadClassImprovements
        /// returns the three load entries.
        /// </summary>
        private QualityResult LoadClassSelectionWithStartingTimeRule(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityLoadTitle_Description", LoadClassSelectedTimeGivenFactor);
            qualityResult.AddInfoHeader("DataQualityLoadClassSelectionWithStartingTime_Description");
            HandleImprovements(GetLoadClassImprovements(), GetLoadClassImprovements().Length, qualityResult);
            qualityResult.Value = LoadClassSelectedTimeGivenFactor;

            return qualityResult;
        }

        /// <summary>
        /// Scores 0, like no selection. Its list is the second load-class entry followed by the
        /// three load entries.
        /// </summary>
        private QualityResult LoadClassSelectionWithoutStartingTimeRule(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityLoadTitle_Description", LoadClassSelectionWithoutStartingTimeFactor);
            qualityResult.AddInfoHeader("DataQualityLoadClassSelectionWithoutStartingTime_Description");
            HandleImprovements(GetLoadClassImprovements(), GetLoadClassImprovements().Length, qualityResult);
            qualityResult.Value = LoadClassSelectionWithoutStartingTimeFactor;

            return qualityResult;
        }

        /// <summary>
        /// Picks the list from LoadClassSelectionState rather than from a parameter. It matches the
        /// calling rule only because each rule is reached through loadClassRules under that same
        /// state. Any unmatched state falls back to LoadImprovements, and a new list is built on
        /// each call.
        /// </summary>
        private Tuple<string, double>[] GetLoadClassImprovements()
        {
            var result = new List<Tuple<string, double>>();
            switch (LoadClassSelectionState)
            {
                case LoadClassSelectionState.NoSelection:
                    result.AddRange(loadClassImprovements.Take(1).ToArray());
                    result.AddRange(LoadImprovements);
                    return result.ToArray();
                case LoadClassSelectionState.ClassSelectionWithStartingTime:
                    return LoadImprovements;
                case LoadClassSelectionState.ClassSelectionWithoutStartingtime:
                    result.AddRange(loadClassImprovements.Skip(1).ToArray());
                    result.AddRange(LoadImprovements);
                    return result.ToArray();
                default:
                    return LoadImprovements;
            }
        }


        private string ConstructInertiaDataQualityMessage(CultureInfo culture)
        {
            return inertiaRules[MomentOfInertiaState](culture).Message;
        }

        private QualityResult NoMomentOfInertiaRule(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityInertiaTitle_Description", InertiaNoValueFactor);
            qualityResult.AddInfoHeader("DataQualityInertiaNone_Description");
            HandleImprovements(InertiaImprovements, 3, qualityResult);
            qualityResult.Value = InertiaNoValueFactor;

            return qualityResult;
        }

        private QualityResult MomentOfInertiaEstimatedWithLoadTypeRule(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityInertiaTitle_Description", InertiaLoadTypeEstimatedFactor);
            qualityResult.AddInfoHeader("DataQualityInertiaType_Description");
            HandleImprovements(InertiaImprovements, 2, qualityResult);
            qualityResult.Value = InertiaLoadTypeEstimatedFactor;

            return qualityResult;
        }

        private QualityResult MomentOfInertiaEstimatedWithStartingTimeRule(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityInertiaTitle_Description", InertiaStartingTimeEstimatedFactor);
            qualityResult.AddInfoHeader("DataQualityInertiaTime_Description");
            // Adds a detail line with the assumption behind the estimate. Only the 100 step
            // remains as an improvement.
            qualityResult.AddInfoDetail("DataQualityInertiaTimeAssumption_Description");
            HandleImprovements(InertiaImprovements, 1, qualityResult);
            qualityResult.Value = InertiaStartingTimeEstimatedFactor;

            return qualityResult;
        }

        private QualityResult ManualMomentOfInertiaInputRule(CultureInfo culture)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityInertiaTitle_Description", InertiaManualInputFactor);
            qualityResult.AddInfoHeader("DataQualityInertiaManual_Description");
            qualityResult.AddInfoDetail("DataQualityInertiaManualAssumption_Description");
            // This is the full score, and the count of 0 suppresses the improvements section.
            HandleImprovements(InertiaImprovements, 0, qualityResult);
            qualityResult.Value = InertiaManualInputFactor;

            return qualityResult;
        }

        /// <summary>
        /// Uses the rounded TotalQualityPercentage rather than the raw total, so the title shows a
        /// multiple of ten. AddInfoHeaderNoNewLine ends the section without a trailing newline.
        /// </summary>
        private string ConstructTotalDataQualityMessage(CultureInfo culture = null)
        {
            var qualityResult = new QualityResult(culture);

            qualityResult.AddTitle("DataQualityTotalTitle_Description", TotalQualityPercentage);
            qualityResult.AddInfoHeader("DataQualityTotalIntro_Description");
            qualityResult.AddInfoHeaderNoNewLine("DataQualityTotalWarning_Description");

            return qualityResult.Message;
        }

        #endregion

        #region ISerializable Members
        /// <summary>
        /// The key strings must match exactly the ones read in the deserialization constructor.
        /// SimulationType, LoadClassSelectionState, IsAutoSelectionWrtRatedCurrent and
        /// GarvotorMotorsEnabled are not stored, so after deserialization they hold their default
        /// values.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // Writes the rated values, Metric and three selection states. The rules and the cached
            // total are not stored, because the reading constructor rebuilds them.
            info.AddValue("<EnteredRatedPower>k__BackingField", EnteredRatedValue);
            info.AddValue("<SelectedRatedPower>k__BackingField", SelectedRatedValue);
            info.AddValue("<Metric>k__BackingField", Metric);
            info.AddValue("<motorSelectionState>k__BackingField", MotorSelectionState);
            info.AddValue("<loadSelectionState>k__BackingField", LoadSelectionState);
            info.AddValue("<momentOfInertiaState>k__BackingField", MomentOfInertiaState);
        }

        /// <summary>
        /// Rebuilds the rules, restores the stored values and recalculates the total, so
        /// TotalQualityPercentage is valid right after deserialization. InitRules must come before
        /// the final CalculateDataQuality, which indexes the rules. A missing key makes the
        /// SerializationInfo getters throw.
        /// </summary>
        protected DataQualityModel(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new System.ArgumentNullException("info");
            }
            InitRules();
            EnteredRatedValue = info.GetDouble("<EnteredRatedPower>k__BackingField");
            SelectedRatedValue = info.GetDouble("<SelectedRatedPower>k__BackingField");
            Metric = (MetricSystem)info.GetValue("<Metric>k__BackingField", typeof(MetricSystem));
            MotorSelectionState = (MotorSelectionState)info.GetValue("<motorSelectionState>k__BackingField", typeof(MotorSelectionState));
            LoadSelectionState = (LoadSelectionState)info.GetValue("<loadSelectionState>k__BackingField", typeof(LoadSelectionState));
            MomentOfInertiaState = (MomentOfInertiaState)info.GetValue("<momentOfInertiaState>k__BackingField", typeof(MomentOfInertiaState));
            CalculateDataQuality();
        }

        #endregion
    }

    /// <summary>
    /// An equality comparer for doubles that treats values closer than a fixed tolerance as equal.
    /// Nine uses 1e-9 and Five uses 1e-5. The constructor is private, so these two instances are
    /// the only ones.
    /// </summary>
    public class DecimalDigitPrecision : EqualityComparer<double>
    {
        private readonly double tolerance;

        public static readonly DecimalDigitPrecision Nine = new DecimalDigitPrecision(0.000000001);
        public static readonly DecimalDigitPrecision Five = new DecimalDigitPrecision(0.00001);

        private DecimalDigitPrecision(double tolerance)
        {
            this.tolerance = tolerance;
        }

        /// <summary>
        /// The comparison is strict, so values exactly the tolerance apart are not equal. Closeness
        /// is not transitive: with Five, 0 and 0.6e-5 are equal, and so are 0.6e-5 and 1.2e-5, but
        /// 0 and 1.2e-5 are not.
        /// </summary>
        public override bool Equals(double x, double y)
        {
            return Math.Abs(x - y) < this.tolerance;
        }

        /// <summary>
        /// True only when y exceeds x by at least the tolerance. With Five, x = 1 and y = 1.00002
        /// give true, while y = 1.000005 gives false, since Equals holds for that pair.
        /// </summary>
        public bool FirstValueIsSmaller(double x, double y)
        {
            return y - x >= tolerance;
        }

        /// <summary>
        /// Returns one value for every double, so any two values that Equals accepts also share a
        /// hash code. A hash based on the value could not honor a tolerance, so hash-based
        /// collections using this comparer put all keys in one bucket.
        /// </summary>
        public override int GetHashCode(double obj)
        {
            return 0;
        }
    }
}
