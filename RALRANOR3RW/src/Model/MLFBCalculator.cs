/*
 * Builds order-number (MLFB) strings for a soft starter. CalculateExactMLFB assembles the
 * starter's own number from its model tag, two catalog lookups, a switch on control supply voltage
 * and the voltage configuration's affix. CalculateAccessoryMLFB fills an AccessoryMLFBResult with
 * part numbers for communication, display, braking, bypass and fan accessories. Both read only the
 * SoftStarter passed in and the static readonly tables declared here, so the class keeps no
 * per-instance state and calls may come in any order. The table lookups use LINQ Single or First
 * over predicates on family, size, model string, terminal type, thermistor flag or supply voltage,
 * so an input with no matching row throws InvalidOperationException instead of yielding a default.
 */
using System;
using System.Linq;
using System.Collections.Generic;


namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Stateless implementation of IMLFBCalculator. Every lookup table is static and readonly and
    /// is only read, so one instance can serve any number of starters.
    /// </summary>
    public class MLFBCalculator : IMLFBCalculator
    {
        /// <summary>
        /// Maps family, terminal type and an inclusive size range to the terminals digit of the
        /// exact MLFB. CalculateExactMLFB uses Single, so for a given family and terminal type the
        /// size ranges must not overlap; a starter hitting two rows or none throws. Example: a
        /// 3RW44 with spring-loaded terminals and size 27 matches the row with range up to 27 and
        /// gets "3", while size 28 matches the row from 28 upward and gets "2". int.MinValue or
        /// int.MaxValue as a bound leaves that side open.
        /// </summary>
        private static readonly TerminalsDigitConfiguration[] TerminalsDigitCatalog = {
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW30, TerminalsType.Screw, int.MinValue, int.MaxValue, "1"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW40, TerminalsType.Screw, int.MinValue, Constants.StarterSize47, "1"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW30, TerminalsType.SpringLoaded, int.MinValue, int.MaxValue, "2"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW40, TerminalsType.SpringLoaded, int.MinValue, Constants.StarterSize47, "2"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW40, TerminalsType.Screw, Constants.StarterSize48, int.MaxValue, "6"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW40, TerminalsType.SpringLoaded, Constants.StarterSize48, int.MaxValue, "2"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW44, TerminalsType.Screw, 28, int.MaxValue, "6"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW44, TerminalsType.SpringLoaded, 28, int.MaxValue, "2"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW44, TerminalsType.Screw, int.MinValue, 27, "1"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW44, TerminalsType.SpringLoaded, int.MinValue, 27, "3"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW50, TerminalsType.Screw, int.MinValue, int.MaxValue, "6"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW50, TerminalsType.SpringLoaded, int.MinValue, int.MaxValue,  "2"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW52, TerminalsType.Screw, int.MinValue, 27, "1"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW52, TerminalsType.SpringLoaded, int.MinValue, 27, "3"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW52, TerminalsType.Screw, 28, int.MaxValue, "6"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW52, TerminalsType.SpringLoaded, 28, int.MaxValue, "2"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW51, TerminalsType.Screw, int.MinValue, int.MaxValue, "1"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW55, TerminalsType.Screw, int.MinValue, 27, "1"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW55, TerminalsType.Screw, 34, int.MaxValue, "6"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW55, TerminalsType.SpringLoaded, int.MinValue, 27, "3"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW55, TerminalsType.SpringLoaded, 34, int.MaxValue, "2"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW5F, TerminalsType.Screw, int.MinValue, 27, "1"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW5F, TerminalsType.Screw, 34, int.MaxValue, "6"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW5F, TerminalsType.SpringLoaded, int.MinValue, 27, "3"),
            new TerminalsDigitConfiguration(SoftStarterFamily._3RW5F, TerminalsType.SpringLoaded, 34, int.MaxValue, "2")

        };

        /// <summary>
        /// Maps family, the thermistor motor protection flag and an inclusive size range to the
        /// two-character additional-functions code. The match compares the flag for equality, so
        /// each family needs a row for both true and false even where the code is the same (3RW30
        /// gives "BB" either way); dropping one would make Single throw for starters with that flag
        /// value. For 3RW40 at or below Constants.StarterSize47 the flag decides between "TB" and
        /// "BB", and for 3RW50 between "TB" and "AB".
        /// </summary>
        private static readonly AdditionalFunctionsStringConfiguration[] AdditionalFunctionsStringCatalog = {
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW30, true, int.MinValue, int.MaxValue, "BB"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW30, false, int.MinValue, int.MaxValue, "BB"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW40, true, Constants.StarterSize48, int.MaxValue, "BB"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW40, false, Constants.StarterSize48, int.MaxValue, "BB"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW40, true, int.MinValue, Constants.StarterSize47, "TB"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW40, false, int.MinValue, Constants.StarterSize47, "BB"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW44, true, int.MinValue, int.MaxValue, "BC"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW44, false, int.MinValue, int.MaxValue, "BC"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW50, true, int.MinValue, int.MaxValue, "TB"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW50, false, int.MinValue, int.MaxValue, "AB"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW51, true, int.MinValue, int.MaxValue, "XC"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW51, false, int.MinValue, int.MaxValue, "XC"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW52, true, int.MinValue, int.MaxValue, "TC"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW52, false, int.MinValue, int.MaxValue, "AC"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW55, true, int.MinValue, int.MaxValue, "HA"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW55, false, int.MinValue, int.MaxValue, "HA"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW5F, true, int.MinValue, int.MaxValue, "HF"),
            new AdditionalFunctionsStringConfiguration(SoftStarterFamily._3RW5F, false, int.MinValue, int.MaxValue, "HF")
        };

        /// <summary>
        /// Two bypass contactor part numbers per starter model, looked up by exact model string in
        /// HandleBypassContactor. Where both options are the same string, both result properties
        /// receive that same value.
        /// </summary>
        private static readonly BypassContactorEntry[] BypassContactors = {
            new BypassContactorEntry { StarterModel = "3RW5113", Option1 = "3TS3100-0XN2", Option2 = "3TS3100-0XN2" },
            new BypassContactorEntry { StarterModel = "3RW5114", Option1 = "3TS3200-0XN2", Option2 = "3TS3200-0XN2" },
            new BypassContactorEntry { StarterModel = "3RW5115", Option1 = "3TS3200-0XN2", Option2 = "3TS3300-0XN2" },
            new BypassContactorEntry { StarterModel = "3RW5116", Option1 = "3TS3300-0XN2", Option2 = "3TS3300-0XN2" },
            new BypassContactorEntry { StarterModel = "3RW5117", Option1 = "3TS3300-0XN2", Option2 = "3TS3500-0XN2" },
            new BypassContactorEntry { StarterModel = "3RW5124", Option1 = "3TS3600-0XM0", Option2 = "3TS3600-0XM0" },
            new BypassContactorEntry { StarterModel = "3RW5125", Option1 = "3TS4711-0XM0", Option2 = "3TS4711-0XM0" },
            new BypassContactorEntry { StarterModel = "3RW5126", Option1 = "3TS4811-0XM0", Option2 = "3TS4811-0XM0" },
            new BypassContactorEntry { StarterModel = "3RW5127", Option1 = "3TS4911-0XM0", Option2 = "3TS4911-0XM0" },
            new BypassContactorEntry { StarterModel = "3RW5134", Option1 = "3TS5011-0XM0", Option2 = "3TS5011-0XM0" },
            new BypassContactorEntry { StarterModel = "3RW5135", Option1 = "3TS5111-0XN2", Option2 = "3TS5111-0XN2" },
            new BypassContactorEntry { StarterModel = "3RW5136", Option1 = "3TS5211-0XN2", Option2 = "3TS5211-0XN2" },
            new BypassContactorEntry { StarterModel = "3RW5143", Option1 = "3TS5211-0XN2", Option2 = "3TS5311-0XN2" },
            new BypassContactorEntry { StarterModel = "3RW5144", Option1 = "3TS5411-0XN2", Option2 = "3TS5411-0XN2" },
            new BypassContactorEntry { StarterModel = "3RW5145", Option1 = "3TS5511-0XN2", Option2 = "3TS5511-0XN2" },
            new BypassContactorEntry { StarterModel = "3RW5146", Option1 = "3TS5611-0XN2", Option2 = "3TS5611-0XN2" },
            new BypassContactorEntry { StarterModel = "3RW5147", Option1 = "3TS5611-0XN2", Option2 = "3RT5076-6AP36" },
            new BypassContactorEntry { StarterModel = "3RW5148", Option1 = "3RT5076-6AP36", Option2 = "3RT5076-6AP36" }
        };

        /// <summary>
        /// Braking contactor part numbers per starter model and supply voltage range, read by
        /// HandleDCBraking. 3RW44 rows set no voltages, so the defaults double.MinValue and
        /// double.MaxValue let them match any supply voltage. Most 3RW55 models have several rows
        /// split by voltage, and only some of the rows capped at 400 set Option2Q91. Strings are
        /// copied verbatim, including "NotApplicable_Description" in some Q92 columns.
        /// </summary>
        private static readonly BrakingContactorEntry[] BrakingContactors = {
            new BrakingContactorEntry { StarterModel = "3RW4422", Option1Q91 = "3RT2526", Option1Q92 = "NotApplicable_Description"},
            new BrakingContactorEntry { StarterModel = "3RW4423", Option1Q91 = "3RT2526", Option1Q92 = "NotApplicable_Description"},
            new BrakingContactorEntry { StarterModel = "3RW4424", Option1Q91 = "3RT2535", Option1Q92 = "NotApplicable_Description"},
            new BrakingContactorEntry { StarterModel = "3RW4425", Option1Q91 = "3RT2535", Option1Q92 = "NotApplicable_Description"},
            new BrakingContactorEntry { StarterModel = "3RW4426", Option1Q91 = "3RT2024", Option1Q92 = "3RT2035"},
            new BrakingContactorEntry { StarterModel = "3RW4427", Option1Q91 = "3RT2025", Option1Q92 = "3RT2036"},
            new BrakingContactorEntry { StarterModel = "3RW4434", Option1Q91 = "3RT2027", Option1Q92 = "3RT2037"},
            new BrakingContactorEntry { StarterModel = "3RW4435", Option1Q91 = "3RT2036", Option1Q92 = "3RT2038"},
            new BrakingContactorEntry { StarterModel = "3RW4436", Option1Q91 = "3RT2037", Option1Q92 = "3RT2038"},
            new BrakingContactorEntry { StarterModel = "3RW4443", Option1Q91 = "3RT2037", Option1Q92 = "3RT1054"},
            new BrakingContactorEntry { StarterModel = "3RW4444", Option1Q91 = "3RT2037", Option1Q92 = "3RT1055"},
            new BrakingContactorEntry { StarterModel = "3RW4445", Option1Q91 = "3RT1054", Option1Q92 = "3RT1056"},
            new BrakingContactorEntry { StarterModel = "3RW4446", Option1Q91 = "3RT1054", Option1Q92 = "3RT1056"},
            new BrakingContactorEntry { StarterModel = "3RW4447", Option1Q91 = "3RT1055", Option1Q92 = "3RT1064"},
            new BrakingContactorEntry { StarterModel = "3RW4453", Option1Q91 = "3RT1064", Option1Q92 = "3RT1066"},
            new BrakingContactorEntry { StarterModel = "3RW4454", Option1Q91 = "3RT1064", Option1Q92 = "3RT1075"},
            new BrakingContactorEntry { StarterModel = "3RW4455", Option1Q91 = "3RT1065", Option1Q92 = "3RT1075"},
            new BrakingContactorEntry { StarterModel = "3RW4456", Option1Q91 = "3RT1065", Option1Q92 = "3RT1075"},
            new BrakingContactorEntry { StarterModel = "3RW4457", Option1Q91 = "3RT1075", Option1Q92 = "3RT1076"},
            new BrakingContactorEntry { StarterModel = "3RW4458", Option1Q91 = "3RT1075", Option1Q92 = "3RT1076"},
            new BrakingContactorEntry { StarterModel = "3RW4465", Option1Q91 = "3RT1075", Option1Q92 = "3TF68"},
            new BrakingContactorEntry { StarterModel = "3RW4466", Option1Q91 = "3RT1076", Option1Q92 = "3TF68"},
            new BrakingContactorEntry { StarterModel = "3RW5513",                                 MaxVoltage = 400, Option1Q91 = "3RT2015", Option1Q92 = "3RT2016", Option2Q91 = "3RT2517"},
            new BrakingContactorEntry { StarterModel = "3RW5513", MinVoltage = 401, MaxVoltage = 480, Option1Q91 = "3RT2015", Option1Q92 = "3RT2016"},
            new BrakingContactorEntry { StarterModel = "3RW5513", MinVoltage = 481,                   Option1Q91 = "3RT2015", Option1Q92 = "3RT2016"},
            new BrakingContactorEntry { StarterModel = "3RW5514",                                 MaxVoltage = 400, Option1Q91 = "3RT2015", Option1Q92 = "3RT2017", Option2Q91 = "3RT2518"},
            new BrakingContactorEntry { StarterModel = "3RW5514", MinVoltage = 401, MaxVoltage = 480, Option1Q91 = "3RT2015", Option1Q92 = "3RT2017"},
            new BrakingContactorEntry { StarterModel = "3RW5514", MinVoltage = 481,                   Option1Q91 = "3RT2015", Option1Q92 = "3RT2023"},
            new BrakingContactorEntry { StarterModel = "3RW5515",                                 MaxVoltage = 400, Option1Q91 = "3RT2015", Option1Q92 = "3RT2025", Option2Q91 = "3RT2526"},
            new BrakingContactorEntry { StarterModel = "3RW5515", MinVoltage = 401, MaxVoltage = 480, Option1Q91 = "3RT2015", Option1Q92 = "3RT2025"},
            new BrakingContactorEntry { StarterModel = "3RW5515", MinVoltage = 481,                   Option1Q91 = "3RT2015", Option1Q92 = "3RT2025"},
            new BrakingContactorEntry { StarterModel = "3RW5516",                                 MaxVoltage = 400, Option1Q91 = "3RT2015", Option1Q92 = "3RT2025", Option2Q91 = "3RT2526"},
            new BrakingContactorEntry { StarterModel = "3RW5516", MinVoltage = 401, MaxVoltage = 480, Option1Q91 = "3RT2015", Option1Q92 = "3RT2025"},
            new BrakingContactorEntry { StarterModel = "3RW5516", MinVoltage = 481,                   Option1Q91 = "3RT2015", Option1Q92 = "3RT2027"},
            new BrakingContactorEntry { StarterModel = "3RW5517",                                 MaxVoltage = 400, Option1Q91 = "3RT2015", Option1Q92 = "3RT2027", Option2Q91 = "3RT2535"},
            new BrakingContactorEntry { StarterModel = "3RW5517", MinVoltage = 401, MaxVoltage = 480, Option1Q91 = "3RT2015", Option1Q92 = "3RT2027"},
            new BrakingContactorEntry { StarterModel = "3RW5517", MinVoltage = 481,                   Option1Q91 = "3RT2015", Option1Q92 = "3RT2027"},
            new BrakingContactorEntry { StarterModel = "3RW5521", MinVoltage = 481,                   Option1Q91 = "3RT2015", Option1Q92 = "3RT2025"},
            new BrakingContactorEntry { StarterModel = "3RW5524",                                 MaxVoltage = 400, Option1Q91 = "3RT2016", Option1Q92 = "3RT2027", Option2Q91 = "3RT2535"},
            new BrakingContactorEntry { StarterModel = "3RW5524", MinVoltage = 401, MaxVoltage = 480, Option1Q91 = "3RT2016", Option1Q92 = "3RT2027"},
            new BrakingContactorEntry { StarterModel = "3RW5524", MinVoltage = 481,                   Option1Q91 = "3RT2016", Option1Q92 = "3RT2035"},
            new BrakingContactorEntry { StarterModel = "3RW5525",                                 MaxVoltage = 480, Option1Q91 = "3RT2024", Option1Q92 = "3RT2027"},
            new BrakingContactorEntry { StarterModel = "3RW5525", MinVoltage = 481,                   Option1Q91 = "3RT2024", Option1Q92 = "3RT2037"},
            new BrakingContactorEntry { StarterModel = "3RW5526",                                 MaxVoltage = 480, Option1Q91 = "3RT2025", Option1Q92 = "3RT2035"},
            new BrakingContactorEntry { StarterModel = "3RW5526", MinVoltage = 481,                   Option1Q91 = "3RT2025", Option1Q92 = "3RT2037"},
            new BrakingContactorEntry { StarterModel = "3RW5527",                                 MaxVoltage = 480, Option1Q91 = "3RT2027", Option1Q92 = "3RT2036"},
            new BrakingContactorEntry { StarterModel = "3RW5527", MinVoltage = 481,                   Option1Q91 = "3RT2027", Option1Q92 = "3RT2037"},
            new BrakingContactorEntry { StarterModel = "3RW5534",                                 MaxVoltage = 480, Option1Q91 = "3RT2035", Option1Q92 = "3RT2037"},
            new BrakingContactorEntry { StarterModel = "3RW5534", MinVoltage = 481,                   Option1Q91 = "3RT2035", Option1Q92 = "3RT2038"},
            new BrakingContactorEntry { StarterModel = "3RW5535",                                 MaxVoltage = 480, Option1Q91 = "3RT2036", Option1Q92 = "3RT2038"},
            new BrakingContactorEntry { StarterModel = "3RW5535", MinVoltage = 481,                   Option1Q91 = "3RT2036", Option1Q92 = "3RT2046"},
            new BrakingContactorEntry { StarterModel = "3RW5536",                                 MaxVoltage = 480, Option1Q91 = "3RT2037", Option1Q92 = "3RT2046"},
            new BrakingContactorEntry { StarterModel = "3RW5536", MinVoltage = 481,                   Option1Q91 = "3RT2037", Option1Q92 = "3RT2047"},
            new BrakingContactorEntry { StarterModel = "3RW5543",                                 MaxVoltage = 480, Option1Q91 = "3RT2045", Option1Q92 = "3RT2047"},
            new BrakingContactorEntry { StarterModel = "3RW5543", MinVoltage = 481,                   Option1Q91 = "3RT2045", Option1Q92 = "3RT1054"},
            new BrakingContactorEntry { StarterModel = "3RW5544",                                 MaxVoltage = 480, Option1Q91 = "3RT2045", Option1Q92 = "3RT1055"},
            new BrakingContactorEntry { StarterModel = "3RW5544", MinVoltage = 481,                   Option1Q91 = "3RT2045", Option1Q92 = "3RT1055"},
            new BrakingContactorEntry { StarterModel = "3RW5545",                                 MaxVoltage = 480, Option1Q91 = "3RT2446", Option1Q92 = "3RT1056"},
            new BrakingContactorEntry { StarterModel = "3RW5545", MinVoltage = 481,                   Option1Q91 = "3RT2446", Option1Q92 = "3RT1056"},
            new BrakingContactorEntry { StarterModel = "3RW5546",                                 MaxVoltage = 480, Option1Q91 = "3RT1055", Option1Q92 = "3RT1056"},
            new BrakingContactorEntry { StarterModel = "3RW5546", MinVoltage = 481,                   Option1Q91 = "3RT1055", Option1Q92 = "3RT1064"},
            new BrakingContactorEntry { StarterModel = "3RW5547",                                 MaxVoltage = 480, Option1Q91 = "3RT1456", Option1Q92 = "3RT1065"},
            new BrakingContactorEntry { StarterModel = "3RW5547", MinVoltage = 481,                   Option1Q91 = "3RT1456", Option1Q92 = "3RT1065"},
            new BrakingContactorEntry { StarterModel = "3RW5548",                                 MaxVoltage = 480, Option1Q91 = "3RT1456", Option1Q92 = "3RT1066"},
            new BrakingContactorEntry { StarterModel = "3RW5548", MinVoltage = 481,                   Option1Q91 = "3RT1456", Option1Q92 = "3RT1075"},
            new BrakingContactorEntry { StarterModel = "3RW5552",                                 MaxVoltage = 480, Option1Q91 = "3RT1065", Option1Q92 = "3RT1075"},
            new BrakingContactorEntry { StarterModel = "3RW5552", MinVoltage = 481,                   Option1Q91 = "3RT1065", Option1Q92 = "3RT1075"},
            new BrakingContactorEntry { StarterModel = "3RW5553",                                 MaxVoltage = 480, Option1Q91 = "3RT1065", Option1Q92 = "3RT1075"},
            new BrakingContactorEntry { StarterModel = "3RW5553", MinVoltage = 481,                   Option1Q91 = "3RT1065", Option1Q92 = "3RT1075"},
            new BrakingContactorEntry { StarterModel = "3RW5554",                                 MaxVoltage = 480, Option1Q91 = "3RT1466", Option1Q92 = "3RT1076"},
            new BrakingContactorEntry { StarterModel = "3RW5554", MinVoltage = 481,                   Option1Q91 = "3RT1466", Option1Q92 = "3RT1076"},
            new BrakingContactorEntry { StarterModel = "3RW5556",                                 MaxVoltage = 480, Option1Q91 = "3RT1476", Option1Q92 = "3TF68"},
            new BrakingContactorEntry { StarterModel = "3RW5556", MinVoltage = 481,                   Option1Q91 = "3RT1476", Option1Q92 = "3TF68"},
            new BrakingContactorEntry { StarterModel = "3RW5558",                                 MaxVoltage = 480, Option1Q91 = "3RT1476", Option1Q92 = "3TF69"},
            new BrakingContactorEntry { StarterModel = "3RW5558", MinVoltage = 481,                   Option1Q91 = "3RT1476", Option1Q92 = "3TF69"}
        };

        /// <summary>
        /// Returns model tag, a hyphen, the terminals digit, the two-character additional-functions
        /// code, the control supply voltage digit and the voltage configuration's affix,
        /// concatenated. Example: a 3RW40 with screw terminals, size not above
        /// Constants.StarterSize47, thermistor protection on and AC_230V gives ModelAsTag + "-" +
        /// "1" + "TB" + "4" + MlfbAffix.
        /// </summary>
        public string CalculateExactMLFB(SoftStarter starter)
        {
            // A null starter yields an empty string instead of an exception, in contrast to
            // CalculateAccessoryMLFB.
            if (starter == null)
            {
                return "";
            }

            // Single throws InvalidOperationException when no row or more than one row matches the
            // starter's family, size and terminals, and that exception propagates to the caller.
            string terminalsDigit = TerminalsDigitCatalog.Single(s => TerminalsDigitCatalogMatch(starter, s)).Digit;
            // Same Single rule as the terminals lookup, matched on family, size and the thermistor
            // flag.
            string additionalFunctionsCode = AdditionalFunctionsStringCatalog.Single(s => AdditionalFunctionsStringCatalogMatch(starter, s)).Code;
            // Throws ArgumentOutOfRangeException for any voltage type the switch does not list.
            string controlSupplyVoltageDigit = ControlSupplyVoltageDigit(starter.ControlSupplyVoltage);
            // The three middle parts are concatenated with no separator; only the hyphen after the
            // model tag divides the string.
            return starter.ModelAsTag + "-" + terminalsDigit + additionalFunctionsCode + controlSupplyVoltageDigit + starter.VoltageConfiguration.MlfbAffix;

        }

        /// <summary>
        /// Row predicate for TerminalsDigitCatalog. Both size bounds are inclusive, so a row with
        /// MinSize 28 accepts size 28 and a row with MaxSize 27 accepts size 27.
        /// </summary>
        private static bool TerminalsDigitCatalogMatch(SoftStarter starter, TerminalsDigitConfiguration s)
        {
            return s.StarterFamily == starter.Family && starter.Size <= s.MaxSize && starter.Size >= s.MinSize && s.TerminalType == starter.Terminals;
        }

        /// <summary>
        /// Row predicate for AdditionalFunctionsStringCatalog with inclusive size bounds. Unlike
        /// the terminals predicate, it ignores terminal type and instead requires the row's
        /// thermistor flag to equal the starter's.
        /// </summary>
        private static bool AdditionalFunctionsStringCatalogMatch(SoftStarter starter, AdditionalFunctionsStringConfiguration s)
        {
            return s.StarterFamily == starter.Family && starter.Size <= s.MaxSize && starter.Size >= s.MinSize && (s.ThermistorProtectionEnabled == starter.AdditionalFunctions.ThermistorMotorProtection);
        }
        /// <summary>
        /// Maps the control supply voltage to one digit of the exact MLFB.
        /// </summary>
        private static string ControlSupplyVoltageDigit(ControlSupplyVoltageType voltageType)
        {
            switch (voltageType)
            {
                case ControlSupplyVoltageType.AC_DC_24V:
                    return "0";
                // AC_DC_110_230V and AC_110_250V fall through to the same digit "1", so the two
                // cannot be told apart in the resulting MLFB.
                case ControlSupplyVoltageType.AC_DC_110_230V:
                case ControlSupplyVoltageType.AC_110_250V:
                    return "1";
                case ControlSupplyVoltageType.AC_115V:
                    return "3";
                case ControlSupplyVoltageType.AC_230V:
                    return "4";
                default:
                    // Reached for any enum value not listed above, including values cast from
                    // out-of-range integers.
                    throw new ArgumentOutOfRangeException(nameof(voltageType), "No such control ControlSupplyVoltageType");
            }
        }

        /// <summary>
        /// Fills a fresh AccessoryMLFBResult from the starter's family, model, size, supply voltage
        /// and additional functions. The starter must not be null: the first handler dereferences
        /// it with no check. Each handler writes its own result properties, so their order does not
        /// change the result, only which exception surfaces first when several lookups would fail.
        /// </summary>
        public AccessoryMLFBResult CalculateAccessoryMLFB(SoftStarter starter)
        {
            // Properties that no handler assigns keep whatever AccessoryMLFBResult initializes
            // them to.
            var mlfbResult = new AccessoryMLFBResult();

            // Only sets CommunicationModuleMLFB; the matching cable and lugs for 3RW50 are added
            // separately by the next call.
            HandleCommunicationModuleSelection(starter.AdditionalFunctions, mlfbResult, starter);
            HandleComConnectionCableSelection(starter.AdditionalFunctions, mlfbResult, starter);
            HandleDisplay(starter, mlfbResult);
            HandleDCBraking(starter, mlfbResult);
            HandleBypassContactor(starter, mlfbResult);

            // The fan part number is the only field assigned unconditionally, so it is always
            // overwritten, possibly with an empty string.
            mlfbResult.AdditionalFanMLFB = FindAdditionalFanMLFB(starter);

            return mlfbResult;
        }

        /// <summary>
        /// Only 3RW51 starters get bypass contactor options; for other families both properties are
        /// left untouched.
        /// </summary>
        private void HandleBypassContactor(SoftStarter starter, AccessoryMLFBResult mlfbResult)
        {
            if (starter.Family == SoftStarterFamily._3RW51)
            {
                // The model string must equal a StarterModel exactly; a 3RW51 model not in
                // BypassContactors makes First throw InvalidOperationException. Example: model
                // "3RW5115" yields Option1 "3TS3200-0XN2" and Option2 "3TS3300-0XN2".
                var spec = BypassContactors.First(s => s.StarterModel == starter.Model);
                mlfbResult.BypassContactorOption1 = spec.Option1;
                mlfbResult.BypassContactorOption2 = spec.Option2;
            }
        }

        /// <summary>
        /// Fills braking contactor numbers only when DCBraking is the stopping mode and the family
        /// is 3RW44 or 3RW55; otherwise the three properties are left as they were.
        /// </summary>
        private static void HandleDCBraking(SoftStarter starter, AccessoryMLFBResult mlfbResult)
        {
            bool isDcBrakingSupportedFamily = starter.Family == SoftStarterFamily._3RW44 || starter.Family == SoftStarterFamily._3RW55;
            // The non-short-circuit & evaluates both operands; with two plain bools the outcome is
            // the same as &&.
            if (starter.AdditionalFunctions.StoppingMode == StoppingMode.DCBraking & isDcBrakingSupportedFamily)
            {
                // Picks the first row whose model matches and whose inclusive voltage range holds
                // the supply voltage. Example: 3RW5513 at 450 matches the 401–480 row, giving Q91
                // "3RT2015", Q92 "3RT2016" and an empty Option2Q91; at 400 it matches the row
                // capped at 400, which adds Option2Q91 "3RT2517". No matching row makes First
                // throw InvalidOperationException.
                var spec = BrakingContactors.First(s => s.StarterModel == starter.Model && s.MinVoltage <= starter.SupplyVoltage && starter.SupplyVoltage <= s.MaxVoltage);

                mlfbResult.Q91BrakingContactorMLFBOption1 = spec.Option1Q91;
                mlfbResult.Q92BrakingContactorMLFBOption1 = spec.Option1Q92;
                // Option2Q91 defaults to an empty string in BrakingContactorEntry, so rows that do
                // not set it produce an empty value here.
                mlfbResult.Q91BrakingContactorMLFBOption2 = spec.Option2Q91;
            }
        }

        /// <summary>
        /// Handles the external and the integrated display independently, so a starter with both
        /// flags set gets both sets of part numbers.
        /// </summary>
        private static void HandleDisplay(SoftStarter starter, AccessoryMLFBResult mlfbResult)
        {
            // Built again on every call. The indexer below throws KeyNotFoundException for any
            // DisplayConnectionCable value not listed here. None maps to an empty string, so an
            // external display with no cable yields an empty cable number.
            var connectionCableMlfb = new Dictionary<DisplayConnectionCable, string>()
            {
                { DisplayConnectionCable.None, "" },
                { DisplayConnectionCable.Round0Point5, "3UF7932-0BA00-0" },
                { DisplayConnectionCable.Round1, "3UF7937-0BA00-0" },
                { DisplayConnectionCable.Round2Point5, "3UF7933-0BA00-0" },
                { DisplayConnectionCable.Round5, "3RW5980-0HC60" }
            };

            AdditionalFunctions af = starter.AdditionalFunctions;
            if (af.ExternalDisplay)
            {
                // The connection cable is chosen for every family, including 3RW55 and 3RW5F,
                // which get no display or door kit numbers from the branch below.
                mlfbResult.ExternalDisplayConnectionCableMLFB = connectionCableMlfb[af.DisplayConnectionCable];
                if (starter.Family != SoftStarterFamily._3RW55 && starter.Family != SoftStarterFamily._3RW5F)
                {
                    mlfbResult.ExternalDisplayMLFB = ExternalDisplayMLFB(starter.Family, af);
                    // The door mounting kit is reported only together with an external display;
                    // without one the flag is ignored.
                    mlfbResult.IP65DoorMountingKitMLFB = af.IP65DoorMountingKit ? "3RW5980-0HD00" : "";
                }
            }
            if (af.IntegratedDisplay)
            {
                // Only 3RW52 and 3RW51 get integrated display parts; for other families the flag
                // has no effect here.
                if (starter.Family == SoftStarterFamily._3RW52 || starter.Family == SoftStarterFamily._3RW51)
                {
                    // Any HMIType other than Standard selects the "0HF00" display and the "GL30"
                    // hinged lid; Standard selects "0HS00" and "GL40". The cable number is the
                    // same for both.
                    mlfbResult.IntegratedDisplayMLFB = af.HMIType == HMIType.Standard ? "3RW5980-0HS00" : "3RW5980-0HF00";
                    mlfbResult.IntegratedDisplayConnectionCableMLFB = "3UF7931-0AA00-0";
                    mlfbResult.HingedLidMLFB = af.HMIType == HMIType.Standard ? "3RW5950-0GL40" : "3RW5950-0GL30";
                }
            }
        }

        /// <summary>
        /// Chooses the external display part number by family and HMI type. 3RW44 gets a fixed
        /// number regardless of HMI type.
        /// </summary>
        private static string ExternalDisplayMLFB(SoftStarterFamily family, AdditionalFunctions af)
        {
            if (family == SoftStarterFamily._3RW44)
            {
                return "3RW4900-0AC00";
            }
            // For these three families every HMIType that is not Standard is treated like high
            // feature.
            if (family == SoftStarterFamily._3RW52 || family == SoftStarterFamily._3RW51 || family == SoftStarterFamily._3RW50)
            {
                if (af.HMIType != HMIType.Standard)
                {
                    return "3RW5980-0HF00";
                }
                return "3RW5980-0HS00";
            }
            if (family == SoftStarterFamily._3RW55 || family == SoftStarterFamily._3RW5F)
            {
                if (af.HMIType == HMIType.HighFeature)
                {
                    return "3RW5980-0HF00";
                }
            }

            // Families and HMI types not handled above return an empty string.
            return "";
        }

        /// <summary>
        /// Sets CommunicationModuleMLFB from the selected module. ProfinetHighFeature and
        /// ProfibusDp depend on whether the family is 3RW44; the other listed modules give one
        /// number for every family.
        /// </summary>
        private static void HandleCommunicationModuleSelection(AdditionalFunctions af, AccessoryMLFBResult mlfbResult, SoftStarter starter)
        {
            // There is no default case, so CommunicationModule.None and any unlisted value leave
            // CommunicationModuleMLFB unassigned.
            switch (af.CommunicationModule)
            {
                case CommunicationModule.ProfinetStandard:
                    mlfbResult.CommunicationModuleMLFB = "3RW5980-0CS00";
                    break;
                // 3RW44 gets a number of its own; every other family shares the other one.
                case CommunicationModule.ProfinetHighFeature:
                    mlfbResult.CommunicationModuleMLFB = starter.Family == SoftStarterFamily._3RW44 ? "3RW4900-0NC00" : "3RW5950-0CH00";
                    break;
                case CommunicationModule.ProfibusDp:
                    mlfbResult.CommunicationModuleMLFB = starter.Family == SoftStarterFamily._3RW44 ? "3RW4900-0KC00" : "3RW5980-0CP00";
                    break;
                case CommunicationModule.ModbusTcp:
                    mlfbResult.CommunicationModuleMLFB = "3RW5980-0CT00";
                    break;
                case CommunicationModule.ModbusRtu:
                    mlfbResult.CommunicationModuleMLFB = "3RW5980-0CR00";
                    break;
                case CommunicationModule.EthernetIP:
                    mlfbResult.CommunicationModuleMLFB = "3RW5980-0CE00";
                    break;
            }
        }

        /// <summary>
        /// For 3RW50 with any module other than None, adds a connection cable and push-in lugs for
        /// wall mounting. Other families or no module leave both properties unassigned.
        /// </summary>
        private static void HandleComConnectionCableSelection(AdditionalFunctions af, AccessoryMLFBResult mlfbResult, SoftStarter starter)
        {
            if (starter.Family == SoftStarterFamily._3RW50 && af.CommunicationModule != CommunicationModule.None)
            {
                mlfbResult.ComConnectionCableMLFB = "3RW5900-0CC00";
                mlfbResult.PushInLugsForWallMountingMLFB = "3ZY1311-0AA00";
            }
        }

        /// <summary>
        /// Returns the additional fan part number chosen by size, or an empty string when no fan is
        /// wanted or the size has none.
        /// </summary>
        private static string FindAdditionalFanMLFB(SoftStarter starter)
        {
            if (!starter.HasAdditionalFan)
            {
                return "";
            }

            // Sizes below Constants.StarterSize30 get one fan number.
            if (starter.Size < Constants.StarterSize30)
            {
                return "3RW4928-8VB00";
            }
            // Sizes not below StarterSize30 but below StarterSize48 get the other fan number; from
            // StarterSize48 upward the result is an empty string even when HasAdditionalFan is
            // true.
            return starter.Size < Constants.StarterSize48 ? "3RW4947-8VB00" : "";
        }


        /// <summary>
        /// Immutable row of TerminalsDigitCatalog: family, terminal type, an inclusive size range
        /// and the digit that range produces.
        /// </summary>
        private class TerminalsDigitConfiguration
        {
            /// <summary>
            /// The parameters take minSize before maxSize, which is the order the catalog rows rely
            /// on when passing int.MinValue or int.MaxValue as an open bound.
            /// </summary>
            public TerminalsDigitConfiguration(
                SoftStarterFamily family,
                TerminalsType terminal,
                int minSize,
                int maxSize,
                string digit)
            {
                StarterFamily = family;
                TerminalType = terminal;
                MaxSize = maxSize;
                MinSize = minSize;
                Digit = digit;
            }
            public SoftStarterFamily StarterFamily { get; }
            public TerminalsType TerminalType { get; }
            public int MaxSize { get; }
            public int MinSize { get; }
            public string Digit { get; }
        }

        /// <summary>
        /// One row of AdditionalFunctionsStringCatalog.
        /// </summary>
        private class AdditionalFunctionsStringConfiguration
        {
            /// <summary>
            /// The thermistor flag is matched for equality, so a row applies either to starters
            /// with thermistor protection or to starters without it, never both.
            /// </summary>
            public AdditionalFunctionsStringConfiguration(SoftStarterFamily family, bool isThermistorProtectionEnabled, int minSize, int maxSize, string code)
            {
                StarterFamily = family;
                ThermistorProtectionEnabled = isThermistorProtectionEnabled;
                MaxSize = maxSize;
                MinSize = minSize;
                Code = code;
            }
            public SoftStarterFamily StarterFamily { get; }
            public bool ThermistorProtectionEnabled { get; }
            public int MaxSize { get; }
            public int MinSize { get; }
            public string Code { get; }

        }


        /// <summary>
        /// Mutable row of BypassContactors, set through object initializers. StarterModel is
        /// compared by exact string equality.
        /// </summary>
        private class BypassContactorEntry
        {
            public string StarterModel;
            /// <summary>
            /// Both options default to an empty string, so an entry that sets neither contributes
            /// empty values instead of null.
            /// </summary>
            public string Option1 = "";
            public string Option2 = "";
        }

        /// <summary>
        /// Mutable row of BrakingContactors, keyed by model string plus an inclusive supply voltage
        /// range.
        /// </summary>
        private class BrakingContactorEntry
        {
            public string StarterModel;
            /// <summary>
            /// With these defaults an entry that sets only MaxVoltage is open below and one that
            /// sets only MinVoltage is open above. Example: MinVoltage = 481 alone accepts any
            /// supply of 481 or more.
            /// </summary>
            public double MinVoltage = double.MinValue;
            public double MaxVoltage = double.MaxValue;
            /// <summary>
            /// The part number strings default to empty, so an unset option reaches the result as
            /// an empty string instead of null.
            /// </summary>
            public string Option1Q91 = "";
            public string Option1Q92 = "";
            public string Option2Q91 = "";
        }

    }
}
