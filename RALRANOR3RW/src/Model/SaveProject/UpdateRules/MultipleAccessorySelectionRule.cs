/*
 * For saves of 01.01 to 01.09, maps the boolean Profinet and ProfibusDp flags onto the single
 * CommunicationModule value. The flags are read by name through reflection, so a property that no
 * longer exists reads as false. When both flags are set, Profinet wins and a notice is returned. A
 * single flag is mapped without a notice, and with neither flag set nothing changes.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class MultipleAccessorySelectionRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            return new[] { "01.01", "01.02", "01.03", "01.04", "01.05", "01.06", "01.07", "01.08", "01.09" }.Any(s => s == modelVersion);
        }

        protected override UpdateRule? OperateRule(SaveModel model)
        {
            // AdditionalFunctions is read when the rule is built, not when it runs; the closure
            // changes that captured instance and assigns it back.
            AdditionalFunctions additionalFunctions = model.Filterer.AdditionalFunctions;
            return () =>
            {
                // Example: Profinet and ProfibusDp both true give ProfinetHighFeature plus
                // MultipleAccessorySelectionRuleNotice, while ProfibusDp alone gives ProfibusDp
                // and no notice.
                if (GetPropertyValue(additionalFunctions, "Profinet") && GetPropertyValue(additionalFunctions, "ProfibusDp"))
                {
                    additionalFunctions.CommunicationModule = CommunicationModule.ProfinetHighFeature;
                    model.Filterer.AdditionalFunctions = additionalFunctions;
                    return NotificationMessage.MultipleAccessorySelectionRuleNotice;
                }
                else if (GetPropertyValue(additionalFunctions, "ProfibusDp"))
                {
                    additionalFunctions.CommunicationModule = CommunicationModule.ProfibusDp;
                    model.Filterer.AdditionalFunctions = additionalFunctions;
                    return NotificationMessage.Empty;
                }
                else if (GetPropertyValue(additionalFunctions, "Profinet"))
                {
                    additionalFunctions.CommunicationModule = CommunicationModule.ProfinetHighFeature;
                    model.Filterer.AdditionalFunctions = additionalFunctions;
                    return NotificationMessage.Empty;
                }

                return NotificationMessage.Empty;
            };
        }
    }
}
