/*
 * For saves of 01.01 and 01.02, moves the stored ambient temperature onto the grid of allowed
 * values. The target is computed when the rule is built: values out of range are clamped to the
 * lower or upper limit, and values in range are rounded up to the next step counted from the lower
 * limit. Running the rule writes the new value and, if it differs from the old one, returns a
 * notice with both values in culture-specific form and the unit.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    using System;
    using System.Linq;

    using Helpers;

    public class TemperatureScaleRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            if (new[] { "01.01", "01.02" }.Any(s => s == modelVersion))
            {
                return true;
            }

            return false;
        }

        protected override UpdateRule? OperateRule(SaveModel model)
        {
            double newValue;
            double oldTemperature = model.CalculationModel.EnvironmentalCondition.Temperature;
            double maxValue = model.CalculationModel.EnvironmentalCondition.GetUpperLimit(m => m.Temperature);
            double minValue = model.CalculationModel.EnvironmentalCondition.GetLowerLimit(m => m.Temperature);

            // The step size is taken from the gap between the first two keys alone, so at least
            // two keys are needed or the indexing throws.
            double[] values = model.CalculationModel.EnvironmentalCondition.GetValueDictionary(m => m.Temperature).Select(m => Convert.ToDouble(m.Key)).ToArray();
            double steps = values[1] - values[0];
            if (oldTemperature < minValue)
            {
                newValue = minValue;
            }
            else if (oldTemperature > maxValue)
            {
                newValue = maxValue;
            }
            else
            {
                // Example: with a minimum of 0, a step of 5 and an old value of 12, this gives 0 +
                // ceil(12 / 5) * 5 = 15; an old value of 10 stays 10.
                newValue = minValue + (Math.Ceiling((oldTemperature - minValue) / steps) * steps);
            }

            return () =>
            {
                model.CalculationModel.EnvironmentalCondition.UpdateProperty(x => x.Temperature, newValue);
                // Exact comparison, so only a value already on the grid and within the limits
                // produces no notice.
                if (oldTemperature != newValue)
                {
                    return NotificationMessage.TemperatureScaleRuleNotice(
                        oldTemperature.ToStringCultureSpecific(),
                        newValue.ToStringCultureSpecific(),
                        model.CalculationModel.EnvironmentalCondition.GetUnit(s => s.Temperature)!);
                }

                return NotificationMessage.Empty;
            };
        }
    }
}
