/*
 * On an IT-network supply above 600, only SoftStarterFamily._3RW55 and _3RW5F starters remain. At
 * exactly 600, or on a non-IT supply, the list passes unfiltered. For example, an IT supply of 690
 * keeps only those two families.
 */
namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    using System.Collections.Generic;
    using System.Linq;

    public class ITNetworkFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            if (model.Supply.ITNetwork && model.Supply.Voltage > 600)
            {
                return list.Where(starter => starter.Family == SoftStarterFamily._3RW55 ||
                                             starter.Family == SoftStarterFamily._3RW5F);
            }

            return list;
        }
    }
}
