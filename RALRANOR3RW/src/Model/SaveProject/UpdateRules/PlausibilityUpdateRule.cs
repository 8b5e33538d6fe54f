/*
 * For saves of version 01.06, the returned rule calls the non-public instance method
 * PlausibilityCheck on the CalculationModel through reflection and reports
 * NotificationMessage.Empty.
 */
using System.Reflection;


namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class PlausibilityUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
            => modelVersion == "01.06";

        protected override UpdateRule? OperateRule(SaveModel model)
        {
            return () =>
            {
                // Trigger plausibility check
                typeof(CalculationModel).GetMethod("PlausibilityCheck", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(model.CalculationModel, null);

                return NotificationMessage.Empty;
            };
        }
    }
}
