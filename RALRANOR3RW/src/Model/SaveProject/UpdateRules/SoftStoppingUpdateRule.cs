/*
 * For saves of 01.06 to 01.09, replaces a voltage-ramp stopping mode with torque control when the
 * selected starter belongs to the 3RW44 family. The change is written back to the filterer and
 * reported with a notice; every other case returns NotificationMessage.Empty.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class SoftStoppingUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            return new[] { "01.06", "01.07", "01.08", "01.09" }.Any(s => s == modelVersion);
        }

        protected override UpdateRule? OperateRule(SaveModel model)
        {
            return () =>
            {
                AdditionalFunctions additionalFunctions = model.Filterer.AdditionalFunctions;

                // Without a selected starter nothing changes.
                if (model.Filterer.SelectedSoftStarter?.Family == SoftStarterFamily._3RW44 && additionalFunctions.StoppingMode == StoppingMode.VoltageRamp)
                {
                    // The modified AdditionalFunctions is assigned back so that the filterer's
                    // setter receives the new mode.
                    additionalFunctions.StoppingMode = StoppingMode.TorqueControl;
                    model.Filterer.AdditionalFunctions = additionalFunctions;
                    return NotificationMessage.SoftStoppingUpdateRuleNotice;
                }

                return NotificationMessage.Empty;
            };
        }
    }
}
