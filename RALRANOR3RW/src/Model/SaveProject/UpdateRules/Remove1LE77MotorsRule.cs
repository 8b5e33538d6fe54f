/*
 * For saves of version 01.21, clears a catalogue motor whose order number starts with 1LE77.
 * Whether to act is decided when the rule is built, from the calculation model's motor. When the
 * rule runs, it copies an empty motor for the current metric system into both the calculation
 * motor and the view motor, then returns a notice. User-defined motors are left untouched.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class Remove1LE77MotorsRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            return new[] { "01.21" }.Any(s => s == modelVersion);
        }

        protected override UpdateRule? OperateRule(SaveModel model)
        {
            var calculationModelMotor = model.CalculationModel.Motor;

            // The prefix test uses the invariant culture. An OrderNo of null would throw here,
            // when the rule is built rather than when it runs.
            bool shouldUpdate = calculationModelMotor.OrderNo.StartsWith("1LE77", StringComparison.InvariantCulture) && !calculationModelMotor.IsUserDefined;

            return () =>
            {
                if (!shouldUpdate)
                {
                    return NotificationMessage.Empty;
                }

                var newMotor = Motor.EmptyMotor(model.CalculationModel.Metric);
                model.CalculationModel.Motor.CopyFrom(newMotor);

                UpdateViewMotor(model.ViewMotor, newMotor, model.IsAutoSelectionWrtRatedCurrent);

                return NotificationMessage.ErroneousGarvotorMotorUpdateRuleNotice;
            };
        }

        /// <summary>
        /// After copying the empty motor, sets to NaN the quantity that auto selection goes by:
        /// RatedCurrent when selection is by rated current, otherwise RatedPower.
        /// </summary>
        private void UpdateViewMotor(Motor viewMotor, Motor emptyMotor, bool isAutoSelectionWrtRatedCurrent)
        {
            viewMotor.CopyFrom(emptyMotor);

            if (isAutoSelectionWrtRatedCurrent)
            {
                viewMotor.RatedCurrent = double.NaN;
            }
            else
            {
                viewMotor.RatedPower = double.NaN;
            }
        }
    }
}
