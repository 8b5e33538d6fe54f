/*
 * For saves of 01.01 to 01.05, changes nothing in the model but returns a stopping mode notice
 * when SoftStopping, PumpStopping or DCBraking is set. The flags are read by name through
 * reflection, so a flag that no longer exists on AdditionalFunctions reads as false.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class StoppingModeChangeRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            if (new[] { "01.01", "01.02", "01.03", "01.04", "01.05" }.Any(s => s == modelVersion))
            {
                return true;
            }

            return false;
        }

        protected override UpdateRule? OperateRule(SaveModel model)
        {
            return () =>
            {
                AdditionalFunctions additionalFunctions = model.Filterer.AdditionalFunctions;

                if (GetPropertyValue(additionalFunctions, "SoftStopping") || GetPropertyValue(additionalFunctions, "PumpStopping") || GetPropertyValue(additionalFunctions, "DCBraking"))
                {
                    return NotificationMessage.StoppingModeUpdateRuleNotice;
                }

                return NotificationMessage.Empty;
            };
        }
    }
}
