/*
 * Keeps only the starters whose SupportsAdditionalFunctions check accepts the filterer's
 * AdditionalFunctions. The filtering is lazy and runs only when the result is enumerated.
 */
namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    using System.Collections.Generic;
    using System.Linq;

    public class AdditionalFunctionsFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            return list.Where(
                s => s.SupportsAdditionalFunctions(filterer.AdditionalFunctions));
        }
    }
}
