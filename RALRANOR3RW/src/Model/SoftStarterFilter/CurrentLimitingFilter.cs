/*
 * Removes SoftStarterFamily._3RW30 starters when the model uses the current-limiting calculator.
 * For any other calculator type, every starter passes through in the same order.
 */
namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    using System.Collections.Generic;
    using System.Linq;

    public class CurrentLimitingFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            return list.Where(starter => !(model.CalculatorType == CalculatorType.CurrentLimiting && starter.Family == SoftStarterFamily._3RW30));
        }
    }
}
