/*
 * Sets the display connection cable described in the summary and reports
 * DisplayConnectionCableUpdateRuleNotice only when the value is changed.
 */
using System.Linq;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    /// <summary>
    /// For 01.06–01.09 saves with an external display, an undefined cable (None, the value of the
    /// field those saves lack) defaults to Round0Point5.
    /// </summary>
    public class DisplayConnectionCableUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            var savedVersionsBeforeDisplayConnectionCableValue = new[] { "01.06", "01.07", "01.08", "01.09" };

            return savedVersionsBeforeDisplayConnectionCableValue.Any(s => s == modelVersion);
        }

        protected override UpdateRule OperateRule(SaveModel model)
        {
            return () =>
                {
                    var filterer = model.Filterer;
                    var addFunctions = filterer.AdditionalFunctions;

                    if (addFunctions.ExternalDisplay && addFunctions.DisplayConnectionCable == DisplayConnectionCable.None)
                    {
                        addFunctions.DisplayConnectionCable = DisplayConnectionCable.Round0Point5;
                        // The edited functions are assigned back to the filterer.
                        filterer.AdditionalFunctions = addFunctions;

                        return NotificationMessage.DisplayConnectionCableUpdateRuleNotice;
                    }

                    // Saves without an external display, or with a cable already chosen, are left
                    // unchanged and produce no notice.
                    return NotificationMessage.Empty;
                };
        }
    }
}
