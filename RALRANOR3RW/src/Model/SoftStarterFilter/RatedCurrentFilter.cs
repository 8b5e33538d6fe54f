/*
 * Keeps starters whose rated current covers the motor's rated current times its service factor.
 * While testing each starter, it writes the site's ambient temperature, the altitude and a
 * family-based overload class onto it.
 */
using System.Collections.Generic;
using System.Linq;
using RALRANOR_3RW.Model.SoftStarterFilter;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public class RatedCurrentFilter : ISoftStarterFilter
    {
        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            return list.Where(starter =>
                {
                    // These writes happen only once the result is enumerated, and they apply to
                    // every starter the Where reaches, whether kept or dropped. model,
                    // EnvironmentalCondition and Motor must be non-null at that point.
                    starter.AmbientTemperature = model.EnvironmentalCondition.Temperature;
                    starter.SiteAltitude = model.EnvironmentalCondition.Altitude;

                    SetOverloadClass(starter, filterer);
                    // Example: a 20 A motor with service factor 1.15 needs at least 23 A, so a 22
                    // A starter is dropped.
                    return starter.RatedCurrent >= model.Motor.RatedCurrent * model.Motor.ServiceFactor;
                }
            );
        }

        /// <summary>
        /// 3RW30 gets Class_NotApplicable. 3RW50, 3RW51, 3RW52, 3RW55 and 3RW5F get Class_5. Every
        /// other family gets Class_10.
        /// </summary>
        private static void SetOverloadClass(SoftStarter starter, SoftStarterFilterer filterer)
        {
            if (starter.Family == SoftStarterFamily._3RW30)
            {
                starter.OverloadClass = OverloadClassType.Class_NotApplicable;
                return;
            }

            if (starter.Family == SoftStarterFamily._3RW52  ||
                starter.Family == SoftStarterFamily._3RW51  ||
                starter.Family == SoftStarterFamily._3RW55  ||
                starter.Family == SoftStarterFamily._3RW5F  ||
                starter.Family == SoftStarterFamily._3RW50)
            {
                starter.OverloadClass = OverloadClassType.Class_5;
                return;
            }

            starter.OverloadClass = OverloadClassType.Class_10;
        }
    }
}
