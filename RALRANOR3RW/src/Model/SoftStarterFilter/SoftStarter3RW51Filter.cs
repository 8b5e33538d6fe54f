/*
 * Removes 3RW51-family starters from the candidate list, except when the application language is
 * Chinese, in which case the list is returned unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using RALRANOR_3RW.Model.Application;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public class SoftStarter3RW51Filter : ISoftStarterFilter
    {
        private readonly IApplicationSettings settings;

        public SoftStarter3RW51Filter(IApplicationSettings appSettings)
        {
            settings = appSettings;
        }
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            if (settings.IsLanguageChinese())
                return list;
            return list.Where(starter => starter.Family != SoftStarterFamily._3RW51);
        }
    }
}
