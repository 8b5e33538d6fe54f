/*
 * Triggers a recalculation for saves of versions 01.01 to 01.14 by invoking the non-public
 * CalculationModel method DoCalculation through reflection. Saves older than 01.09 are always
 * recalculated. Later saves in the list are recalculated only when the calculator type is
 * CurrentLimiting. A recalculation reports CalculationUpdateRuleNotice, and otherwise the result
 * is Empty.
 */
using System;
using System.Linq;
using System.Reflection;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class CalculationUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            var savedVersionsNeededToBeUpdated = new[] { "01.01", "01.02", "01.03", "01.04", "01.05", "01.06", "01.07", "01.08",
                                                            "01.09", "01.10", "01.11", "01.12", "01.13", "01.14" };

            return savedVersionsNeededToBeUpdated.Any(s => s == modelVersion);
        }

        protected override UpdateRule OperateRule(SaveModel model)
        {
            return
               () =>
               {
                   // For example, "01.05" is recalculated whatever the calculator type, while
                   // "01.12" needs CurrentLimiting.
                   if (IsOldVersion(model.Version))
                   {
                       typeof(CalculationModel).GetMethod("DoCalculation", BindingFlags.NonPublic |
                                                BindingFlags.Instance).Invoke(model.CalculationModel, null);

                       return NotificationMessage.CalculationUpdateRuleNotice;
                   }

                   if (model.CalculationModel.CalculatorType == CalculatorType.CurrentLimiting)
                   {
                       typeof(CalculationModel).GetMethod("DoCalculation", BindingFlags.NonPublic |
                                                BindingFlags.Instance).Invoke(model.CalculationModel, null);

                       return NotificationMessage.CalculationUpdateRuleNotice;
                   }

                   return NotificationMessage.Empty;
               };
        }

        /// <summary>
        /// A plain string comparison that orders versions correctly only because they share the
        /// zero-padded "01.xx" form: "01.08" is before "01.09", and "01.10" is after it.
        /// </summary>
        private bool IsOldVersion(string saveVersion)
        {
            return string.Compare(saveVersion, "01.09", StringComparison.InvariantCulture) < 0;
        }
    }
}
