/*
 * For the VoltageRamp calculator, keeps only starters whose maximum supported starting time is at
 * least the model's starting time, with equality passing. Every other calculator type passes every
 * starter.
 */
using System.Collections.Generic;
using System.Linq;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public class StartingTimeFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model,
            IEnumerable<SoftStarter> list)
        {
            return list
                .Where(starter => model.CalculatorType != CalculatorType.VoltageRamp ||
                                  model.StartingTime <= starter.MaxSupportedStartingTime);
        }
    }
}
