/*
 * For the VoltageRamp calculator, keeps only starters whose minimum supported relative voltage is
 * at or below the model's relative starting voltage. Every other calculator type passes every
 * starter.
 */
using System.Collections.Generic;
using System.Linq;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public class StartingVoltageFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            return list.Where(starter => (model.CalculatorType != CalculatorType.VoltageRamp) ||
                                         (model.SOSTRelStartingVoltage >= starter.MinimumSupportedRelVoltage));
        }
    }
}
