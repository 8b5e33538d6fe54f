/*
 * When the safety functionality is active and the list holds at least one 3RW5F, removes every
 * 3RW55. Otherwise, returns the starters unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using RALRANOR_3RW.Helpers;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public class ReplaceFailSafeFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            if (!filterer.AdditionalFunctions.IsSafetyFunctionalityActive)
            {
                return list;
            }

            // Materialised once so that the source is enumerated only a single time, serving both
            // the 3RW5F check and the result.
            var all = list.ToList();

            var failsafeStarters = all.Where(s => s.Family == SoftStarterFamily._3RW5F).ToList();

            if (failsafeStarters.Count > 0)
            {
                return all.Where(s => s.Family != SoftStarterFamily._3RW55);
            }

            return all;
        }
    }
}
