/*
 * Filters take the filterer, model and a soft starter sequence and return a new sequence;
 * maximizers take the same inputs and return nothing.
 */
using System.Collections.Generic;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public interface ISoftStarterFilter
    {
        IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list);
    }

    public interface ISoftStarterStartsMaximizer
    {
        void ApplyMaximizer(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list);
    }
}
