/*
 * Resolves line contactors for a soft starter from the first block of a semicolon-separated table
 * file. It also serves reverse-braking contactor combinations from a static table and failsafe
 * contactors by delegating to FailsafeContactorRepository. ReadFile keeps the rows up to the first
 * separator-only line, minus one header row. GetLineContactor then demands exactly one row
 * matching the full model tag, the inside-delta flag and the supply voltage pattern in the two
 * voltage columns. The reverse-braking and failsafe lookups use only static tables and need
 * nothing from the file.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Data
{
    public class LineContactorRepository : Repository, ILineContactorRepository
    {
        private const char SeparatorChar = ';';
        /// <summary>
        /// Lazy query over the line array, re-evaluated on every GetLineContactor call.
        /// </summary>
        private IEnumerable<string[]> lineList;

        /// <summary>
        /// These properties are to handle array access
        /// </summary>
        private const int StarterFamilyIndex = 0;

        private const int InsideDeltaIndex = 1;

        /// <summary>
        /// Voltage flag columns holding "1", "0" or "X"; Match decides how each is tested.
        /// </summary>
        private const int Upto400VIndex = 2;
        private const int Above480VIndex = 3;
        /// <summary>
        /// The two result columns joined by GetLineContactor.
        /// </summary>
        private const int LineContactorIndex = 4;
        private const int InsideDeltaContactorIndex = 5;

        #region REVERSE_BRAKING

        /// <summary>
        /// Each model has two rows, one ending at 480.0 and one starting at 481.0, with both bounds
        /// inclusive. A voltage strictly between them, such as 480.5, matches neither row.
        /// </summary>
        private class ReverseBrakingEntry
        {
            public string StarterModel;
            /// <summary>
            /// The open defaults would make an omitted bound unlimited; every table row still sets
            /// both.
            /// </summary>
            public double MinVoltage = double.MinValue;
            public double MaxVoltage = double.MaxValue;
            public string ContactorCombination = "";
        }

        // @formatter:off
        private static readonly ReverseBrakingEntry[] ReverseBrakingContactors =
        {
            new ReverseBrakingEntry {StarterModel = "3RW5513", MinVoltage = double.MinValue, MaxVoltage = 480.0, ContactorCombination = "3RA2325"},
            new ReverseBrakingEntry {StarterModel = "3RW5513", MinVoltage = 481.0, MaxVoltage = double.MaxValue, ContactorCombination = "3RA2325"},
            new ReverseBrakingEntry {StarterModel = "3RW5514", MinVoltage = double.MinValue, MaxVoltage = 480.0, ContactorCombination = "3RA2326"},
            new ReverseBrakingEntry {StarterModel = "3RW5514", MinVoltage = 481.0, MaxVoltage = double.MaxValue, ContactorCombination = "3RA2327"},
            new ReverseBrakingEntry {StarterModel = "3RW5515", MinVoltage = double.MinValue, MaxVoltage = 480.0, ContactorCombination = "3RA2327"},
            new ReverseBrakingEntry {StarterModel = "3RW5515", MinVoltage = 481.0, MaxVoltage = double.MaxValue, ContactorCombination = "3RA2337"},
            new ReverseBrakingEntry {StarterModel = "3RW5516", MinVoltage = double.MinValue, MaxVoltage = 480.0, ContactorCombination = "3RA2335"},
            new ReverseBrakingEntry {StarterModel = "3RW5516", MinVoltage = 481.0, MaxVoltage = double.MaxValue, ContactorCombination = "3RA2337"},
            new ReverseBrakingEntry {StarterModel = "3RW5517", MinVoltage = double.MinValue, MaxVoltage = 480.0, ContactorCombination = "3RA2335"},
            new ReverseBrakingEntry {StarterModel = "3RW5517", MinVoltage = 481.0, MaxVoltage = double.MaxValue, ContactorCombination = "3RA2337"},
            new ReverseBrakingEntry {StarterModel = "3RW5521", MinVoltage = double.MinValue, MaxVoltage = 480.0, ContactorCombination = "3RA2337"},
            new ReverseBrakingEntry {StarterModel = "3RW5521", MinVoltage = 481.0, MaxVoltage = double.MaxValue, ContactorCombination = "3RA2337"},
            new ReverseBrakingEntry {StarterModel = "3RW5524", MinVoltage = double.MinValue, MaxVoltage = 480.0, ContactorCombination = "3RA2336"},
            new ReverseBrakingEntry {StarterModel = "3RW5524", MinVoltage = 481.0, MaxVoltage = double.MaxValue, ContactorCombination = "3RA2337"},
            new ReverseBrakingEntry {StarterModel = "3RW5525", MinVoltage = double.MinValue, MaxVoltage = 480.0, ContactorCombination = "3RA2337"},
            new ReverseBrakingEntry {StarterModel = "3RW5525", MinVoltage = 481.0, MaxVoltage = double.MaxValue, ContactorCombination = "3RA2346"},
            new ReverseBrakingEntry {StarterModel = "3RW5526", MinVoltage = double.MinValue, MaxVoltage = 480.0, ContactorCombination = "3RA2338"},
            new ReverseBrakingEntry {StarterModel = "3RW5526", MinVoltage = 481.0, MaxVoltage = double.MaxValue, ContactorCombination = "3RA2346"},
            new ReverseBrakingEntry {StarterModel = "3RW5527", MinVoltage = double.MinValue, MaxVoltage = 480.0, ContactorCombination = "3RA2346"},
            new ReverseBrakingEntry {StarterModel = "3RW5527", MinVoltage = 481.0, MaxVoltage = double.MaxValue, ContactorCombination = "3RA2347"},
        };
        // @formatter:on

        // ReSharper disable once UnusedMember.Global
        // Function for public read-in
        public string GetReverseBrakingContactorCombination([NotNull] SoftStarter starter, double supplyVoltage)
        {
            // Compares starter.SupplyVoltage inclusively against each entry's bounds and takes the
            // first hit, or "" when none. Example: "3RW5514" gives "3RA2326" at 400 and "3RA2327"
            // at 690. A model absent from the table, such as "3RW5534", gives "".
            return ReverseBrakingContactors.FirstOrDefault(s => s.StarterModel == starter.ModelAsTag && s.MinVoltage <= starter.SupplyVoltage && starter.SupplyVoltage <= s.MaxVoltage)
                ?.ContactorCombination ?? "";
        }
        #endregion

        public LineContactorRepository(string dbFilePath)
        {
            InitRepository(dbFilePath);
        }

        protected override void ReadFile()
        {
            var lines = ReadLinesFromResourceStream().ToArray();
            // Skips one header row and stops at the first line holding only separators or nothing.
            lineList = lines.TakeWhile(NotEmptyLine).Skip(1).Select(s => s.Split(SeparatorChar));
        }

        private bool NotEmptyLine(string line)
        {
            return line.Any(c => !c.Equals(SeparatorChar));
        }

        public string GetLineContactor([NotNull] SoftStarter starter, double supplyVoltage)
        {
            // Single throws InvalidOperationException when no row or more than one row matches, so
            // the table must cover each model, delta flag and voltage exactly once.
            var lineData = lineList.Single(line => Match(line, starter, supplyVoltage));
            // Example: cells "A" and "B" in columns 4 and 5 give "A;B"; an empty inside-delta cell
            // still leaves the trailing separator.
            return lineData[LineContactorIndex] + SeparatorChar + lineData[InsideDeltaContactorIndex];
        }

        public string GetIecFailsafeContactor([NotNull] SoftStarter starter)
        {
            // A new instance per call is cheap because the failsafe table is static.
            var service = new FailsafeContactorRepository();
            return service.GetIecContactor(starter);
        }

        public string GetIsoFailsafeContactor([NotNull] SoftStarter starter)
        {
            var service = new FailsafeContactorRepository();
            return service.GetIsoContactor(starter);
        }

        private static bool Match(IReadOnlyList<string> line, [NotNull] SoftStarter starter, double supplyVoltage)
        {
            // Exact match on the full tag, unlike the five-character prefix used for the feeder
            // component table.
            var isSameFamily = line[StarterFamilyIndex] == starter.ModelAsTag;
            var isSameDeltaPosition = line[InsideDeltaIndex] == (starter.IsInsideDelta ? "1" : "0");

            // When column 2 is tested it must be "1" for supplies up to Constants.Voltage400 and
            // "0" above. Column 3, unless it is "X", must be "1" above Constants.Voltage480 and
            // "0" otherwise. Example: "0" and "0" select supplies above Constants.Voltage400 up to
            // Constants.Voltage480.
            if (line[Upto400VIndex] != "X")
            {
                var ignoresAbove480 = line[Above480VIndex] == "X";
                var isSameLowerVoltage = line[Upto400VIndex] == (supplyVoltage <= Constants.Voltage400 ? "1" : "0");
                var isSameAbove480 = (line[Above480VIndex] == (supplyVoltage > Constants.Voltage480 ? "1" : "0"));
                var isApplicableUpperSide = ignoresAbove480 || isSameAbove480;

                return isSameFamily && isSameDeltaPosition && isSameLowerVoltage && isApplicableUpperSide;
            }

            // With column 2 "X", only the above-480 column decides. That column is compared
            // directly, so if it is also "X" the row matches no voltage.
            var matchesAbove480 = (line[Above480VIndex] == (supplyVoltage > Constants.Voltage480 ? "1" : "0"));
            return isSameFamily && isSameDeltaPosition && matchesAbove480;
        }
    }
}
