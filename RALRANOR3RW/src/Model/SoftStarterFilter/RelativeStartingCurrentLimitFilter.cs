/*
 * In current-limiting calculations, drops starters whose minimum supported relative starting
 * current exceeds the model's value. Other calculator types keep every starter.
 */
using System.Collections.Generic;
using System.Linq;
using RALRANOR_3RW.Model.SoftStarterFilter;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public class RelativeStartingCurrentLimitFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            return list.Where(starter => model.CalculatorType != CalculatorType.CurrentLimiting || model.SOSTRelStartingCurrent >= starter.MinimumSupportedRelStartingCurrent);
        }
    }
}
