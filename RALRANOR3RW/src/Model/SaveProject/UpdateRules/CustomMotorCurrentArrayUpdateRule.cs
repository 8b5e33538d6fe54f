/*
 * For saves of versions 01.01 to 01.07, rebuilds the motor's direct-on-line current curve when its
 * values are out of range, without reporting a notice.
 */
using System.Linq;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class CustomMotorCurrentArrayUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            var savedVersionsBeforeWrongGarvotorMotorValues = new[] { "01.01", "01.02", "01.03", "01.04", "01.05", "01.06", "01.07" };

            return savedVersionsBeforeWrongGarvotorMotorValues.Any(s => s == modelVersion);
        }

        protected override UpdateRule OperateRule(SaveModel model)
        {
            // Captured when OperateRule runs, while the replacement curve is later written through
            // model.CalculationModel.Motor.
            var motor = model.CalculationModel.Motor;

            return
               () =>
               {
                   var points = motor.DOLCurrentOverSpeedCurve.Points.ToArray();

                   // The curve is rebuilt when any point except the last has a negative current,
                   // or when the last point is above the rated current. The curve must have at
                   // least one point, since Last throws on an empty sequence.
                   if (points.Take(points.Length - 1).Any(p => p.YValue < 0) || points.Last().YValue > motor.RatedCurrent)
                   {
                       // The replacement curve comes from a MotorInput built on the same motor
                       // with true as its second argument.
                       var input = new MotorInput(motor, true);
                       model.CalculationModel.Motor.DOLCurrentOverSpeedCurve = input.DOLCurrentOverSpeedCurve;
                   }

                   return NotificationMessage.Empty;
               };
        }
    }
}
