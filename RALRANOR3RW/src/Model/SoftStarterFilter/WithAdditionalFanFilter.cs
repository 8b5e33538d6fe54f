/*
 * Drops a fan-equipped starter when a starter of the same model without the extra fan allows at
 * least as many starts per hour. For example, a fanless unit with 20 starts removes a fan unit
 * with 20 starts, but not one with 30.
 */
using System.Collections.Generic;
using System.Linq;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public class WithAdditionalFanFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            // Materialised because the list is scanned again for every candidate.
            var initialList = list.ToList();

            return initialList.Where(s => !initialList.Any(k => k.Model == s.Model && k.MaxNumStartsPerHour >= s.MaxNumStartsPerHour
                                                                 && k.HasAdditionalFan != s.HasAdditionalFan && s.HasAdditionalFan));
        }
    }
}
