/*
 * For saves of 01.01 to 01.17, marks the filterer as changed by setting its private isModelChanged
 * field through reflection, and returns a selection notice. Saves of 01.17 are marked only when
 * motor overload protection is on. If the field is not found, the set is skipped but the notice is
 * still returned.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class SelectionUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            return new[] { "01.01", "01.02", "01.03", "01.04", "01.05", "01.06", "01.07", "01.08", "01.09", "01.10", "01.11", "01.12", "01.13", "01.14", "01.15", "01.16", "01.17" }.Any(s => s == modelVersion);
        }

        protected override UpdateRule? OperateRule(SaveModel model)
        {
            return () =>
            {
                if (model.Version == "01.17")
                {
                    if (!model.Filterer.AdditionalFunctions.MotorOverloadProtection)
                    {
                        return NotificationMessage.Empty;
                    }
                }

                // The field is looked up on SoftStarterFilterer; the null-conditional call below
                // makes a failed lookup a no-op instead of an exception.
                var isModelChangedField = typeof(SoftStarterFilterer).GetField("isModelChanged", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                isModelChangedField?.SetValue(model.Filterer, true);

                return NotificationMessage.SelectionUpdateRuleNotice;
            };
        }
    }
}
