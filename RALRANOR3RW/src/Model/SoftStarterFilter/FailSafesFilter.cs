/*
 * Drops SoftStarterFamily._3RW5F starters unless the filterer's additional functions have safety
 * functionality active. When it is active, the input sequence is returned as it is, without a
 * Where wrapper.
 */
namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    using System.Collections.Generic;
    using System.Linq;

    public class FailSafesFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            if(!filterer.AdditionalFunctions.IsSafetyFunctionalityActive)
                return list.Where(s => s.Family != SoftStarterFamily._3RW5F);
            return list;
        }
    }
}
