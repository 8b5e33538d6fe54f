/*
 * For saves of version 01.06, switches on motor overload protection wherever ATEX certification is
 * selected without it. The change happens only when the returned UpdateRule is invoked. The rule
 * returns a notice when it changed something and NotificationMessage.Empty otherwise.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class MotorOverloadProtectionUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            return new[] { "01.06" }.Any(s => s == modelVersion);
        }

        protected override UpdateRule? OperateRule(SaveModel model)
        {
            return () =>
            {
                AdditionalFunctions additionalFunctions = model.Filterer.AdditionalFunctions;

                if (additionalFunctions.ATEXCertification && !additionalFunctions.MotorOverloadProtection)
                {
                    additionalFunctions.MotorOverloadProtection = true;
                    // The modified object is assigned back to the filterer so that its setter
                    // receives the change.
                    model.Filterer.AdditionalFunctions = additionalFunctions;
                    return NotificationMessage.MotorOverloadProtectionUpdateRuleNotice;
                }

                return NotificationMessage.Empty;
            };
        }
    }
}
