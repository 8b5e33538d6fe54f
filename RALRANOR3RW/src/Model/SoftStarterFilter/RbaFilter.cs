/*
 * Keeps a starter only if its own RbId equals the RbId looked up from a static table. The lookup
 * uses the starter's family, size and additional-fan flag, together with the horizontal and
 * side-by-side mounting choices in the filterer's AdditionalFunctions. ApplyFilter stores those
 * mounting choices in a field and returns a deferred Where. RbaMatches computes each starter's
 * expected id through CalculateRbId, which scans the table for the single matching row. Because of
 * this, the table must hold exactly one row for every combination that reaches it; otherwise
 * enumeration throws.
 */
using RALRANOR_3RW.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public class RbaFilter : ISoftStarterFilter
    {
        /// <summary>
        /// Set on each ApplyFilter call but read only when the returned sequence is enumerated. A
        /// second ApplyFilter call on the same instance before that enumeration changes what the
        /// first result sees.
        /// </summary>
        private AdditionalFunctions additionalFunctions;
        /// <summary>
        /// Each row covers one family, one mounting combination, one fan flag, and the size range
        /// from MinSize to MaxSize as IsBetween judges it. A row bounded by int.MinValue and
        /// int.MaxValue covers every size. Rows for the same combination split sizes into bands.
        /// For example, a vertical side-by-side 3RW30 gets RbId 2 for sizes 13 to 26, -1 for 27 to
        /// 28, and 2 again for 36 to 47. A size between bands, such as 30 there or 20 for a
        /// horizontal 3RW51, matches no row. Only 3RW40 has rows with the fan flag set.
        /// </summary>
        private static readonly RbIdMapping[] RbIdMappings =
        {

            //Starter-->SideBySide-->Horizontal-->X.SoftStarterFamily-->X.MaxSize-->X.MinSize-->RBID-->HasAdditionalFan
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW30, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = 1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW30, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW30, MaxSize=26, MinSize=13, RbId = 2 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW30, MaxSize=28, MinSize=27, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW30, MaxSize=47, MinSize=36, RbId = 2 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW30, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = -1 },

            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=47, MinSize=24, RbId = 1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=47, MinSize=24, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=26, MinSize=24, RbId = 2 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=28, MinSize=27, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=47, MinSize=36, RbId = 2 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=47, MinSize=24, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = true, SideBySideMounting = false, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=47, MinSize=24, RbId = 3 },
            new RbIdMapping{HasAdditionalFan = true, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=47, MinSize=24, RbId = 3 },
            new RbIdMapping{HasAdditionalFan = true, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=47, MinSize=24, RbId = 4 },
            new RbIdMapping{HasAdditionalFan = true, SideBySideMounting = true, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=47, MinSize=24, RbId = 4 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=76, MinSize=55, RbId = 3 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=76, MinSize=55, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=76, MinSize=55, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW40, MaxSize=76, MinSize=55, RbId = -1 },

            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW44, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = 3 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW44, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW44, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW44, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = -1 },

            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW50, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = 1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW50, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = 1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW50, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW50, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = -1 },

            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW51, MaxSize=48, MinSize=13, RbId = 1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW51, MaxSize=17, MinSize=13, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW51, MaxSize=25, MinSize=24, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW51, MaxSize=48, MinSize=26, RbId = 2 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW51, MaxSize=48, MinSize=13, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW51, MaxSize=48, MinSize=13, RbId = -1 },

            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW52, MaxSize=48, MinSize=13, RbId = 1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW52, MaxSize=15, MinSize=13, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW52, MaxSize=17, MinSize=16, RbId = 2 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW52, MaxSize=25, MinSize=24, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW52, MaxSize=48, MinSize=26, RbId = 2 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW52, MaxSize=48, MinSize=13, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW52, MaxSize=48, MinSize=13, RbId = -1 },

            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW5F, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = 1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW5F, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = 1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW5F, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW5F, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = -1 },

            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW55, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = 1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = false, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW55, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = 1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = false, SoftStarterFamily = SoftStarterFamily._3RW55, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = -1 },
            new RbIdMapping{HasAdditionalFan = false, SideBySideMounting = true, HorizontalMounting = true, SoftStarterFamily = SoftStarterFamily._3RW55, MaxSize=int.MaxValue, MinSize=int.MinValue, RbId = -1 }
        };

        /// <summary>
        /// filterer and its AdditionalFunctions must be non-null; model is not used. The result is
        /// lazy, so the table lookups, and any exception they throw, happen during enumeration.
        /// </summary>
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            // Copied into the field because CalculateRbId, which is called from the Where
            // predicate, has no filterer parameter.
            additionalFunctions = filterer.AdditionalFunctions;
            return list.Where(RbaMatches);
        }

        /// <summary>
        /// Returns true when the starter's stored RbId equals the table value. A row whose RbId is
        /// -1 therefore keeps only starters whose own RbId is also -1.
        /// </summary>
        private bool RbaMatches(SoftStarter starter)
        {
            // Each call rescans the whole static table, so the cost per starter grows with the
            // number of rows.
            return starter.RbId.Equals(CalculateRbId(starter.Family, starter.Size, starter.HasAdditionalFan));
        }

        /// <summary>
        /// Returns the RbId of the single row that matches the current mounting flags, the family,
        /// the size and the fan flag.
        /// </summary>
        private int CalculateRbId(SoftStarterFamily softStarterFamily, double softStarterSize, bool hasAdditionalFan)
        {
            // A row matches only if all five conditions hold. Example: a 3RW51 of size 38 with no
            // fan, mounted horizontally and not side by side, matches only the 26-to-48 row and
            // gets 2. Mounted vertically, it matches the 13-to-48 row and gets 1.
            var rbIds = from mapping in RbIdMappings
                        where mapping.HorizontalMounting == additionalFunctions.HorizontalMounting
                              && mapping.SideBySideMounting == additionalFunctions.SideBySideMounting
                              && mapping.SoftStarterFamily == softStarterFamily
                              && softStarterSize.IsBetween(mapping.MinSize, mapping.MaxSize)
                              && mapping.HasAdditionalFan == hasAdditionalFan
                        select mapping.RbId;
            // Single throws InvalidOperationException when no row or more than one row matches.
            // Examples are a 3RW44 with the fan flag set, or a size between two bands. Rows for
            // the same combination must therefore never overlap.
            return rbIds.Single();
        }
        /// <summary>
        /// A table row with public fields, filled by object initialisers in RbIdMappings.
        /// CalculateRbId compares it field by field, never as a whole.
        /// </summary>
        private struct RbIdMapping
        {
            /// <summary>
            /// Compared with AdditionalFunctions.SideBySideMounting, just as HorizontalMounting is
            /// compared with AdditionalFunctions.HorizontalMounting.
            /// </summary>
            public bool SideBySideMounting;
            public bool HorizontalMounting;
            public SoftStarterFamily SoftStarterFamily;
            /// <summary>
            /// Upper bound of the size band. It is passed to IsBetween after MinSize.
            /// </summary>
            public int MaxSize;
            public int MinSize;
            /// <summary>
            /// The value compared with the starter's own RbId. The table uses 1 to 4 and -1.
            /// </summary>
            public int RbId;
            /// <summary>
            /// Matched against the starter's own HasAdditionalFan flag.
            /// </summary>
            public bool HasAdditionalFan;
        }
    }
}
