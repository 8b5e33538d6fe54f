/*
 * For saves of version 01.01, checks whether the motor's rated current shifts when its supply
 * voltage is set to the first entry of its voltage range. The rated current is captured when the
 * rule is built. When the rule runs, both the view and calculation motors get the new voltage, are
 * set back to the old supply voltage if the two differ, and the rated current is read again. A
 * changed rated current is reported with old value, new value and unit.
 */
using System.Linq.Expressions;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class SupplyVoltageChangeRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            if (new[] { "01.01" }.Any(s => s == modelVersion))
            {
                return true;
            }

            return false;
        }

        protected override UpdateRule? OperateRule(SaveModel model)
        {
            // Captured before the closure runs, so it is the value from before any voltage is set
            // by this rule.
            var oldRatedCurrent = model.CalculationModel.Motor.GetScaledValue(s => s.RatedCurrent);

            return () =>
            {
                double oldSupplyVoltage = model.CalculationModel.Supply.Voltage;
                // First() throws when the motor's VoltageRange is empty.
                double newSupplyVoltage = model.CalculationModel.Motor.VoltageRange.First();

                model.ViewMotor.SupplyVoltage = newSupplyVoltage;
                model.CalculationModel.Motor.SupplyVoltage = newSupplyVoltage;

                // Example: with a supply of 690 and a range starting at 400, the motors get 400
                // and then 690 again; with a supply of 400 they keep 400. In both cases they end
                // at the old supply voltage.
                if (oldSupplyVoltage != newSupplyVoltage)
                {
                    model.CalculationModel.Motor.SupplyVoltage = oldSupplyVoltage;
                    model.ViewMotor.SupplyVoltage = oldSupplyVoltage;
                }

                double newRatedCurrent = model.CalculationModel.Motor.GetScaledValue(s => s.RatedCurrent);
                var ratedCurrentUnit = model.CalculationModel.Motor.GetUnit(s => s.RatedCurrent);
                if (oldRatedCurrent != newRatedCurrent)
                {
                    // The numbers are formatted with plain ToString, so they follow the current
                    // culture.
                    return NotificationMessage.SupplyVoltageChangeRuleNotice(oldRatedCurrent.ToString(), newRatedCurrent.ToString(), ratedCurrentUnit.ToString()!);
                }

                return NotificationMessage.Empty;
            };
        }
    }
}
