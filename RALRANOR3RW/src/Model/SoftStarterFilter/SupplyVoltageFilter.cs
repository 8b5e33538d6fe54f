/*
 * Keeps the starters that support the supply voltage and sets that voltage on each of them, which
 * changes the starter objects themselves.
 */
using System.Collections.Generic;
using System.Linq;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public class SupplyVoltageFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model,
            IEnumerable<SoftStarter> list)
        {
            // ToArray materialises the filter once, so the voltage is set on the same objects that
            // are returned, and each one is set exactly once.
            var filteredList = list.Where(starter => starter.SupportsVoltage(model.Supply.Voltage)).ToArray();

            foreach (var s in filteredList)
            {
                s.SetSupplyVoltage(model.Supply.Voltage);
            }

            return filteredList;
        }
    }
}
