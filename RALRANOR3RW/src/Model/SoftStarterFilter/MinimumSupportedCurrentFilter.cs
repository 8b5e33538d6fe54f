/*
 * Keeps the starters whose MinimumSupportedCurrent does not exceed the motor's rated current times
 * its service factor. For example, 10 × 1.15 = 11.5 still keeps a starter whose minimum is 11.5.
 */
namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    using System.Collections.Generic;
    using System.Linq;

    public class MinimumSupportedCurrentFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            return list.Where(starter =>
            {
                // This runs inside the lazy predicate, so only evaluated starters receive the
                // filterer's AdditionalFunctions, and they receive it again on each enumeration.
                starter.AdditionalFunctions = filterer.AdditionalFunctions;
                return starter.MinimumSupportedCurrent <= (model.Motor.RatedCurrent * model.Motor.ServiceFactor);
            });
        }
    }
}
