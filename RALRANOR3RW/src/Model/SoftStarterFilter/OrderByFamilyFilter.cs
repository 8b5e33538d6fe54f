/*
 * Sorts soft starters into a fixed order by family and variant. Nothing is removed. ApplyFilter
 * hands every starter to a private comparer. The comparer builds a key from the starter's family,
 * inside-delta flag and additional-fan flag, then ranks the starter by that key's position in a
 * hard-coded list.
 */
using System.Collections.Generic;
using System.Linq;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public class OrderByFamilyFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            // OrderBy is stable and deferred. Starters with equal keys keep their incoming order,
            // and the comparer runs only when the result is enumerated.
            return list
                .OrderBy(s => s, new FamilyComparer());
        }

        private class FamilyComparer : IComparer<SoftStarter>
        {
            /// <summary>
            /// A key's position in this list is its rank. For example, a plain 3RW55 (index 8)
            /// sorts before a plain 3RW5F (index 9), which sorts before an inside-delta 3RW55
            /// (index 10).
            /// </summary>
            private readonly List<FamilyKey> order = new List<FamilyKey>
            {
                new FamilyKey(SoftStarterFamily._3RW30, false, false),
                new FamilyKey(SoftStarterFamily._3RW40, false, false),
                new FamilyKey(SoftStarterFamily._3RW40, false, true),
                new FamilyKey(SoftStarterFamily._3RW50, false, false),
                new FamilyKey(SoftStarterFamily._3RW51, false, false),
                new FamilyKey(SoftStarterFamily._3RW51, true, false),
                new FamilyKey(SoftStarterFamily._3RW52, false, false),
                new FamilyKey(SoftStarterFamily._3RW52, true, false),
                new FamilyKey(SoftStarterFamily._3RW55, false, false),
                new FamilyKey(SoftStarterFamily._3RW5F, false, false),
                new FamilyKey(SoftStarterFamily._3RW55, true, false),
                new FamilyKey(SoftStarterFamily._3RW5F, true, false),
                new FamilyKey(SoftStarterFamily._3RW44, false, false),
                new FamilyKey(SoftStarterFamily._3RW44, true, false)
            };

            public int Compare(SoftStarter x, SoftStarter y)
            {
                var xFamily = new FamilyKey(x.Family, x.IsInsideDelta, x.HasAdditionalFan);
                var yFamily = new FamilyKey(y.Family, y.IsInsideDelta, y.HasAdditionalFan);

                // IndexOf returns -1 for a key that is not in the list, so that starter sorts
                // ahead of every listed variant.
                return order.IndexOf(xFamily).CompareTo(order.IndexOf(yFamily));
            }

            /// <summary>
            /// This struct has no Equals override, so IndexOf uses default struct equality, which
            /// compares all three fields.
            /// </summary>
            private struct FamilyKey
            {
                private readonly SoftStarterFamily family;
                private readonly bool isInsideDelta;
                private readonly bool hasAdditionalFan;

                public FamilyKey(SoftStarterFamily family, bool isInsideDelta, bool hasAdditionalFan)
                {
                    this.family = family;
                    this.isInsideDelta = isInsideDelta;
                    this.hasAdditionalFan = hasAdditionalFan;
                }
            }
        }
    }
}
