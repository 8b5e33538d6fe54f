/*
 * Brings ATEX-certified additional functions from saves of versions 01.01 to 01.17 in line with
 * motor protection settings, and reports a notice when ATEX is on. AppliesTo selects the versions
 * by exact string match, and OperateRule returns the delegate that does the change.
 */
using System.Linq;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class AtexCertificationUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            var savedVersionsBeforeAtex = new[] { "01.01", "01.02", "01.03", "01.04", "01.05", "01.06", "01.07", "01.08",
                                                    "01.09", "01.10", "01.11", "01.12", "01.13", "01.14", "01.15", "01.16", "01.17" };

            return savedVersionsBeforeAtex.Any(s => s == modelVersion);
        }

        protected override UpdateRule OperateRule(SaveModel model)
        {
            // Read once when OperateRule runs, before the delegate executes, and later written
            // back through model.Filterer.
            var additionalFunctions = model.Filterer.AdditionalFunctions;

            return
               () =>
               {
                   // Saves without ATEX certification are left as they are and produce no notice.
                   if (additionalFunctions.ATEXCertification)
                   {

                       // With neither protection set, overload protection is forced on. For
                       // example, overload false and thermistor false becomes overload true, slow
                       // speed off, heating off, coast-down stopping, and
                       // AtexCertificationWithMotorOverloadProtection true.
                       if (!additionalFunctions.MotorOverloadProtection && !additionalFunctions.ThermistorMotorProtection)
                       {
                           additionalFunctions.MotorOverloadProtection = true;
                           additionalFunctions.SlowSpeedMode = false;
                           additionalFunctions.MotorHeating = false;
                           additionalFunctions.StoppingMode = StoppingMode.CoastDown;
                           additionalFunctions.AtexCertificationWithMotorOverloadProtection = additionalFunctions.MotorOverloadProtection;
                       }
                       else if (additionalFunctions.MotorOverloadProtection && !additionalFunctions.ThermistorMotorProtection)
                       {
                           additionalFunctions.SlowSpeedMode = false;
                           additionalFunctions.MotorHeating = false;
                           additionalFunctions.StoppingMode = StoppingMode.CoastDown;
                           additionalFunctions.AtexCertificationWithMotorOverloadProtection = additionalFunctions.MotorOverloadProtection;
                       }
                       else
                       {
                           additionalFunctions.AtexCertificationWithMotorOverloadProtection = additionalFunctions.MotorOverloadProtection;
                           additionalFunctions.AtexCertificationWithThermistorMotorProtection = additionalFunctions.ThermistorMotorProtection;
                           additionalFunctions.AtexCertificationWithCompleteMotorProtection = additionalFunctions.MotorOverloadProtection
                                                                                               && additionalFunctions.ThermistorMotorProtection;
                       }

                       // The edited functions are assigned back to the filterer property after
                       // every branch.
                       model.Filterer.AdditionalFunctions = additionalFunctions;

                       // Returned for every ATEX save, including the else branch where no function
                       // was switched off.
                       return NotificationMessage.MotorOverloadProtectionUpdateRuleNotice;
                   }

                   return NotificationMessage.Empty;
               };
        }        
    }
}
