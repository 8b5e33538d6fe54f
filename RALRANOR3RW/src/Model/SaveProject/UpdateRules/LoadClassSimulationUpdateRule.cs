/*
 * For every save up to version 01.18, switches the simulation to BasedOnLoadType and always
 * reports CalculationUpdateRuleNotice.
 */
using System.Linq;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class LoadClassSimulationUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            var savedVersionsBeforeLoadClassSimulation = new[] { "01.01", "01.02", "01.03", "01.04", "01.05", "01.06", "01.07", "01.08",
                                                            "01.09", "01.10", "01.11", "01.12", "01.13", "01.14", "01.15", "01.16",
                                                                        "01.17", "01.18" };

            return savedVersionsBeforeLoadClassSimulation.Any(s => s == modelVersion);
        }

        protected override UpdateRule OperateRule(SaveModel model)
        {
            return () =>
            {
                // The current load is read before the simulation type changes and is passed back
                // through SetLoad afterwards, so it is applied under the new type.
                var load = model.CalculationModel.Load;

                model.CalculationModel.SetSimulationType(SimulationType.BasedOnLoadType);
                model.CalculationModel.SetLoad(load);

                return NotificationMessage.CalculationUpdateRuleNotice;
            };
        }
    }
}
