/*
 * Keeps starters whose maximum supported altitude is at least the site altitude in the model's
 * environmental conditions. The check runs lazily, during enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using RALRANOR_3RW.Model.SoftStarterFilter;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public class SiteAltitudeFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            return list.Where(starter => starter.MaxSupportedAltitude >= model.EnvironmentalCondition.Altitude);
        }
    }
}
