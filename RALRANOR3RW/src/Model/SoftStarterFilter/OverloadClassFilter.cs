/*
 * Keeps only starters whose stored overload class equals a class derived from the model's load
 * class. In load-type simulation the list passes through unchanged. The derived class depends on
 * the family: 3RW50, 3RW51, 3RW52, 3RW55 and 3RW5F use one mapping, and every other family uses a
 * second mapping in which 3RW40 has its own results for 10E and 20E. Load classes with no mapping
 * yield Class_NotApplicable, so only starters carrying that class survive them.
 */
using System.Collections.Generic;
using System.Linq;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public class OverloadClassFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            // If the model is null, this comparison is false and filtering still runs, with the
            // load class falling back to Class_NotApplicable.
            if (model?.simulationType == SimulationType.BasedOnLoadType)
            {
                return list;
            }

            // ToList evaluates the filter immediately, so each starter's OverloadClass is read as
            // it stands at this call, not when the caller enumerates the result.
            return list
                .Where(softStarter => softStarter.OverloadClass == GetThermalOverloadClassMapping(softStarter, model?.LoadClass ?? ReducedOverLoadClassType.Class_NotApplicable))
                .ToList();
        }

        private OverloadClassType GetThermalOverloadClassMapping(SoftStarter softStarter, ReducedOverLoadClassType overloadClass)
        {
            var isAdjustableStarter = softStarter.Family == SoftStarterFamily._3RW51 || softStarter.Family==SoftStarterFamily._3RW50;
            var isStarterForAdditionalFans = softStarter.Family == SoftStarterFamily._3RW52 || softStarter.Family == SoftStarterFamily._3RW55;
            var ignoresTen = softStarter.Family == SoftStarterFamily._3RW40;

            // Families other than 3RW50, 3RW51, 3RW52, 3RW55 and 3RW5F take this branch. Example:
            // load class 10E gives Class_10E for a 3RW44 and Class_10 for a 3RW40.
            if (!isAdjustableStarter && !isStarterForAdditionalFans && softStarter.Family != SoftStarterFamily._3RW5F)
            {
                switch (overloadClass)
                {
                    case ReducedOverLoadClassType.Class_10A:
                        return OverloadClassType.Class_10A;
                    case ReducedOverLoadClassType.Class_10E:
                        return ignoresTen ? OverloadClassType.Class_10 : OverloadClassType.Class_10E;
                    case ReducedOverLoadClassType.Class_20E:
                        return ignoresTen ? OverloadClassType.Class_20 : OverloadClassType.Class_20E;
                    case ReducedOverLoadClassType.Class_30E:
                        // In this branch, 30E maps to the plain Class_30 for every family.
                        return OverloadClassType.Class_30;

                    //no mapping for failsafes
                    case ReducedOverLoadClassType.Class_current:
                    case ReducedOverLoadClassType.Class_easy:
                    case ReducedOverLoadClassType.Class_hard:
                    case ReducedOverLoadClassType.Class_normal:
                    case ReducedOverLoadClassType.Class_special:
                    case ReducedOverLoadClassType.Class_NotApplicable:
                    default:
                        return OverloadClassType.Class_NotApplicable;
                }
            }
            else
            {
                // Example: load class 10A gives Class_5 here, whereas the first branch gives
                // Class_10A.
                switch (overloadClass)
                {
                    case ReducedOverLoadClassType.Class_10A:
                        return OverloadClassType.Class_5;
                    case ReducedOverLoadClassType.Class_10E:
                        return OverloadClassType.Class_10;
                    case ReducedOverLoadClassType.Class_20E:
                        return OverloadClassType.Class_20;
                    case ReducedOverLoadClassType.Class_30E:
                        return OverloadClassType.Class_30;

                    //no mapping for failsafes
                    case ReducedOverLoadClassType.Class_current:
                    case ReducedOverLoadClassType.Class_easy:
                    case ReducedOverLoadClassType.Class_hard:
                    case ReducedOverLoadClassType.Class_normal:
                    case ReducedOverLoadClassType.Class_special:
                    case ReducedOverLoadClassType.Class_NotApplicable:
                    default:
                        return OverloadClassType.Class_NotApplicable;
                }
            }
        }
    }
}
