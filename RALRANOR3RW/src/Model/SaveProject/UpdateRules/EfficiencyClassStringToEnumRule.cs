/*
 * Converts the motor's efficiency class from a string to the EfficiencyClassType enum for saves of
 * versions 01.01 to 01.03. The string is read through reflection when OperateRule runs. The parsed
 * value is set on both the view motor and the calculation motor when the delegate runs, and no
 * notice is reported.
 */
using System.Reflection;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class EfficiencyClassStringToEnumRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {

            if (modelVersion == SaveModelVersions.Version_01_01 || modelVersion == SaveModelVersions.Version_01_02 ||
                modelVersion == SaveModelVersions.Version_01_03)
                return true;
            return false;
        }

        protected override UpdateRule OperateRule(SaveModel model)
        {
            // Only a public instance property declared on Motor itself is found.
            PropertyInfo efficiencyClassInfo = typeof(Motor).GetProperty("EfficiencyClass", BindingFlags.Public |
                                                                                BindingFlags.DeclaredOnly |
                                                                                BindingFlags.Instance);

            // The "as" cast gives null when the stored value is not a string, and the delegate
            // then skips the conversion.
            string efficiencyClassValue = efficiencyClassInfo.GetValue(model.CalculationModel.Motor, null) as string;

            return () =>
            {
                if (!string.IsNullOrWhiteSpace(efficiencyClassValue))
                {
                    // Enum.Parse here is case-sensitive and throws ArgumentException when the text
                    // is not a member name of EfficiencyClassType.
                    var efficiencyValue = (EfficiencyClassType)System.Enum.Parse(typeof(EfficiencyClassType), efficiencyClassValue);

                    // Both motors get the same value, so the view and the calculation stay
                    // consistent.
                    model.ViewMotor.EfficiencyType = efficiencyValue;

                    model.CalculationModel.Motor.EfficiencyType = efficiencyValue;
                }

                return NotificationMessage.Empty;
            };
        }
    }
}
