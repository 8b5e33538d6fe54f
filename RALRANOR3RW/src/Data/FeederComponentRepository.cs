/*
 * Works out which protective components a soft starter feeder needs, for IEC coordination and for
 * UL short-circuit ratings, from a semicolon-separated table file. ReadFile splits the file into
 * four blocks, each ended by a line holding only separators. They are an IEC component-flag table
 * keyed by starter family, an IEC article-number table keyed by full model, a UL component table
 * and a circuit-breaker table. The public methods pick one row by model, inside-delta flag and
 * voltage, then read a fixed run of columns. GetIECComponents combines one row from each IEC
 * block, and the private helpers turn its flag cells into article numbers and Iq values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Data
{
    public class FeederComponentRepository : Repository, IFeederComponentRepository
    {
        /// <summary>
        /// Cell separator; a line made only of this character, or an empty line, ends a block.
        /// </summary>
        private const char SeparatorChar = ';';
        private const string NotImportantText = "X";
        private const string NotApplicableText = "N/A";
        private const string NoneText = "None";
        private const string NoOptionDash = "-";
        private const string CheckTableText = "CheckTable";
        private const string ContactTechnicalAssistanceText = "PCTA";

        public FeederComponentRepository(string dbFilePath)
        {
            InitRepository(dbFilePath);
        }

        /// <summary>
        /// Lazy query over the line array read in ReadFile, re-run on each lookup; the other three
        /// blocks are materialised with ToArray.
        /// </summary>
        private IEnumerable<string[]> componentListIEC;
        private IEnumerable<string[]> articleNumberListIEC;
        private IEnumerable<string[]> feederULComponentOptions;
        /// <summary>
        /// Runs from its header to the end of the file, since no TakeWhile closes the fourth block.
        /// </summary>
        private IEnumerable<string[]> feederCircuitBreakerOptions;

        /// <summary>
        /// These properties are to handle array access
        /// </summary>
        private const int StarterFamilyIndex = 0;

        /// <summary>
        /// Column positions in the component-flag rows. The UL and circuit-breaker rows share only
        /// the family, delta and first voltage positions; their other columns are addressed with
        /// literal offsets.
        /// </summary>
        private const int InsideDeltaIndex = 1;
        private const int VoltageLessThan400Index = 2;
        private const int VoltageBetween400And440Index = 3;
        private const int VoltageBetween440And480Index = 4;
        private const int VoltageBetween480And500Index = 5;
        private const int VoltageBetween500And600Index = 6;
        private const int VoltageBetween600And690Index = 7;
        private const int MopIndex = 8;
        private const int CTypeIndex = 9;
        private const int MspIndex = 10;
        private const int LpfIndex = 11;
        private const int ArfIndex = 12;
        private const int MspWithScfIndex = 13;
        private const int LpfWithScfIndex = 14;
        private const int MspIqIndex = 15;
        private const int LpfIqIndex = 16;
        private const int ArfIqIndex = 17;
        private const int MspWithScfIqIndex = 18;
        private const int LpfWithScfIqIndex = 19;

        /// <summary>
        /// Column positions in the article-number rows, chosen by the same voltage bands as the
        /// flag table except that the two highest bands share one column.
        /// </summary>
        private const int MspArticleIndexVoltageLessThanOrEqual400 = 2;
        private const int MspArticleIndexVoltageGreaterThan400 = 3;

        private const int SpfArticleIndex = 4;
        private const int LpfArticleIndex = 5;
        private const int ArfArticleIndex = 6;
        private const int VoltageLessThan400MspIqValueIndex = 7;
        private const int VoltageBetween400And440MspIqValueIndex = 8;
        private const int VoltageBetween440And480MspIqValueIndex = 9;
        private const int VoltageBetween480And500MspIqValueIndex = 10;
        private const int VoltageBetween500And690MspIqValueIndex = 11;

        protected override void ReadFile()
        {
            // Materialised once so each of the four queries below can scan from the start.
            var lines = ReadLinesFromResourceStream().ToArray();

            // First block: skips its four header rows and stops at the first separator-only line.
            componentListIEC = lines
                .TakeWhile(NotEmptyLine)
                .Skip(1 + 3)
                .Select(s => s.Split(SeparatorChar));

            // SkipWhile stops on the first separator-only line, and Skip(1 + 4) passes that line
            // plus four header rows. This holds only if exactly one separator line sits between
            // blocks.
            articleNumberListIEC = lines
                .SkipWhile(NotEmptyLine)
                .Skip(1 + 4)
                .TakeWhile(NotEmptyLine)
                .Select(s => s.Split(SeparatorChar))
                .ToArray();

            // Repeats the skip twice to reach the third block.
            feederULComponentOptions = lines
                .SkipWhile(NotEmptyLine)
                .Skip(1 + 4)
                .SkipWhile(NotEmptyLine)
                .Skip(1 + 4)
                .TakeWhile(NotEmptyLine)
                .Select(s => s.Split(SeparatorChar))
                .ToArray();

            // Fourth block; with no TakeWhile it takes every remaining line, separator-only ones
            // included.
            feederCircuitBreakerOptions = lines
                .SkipWhile(NotEmptyLine)
                .Skip(1 + 4)
                .SkipWhile(NotEmptyLine)
                .Skip(1 + 4)
                .SkipWhile(NotEmptyLine)
                .Skip(1 + 4)
                .Select(s => s.Split(SeparatorChar))
                .ToArray();
        }

        /// <summary>
        /// True when the line has any character other than the separator; ";;;;" and "" both count
        /// as empty.
        /// </summary>
        private static bool NotEmptyLine(string line)
        {
            return line.Any(c => !c.Equals(SeparatorChar));
        }

        /// <summary>
        /// Returns four UL component cells for the starter. When no SCCR is requested it returns
        /// four "" values, and it returns null when no row fits or any of the four cells is "PCTA".
        /// </summary>
        public string[] GetULComponents(SoftStarter starter, SCCRType type, double operationalVoltage)
        {
            var ulComponents = new[] { "", "", "", "" };

            if (type == SCCRType.None)
            {
                return ulComponents;
            }

            // Column 2 is read here as a numeric voltage ceiling, not a flag, and is parsed with
            // the current culture. SingleOrDefault throws if two rows pass, so for any model,
            // delta flag and voltage at most one row may qualify. An "X" delta cell matches both
            // flag values.
            var ulComponentRow = feederULComponentOptions.SingleOrDefault(s =>
                (s[StarterFamilyIndex] == starter.ModelAsTag) &&
                (s[InsideDeltaIndex] == NotImportantText || s[InsideDeltaIndex] == (starter.IsInsideDelta ? "1" : "0")) &&
                (operationalVoltage <= Convert.ToDouble(s[VoltageLessThan400Index]))
            );

            if (ulComponentRow == null)
            {
                return null;
            }

            var isStandardSCCR = type == SCCRType.Standard;
            // Standard ratings read columns 3 to 6; any other rating reads columns 7 to 10.
            var fieldsStartIndex = isStandardSCCR ? 3 : 7;

            for (var index = 0; index < ulComponents.Length; index++)
            {
                var ulComponent = ulComponentRow[fieldsStartIndex + index];

                if (ulComponent == ContactTechnicalAssistanceText)
                {
                    return null;
                }

                // Example: cells "A", "-", "B", "C" give ["A", "", "B", "C"], while a "PCTA" in
                // any of them abandons the row and returns null.
                ulComponents[index] = ulComponent == NoOptionDash ? "" : ulComponent;
            }

            return ulComponents;
        }

        /// <summary>
        /// Same row lookup as GetULComponents, but on the circuit-breaker block and with a voltage
        /// ceiling column that depends on the rating.
        /// </summary>
        public string[] GetCircuitBreakers(SoftStarter starter, SCCRType type, double operationalVoltage)
        {
            var finalValues = new[] { "", "", "", "" };

            if (type == SCCRType.None)
            {
                return finalValues;
            }

            // Standard ratings compare against column 2, other ratings against column 11, which
            // sits just past their fields 7 to 10.
            var voltageIndex = type == SCCRType.Standard ? VoltageLessThan400Index : VoltageLessThan400Index + 9;
            var circuitBreakerRow = feederCircuitBreakerOptions.SingleOrDefault(s =>
                (s[StarterFamilyIndex] == starter.ModelAsTag) &&
                (s[InsideDeltaIndex] == NotImportantText || s[InsideDeltaIndex] == (starter.IsInsideDelta ? "1" : "0")) &&
                (operationalVoltage <= Convert.ToDouble(s[voltageIndex]))
            );

            if (circuitBreakerRow == null)
            {
                return null;
            }

            var isStandardSCCR = type == SCCRType.Standard;
            var fieldsStartIndex = isStandardSCCR ? 3 : 7;

            // Only the first of the four cells is tested for "PCTA"; the rest are copied with "-"
            // turned into "".
            if (circuitBreakerRow[fieldsStartIndex] == ContactTechnicalAssistanceText)
                return null;

            for (var index = 0; index < finalValues.Length; index++)
            {
                var componentValue = circuitBreakerRow[fieldsStartIndex + index];
                finalValues[index] = componentValue == NoOptionDash ? "" : componentValue;
            }

            return finalValues;
        }

        /// <summary>
        /// Returns six cells in this order: MSP Iq, fuse Iq, MSP article, semiconductor fuse, line
        /// protection fuse and all-range fuse. All six stay "" when coordination is None or when
        /// either IEC row is missing.
        /// </summary>
        public string[] GetIECComponents(SoftStarter starter, CoordinationType cType)
        {
            var arrayResult = new[] { "", "", "", "", "",  "" };

            if (cType == CoordinationType.None)
            {
                return arrayResult;
            }

            var possibleComponents = GetPossibleComponents(starter, cType);
            // Unlike the component lookup, this needs the full model tag and an exact "1" or "0"
            // delta cell; the first matching row wins.
            var articleNumbers = articleNumberListIEC.FirstOrDefault(
                s => s[StarterFamilyIndex] == starter.ModelAsTag && s[InsideDeltaIndex] == (starter.IsInsideDelta ? "1" : "0"));

            if (possibleComponents == null || articleNumbers == null)
            {
                return arrayResult;
            }

            // Computed before the MSP and line-protection cells because, for Type 2 coordination
            // only, an empty semiconductor fuse blanks both of them.
            var semiconductorFuse = SemiConductorFusePossible(possibleComponents, articleNumbers);
            var isSemiconductorFuseMissing = semiconductorFuse == "" && cType == CoordinationType.Type2;

            // For these three stopping modes MotorStarterProtector drops any MSP article
            // containing "MN".
            var isStoppingModeReverseBrakingOrDCBraking = starter.AdditionalFunctions.StoppingMode == StoppingMode.DCBraking ||
                                                          starter.AdditionalFunctions.StoppingMode == StoppingMode.DynamicBraking ||
                                                          starter.AdditionalFunctions.StoppingMode == StoppingMode.ReverseBraking;

            // This call uses the default isNoneNoOp true, so it may return the MSP Iq cell of the
            // component row when neither MSP Iq flag is "1".
            arrayResult[0] = IqForMotorStarterProtector(possibleComponents, articleNumbers, starter.SupplyVoltage);
            // This Iq does not look at isSemiconductorFuseMissing, so it can be filled while the
            // line-protection slot is blanked.
            arrayResult[1] = IqForAllFuses(possibleComponents, articleNumbers, starter.SupplyVoltage);
            arrayResult[2] = MotorStarterProtector(possibleComponents, articleNumbers, starter.SupplyVoltage, isSemiconductorFuseMissing, isStoppingModeReverseBrakingOrDCBraking);
            arrayResult[3] = semiconductorFuse;
            arrayResult[4] = LineProtectionFuse(possibleComponents, articleNumbers, isSemiconductorFuseMissing);
            arrayResult[5] = AllRangeFusePossible(possibleComponents, articleNumbers, starter.SupplyVoltage);

            return arrayResult;
        }



        /// <summary>
        ///     Return the possible for Overload class etc.
        /// </summary>
        /// <param name="starter"></param>
        /// <param name="cType"></param>
        /// <returns></returns>
        private string[] GetPossibleComponents(SoftStarter starter, CoordinationType cType)
        {
            // Takes the first component-flag row that passes all five tests, so row order in the
            // file decides between overlapping rows; null when no row passes.
            return componentListIEC.FirstOrDefault(component =>
            {
                // Component rows are keyed by the first five characters of the model tag, whereas
                // the article rows use the full tag. Substring throws if the tag is shorter than
                // five characters.
                var isSameFamily = component[StarterFamilyIndex] == starter.ModelAsTag.Substring(0, 5);

                var isSameDeltaPosition = component[InsideDeltaIndex] == (starter.IsInsideDelta ? "1" : "0");

                // Any coordination type other than Type1 looks for "2".
                var hasSameCoordinationType = component[CTypeIndex] ==
                                              (cType == CoordinationType.Type1 ? "1" : "2");

                const string IfOverloadClass30GetLine = "1";
                
                // An "X", "N/A" or "None" cell accepts any overload class. Otherwise the cell must
                // be "1" when OverloadClass orders after Class_30 and "0" for every other class.
                var hasSameOverloadClass = NoOpValue(component[MopIndex]) ||
                                           component[MopIndex] == (
                                                starter.OverloadClass > OverloadClassType.Class_30 ?
                                                IfOverloadClass30GetLine : "0");

                // VoltageMatch runs last and only for rows that pass the other tests, so its range
                // check throws only once such a row is reached.
                return isSameFamily && isSameDeltaPosition && hasSameCoordinationType && hasSameOverloadClass && VoltageMatch(component, starter.SupplyVoltage);
            });
        }

        /// <summary>
        /// Accepts the row when the column for the voltage's band holds "1". Bands are open below
        /// and closed above, so exactly 600.0 falls in the band ending at 600.0 (column 6). A
        /// voltage of 0.0 lies in no band and matches nothing.
        /// </summary>
        private bool VoltageMatch([NotNull] IList<string> componentArray, double voltage)
        {
            if (voltage < 0.0 || voltage > Constants.Voltage690)
            {
                throw new ArgumentOutOfRangeException(nameof(voltage), "Voltage input is out of bounds");
            }

            return
                VoltageRangeMatch(0.0, Constants.Voltage400, componentArray[VoltageLessThan400Index], voltage) ||
                VoltageRangeMatch(Constants.Voltage400, Constants.Voltage440, componentArray[VoltageBetween400And440Index], voltage) ||
                VoltageRangeMatch(Constants.Voltage440, Constants.Voltage480, componentArray[VoltageBetween440And480Index], voltage) ||
                VoltageRangeMatch(Constants.Voltage480, Constants.Voltage500, componentArray[VoltageBetween480And500Index], voltage) ||
                VoltageRangeMatch(Constants.Voltage500, 600.0, componentArray[VoltageBetween500And600Index], voltage) ||
                VoltageRangeMatch(600.0, Constants.Voltage690, componentArray[VoltageBetween600And690Index], voltage);
        }

        /// <summary>
        /// Requires the voltage to lie inside (lower, upper] and the cell to be exactly "1".
        /// </summary>
        private bool VoltageRangeMatch(double lower, double upper, string arrayValue, double voltage)
        {
            return
                ((lower < voltage) && (voltage <= upper)) &&
                !NoOpValue(arrayValue) &&
                (arrayValue == "1");
        }

        /// <summary>
        /// Returns the MSP article only if the row offers an MSP, the semiconductor fuse is not
        /// missing, the braking filter keeps it and an Iq value exists for the voltage.
        /// </summary>
        private string MotorStarterProtector(string[] componentArray, string[] articleNumbers, double voltage,
            bool isSemiconductorMissing, bool isStoppingModeDCRelated)
        {
            var mspExists = (componentArray[MspIndex] == "1") || (componentArray[MspWithScfIndex] == "1");

            // Article column 2 is used up to Constants.Voltage400 inclusive, column 3 above it.
            var mspArticle = (mspExists && !isSemiconductorMissing) ? ((voltage <= Constants.Voltage400) ? articleNumbers[MspArticleIndexVoltageLessThanOrEqual400] : articleNumbers[MspArticleIndexVoltageGreaterThan400]) : "";

            var filteredMspArticle = isStoppingModeDCRelated && mspArticle.Contains("MN") ? "" : mspArticle;
            // Passing false skips the component-row shortcut in IqForMotorStarterProtector and
            // reads the article-row Iq for the voltage band. A "None" cell there counts as a
            // value, while "X" or "N/A" give "" and suppress the article.
            var mspIq = IqForMotorStarterProtector(componentArray, articleNumbers, voltage, false);
            
            // There might be cases where Iq value is empty in the look up table.
            // In such cases we don't display fuses either.
            if (!NoOpValue(filteredMspArticle) && mspIq != "")
            {
                return filteredMspArticle;
            }

            return "";
        }

        /// <summary>
        /// Returns article column 5 as stored, without no-value filtering, when either
        /// line-protection flag is "1" and the semiconductor fuse is not missing.
        /// </summary>
        private string LineProtectionFuse(string[] componentArray, string[] articleNumbers, bool isSemiconductorMissing)
        {
            var lpfExists = (componentArray[LpfIndex] == "1") || (componentArray[LpfWithScfIndex] == "1");
            return (lpfExists && !isSemiconductorMissing) ? articleNumbers[LpfArticleIndex] : "";
        }

        private string AllRangeFusePossible(string[] componentArray, string[] articleNumbers, double voltage)
        {
            if (componentArray[ArfIndex] == "1")
            {
                // A no-value cell yields ""; anything else goes through the voltage limit check.
                return NoOpValue(articleNumbers[ArfArticleIndex]) ? "" : GetAllRangeResultBoundedToLimit(articleNumbers[ArfArticleIndex], voltage);
            }

            return "";
        }

        /// <summary>
        /// Handles cells of the form "&lt;article&gt; &lt;= &lt;limit&gt; ...", returning the
        /// article only when the voltage does not exceed the integer limit. Example: "A1 &lt;= 500
        /// V" gives "A1" at 480 and "" at 520, and a cell without " &lt;= " is returned whole. The
        /// limit must parse with Convert.ToInt32, and the returned article is cut at its first
        /// space.
        /// </summary>
        private string GetAllRangeResultBoundedToLimit(string allRangeInput, double voltage)
        {
            var splittedArray = allRangeInput.Split(new[] { " <= " }, StringSplitOptions.RemoveEmptyEntries);
            if (splittedArray.Length > 1)
            {
                var voltageArray = splittedArray[1].Split(' ');
                return voltage <= Convert.ToInt32(voltageArray[0]) ? allRangeInput.Split(' ')[0] : "";
            }

            return allRangeInput;
        }

        /// <summary>
        /// Either semiconductor flag, MSP-with or line-protection-with, enables article column 4
        /// unless that cell is a no-value marker.
        /// </summary>
        private string SemiConductorFusePossible(string[] componentArray, string[] articleNumbers)
        {
            var semiconductorFuseExists = (componentArray[MspWithScfIndex] == "1") || (componentArray[LpfWithScfIndex] == "1");
            return semiconductorFuseExists ? (NoOpValue(articleNumbers[SpfArticleIndex]) ? "" : articleNumbers[SpfArticleIndex]) : "";
        }

        /// <summary>
        /// Priority is line-protection Iq first, then all-range Iq only when an all-range article
        /// survives its voltage limit, then line-protection-with-semiconductor Iq. A row with the
        /// line-protection flag set never reports the all-range Iq.
        /// </summary>
        private string IqForAllFuses(string[] componentArray, string[] articleNumbers, double voltage)
        {
            if (componentArray[LpfIndex] == "1")
            {
                return FilterIqText(componentArray[LpfIqIndex]);
            }

            if (componentArray[ArfIndex] == "1")
            {
                return AllRangeFusePossible(componentArray, articleNumbers, voltage) == "" ? "" : FilterIqText(componentArray[ArfIqIndex]);
            }

            return (componentArray[LpfWithScfIndex] == "1") ? FilterIqText(componentArray[LpfWithScfIqIndex]) : "";
        }

        private string IqForMotorStarterProtector(string[] componentArray, string[] articleNumbers, double voltage, bool isNoneNoOp = true)
        {
            // Under the default isNoneNoOp, the lookup goes on to the article-row columns by
            // voltage band only if either MSP Iq cell is "1" or filters to it, as "CheckTable"
            // does. Any other pair of cells ends the lookup here.
            if ((FilterIqText(componentArray[MspIqIndex]) != "1" && FilterIqText(componentArray[MspWithScfIqIndex]) != "1") && isNoneNoOp)
            {
                // The MSP Iq column of the component row is read here.
                return FilterIqText(componentArray[MspIqIndex]);
            }

            // Each band is open below and closed above, so any voltage up to Constants.Voltage400,
            // negative ones included, reads column 7; a voltage above Constants.Voltage690 throws.
            if (voltage <= Constants.Voltage400)
            {
                return FilterIqText(articleNumbers[VoltageLessThan400MspIqValueIndex], isNoneNoOp);
            }

            if (Constants.Voltage400 < voltage && voltage <= Constants.Voltage440)
            {
                return FilterIqText(articleNumbers[VoltageBetween400And440MspIqValueIndex], isNoneNoOp);
            }

            if (Constants.Voltage440 < voltage && voltage <= Constants.Voltage480)
            {
                return FilterIqText(articleNumbers[VoltageBetween440And480MspIqValueIndex], isNoneNoOp);
            }

            if (Constants.Voltage480 < voltage && voltage <= Constants.Voltage500)
            {
                return FilterIqText(articleNumbers[VoltageBetween480And500MspIqValueIndex], isNoneNoOp);
            }

            if (Constants.Voltage500 < voltage && voltage <= Constants.Voltage690)
            {
                return FilterIqText(articleNumbers[VoltageBetween500And690MspIqValueIndex], isNoneNoOp);
            }
            
            throw new ArgumentOutOfRangeException($"{nameof(voltage)}", "Voltage input is out of bounds");
        }

        /// <summary>
        /// This method checks whether a value is "N/A", "X" or "None" for import table
        /// </summary>
        /// <param name="value"></param>
        /// <param name="isNoneNoOp"></param>
        /// <returns></returns>
        private bool NoOpValue(string value, bool isNoneNoOp = true)
        {
            // With isNoneNoOp false, "None" counts as a real value; "" is never treated as a
            // no-value marker.
            return value == NotApplicableText || value == NotImportantText || (isNoneNoOp && value == NoneText);
        }

        /// <summary>
        /// This method filter "CheckTable" text from import and return "1"
        /// that shows the program to get Fuse data in other types of import table
        /// </summary>
        private string FilterIqText(string value, bool isNoneNoOp = true)
        {
            // "CheckTable" maps to "1" even when isNoneNoOp is false, so callers cannot tell it
            // from a literal "1".
            if (value == CheckTableText)
                return "1";

            // Example: "N/A" gives ""; "None" gives "" by default but stays "None" when isNoneNoOp
            // is false.
            return !NoOpValue(value, isNoneNoOp) ? value : "";
        }
    }
}
