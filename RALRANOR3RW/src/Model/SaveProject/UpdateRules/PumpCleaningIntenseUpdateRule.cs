/*
 * For saves of 01.01 to 01.15, makes sure pump cleaning is not left without full speed reverse.
 * When the rule runs with PumpCleaning on and FullSpeedReverse off, it turns FullSpeedReverse on,
 * writes AdditionalFunctions back to the filterer and returns a notice. Otherwise it changes
 * nothing and returns NotificationMessage.Empty.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class PumpCleaningIntenseUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            return new[] { "01.01", "01.02", "01.03", "01.04", "01.05", "01.06", "01.07", "01.08", "01.09", "01.10", "01.11", "01.12", "01.13", "01.14", "01.15" }.Any(s => s == modelVersion);
        }

        protected override UpdateRule? OperateRule(SaveModel model)
        {
            return () =>
            {
                // Read inside the closure, so it sees any value assigned to the filterer before
                // this rule is invoked.
                AdditionalFunctions additionalFunctions = model.Filterer.AdditionalFunctions;

                if (additionalFunctions.PumpCleaning && !additionalFunctions.FullSpeedReverse)
                {
                    additionalFunctions.FullSpeedReverse = true;
                    model.Filterer.AdditionalFunctions = additionalFunctions;
                    return NotificationMessage.FullSpeedReverseAutomaticallySelected;
                }

                return NotificationMessage.Empty;
            };
        }
    }
}
