/*
 * For saves of versions 01.06 to 01.11 that have an integrated or external display, sets the HMI
 * type to Standard, without reporting a notice.
 */
using System.Linq;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class HMITypeUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            var savedVersionsBeforeHmiTypeValue = new[] { "01.06", "01.07", "01.08", "01.09", "01.10", "01.11" };

            return savedVersionsBeforeHmiTypeValue.Any(s => s == modelVersion);
        }

        protected override UpdateRule OperateRule(SaveModel model)
        {
            return
                () =>
                {
                    var filterer = model.Filterer;
                    var addFunctions = filterer.AdditionalFunctions;

                    if (addFunctions.ExternalDisplay || addFunctions.IntegratedDisplay)
                    {
                        addFunctions.HMIType = HMIType.Standard;
                        // The edited functions are assigned back to the filterer. Saves without
                        // either display are left untouched.
                        filterer.AdditionalFunctions = addFunctions;
                    }

                    return NotificationMessage.Empty;
                };
        }
    }
}
