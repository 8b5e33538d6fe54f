/*
 * Replaces the catalogue motor with the repository's entry, then refreshes the view motor while
 * keeping the user's own choices, and reports ErroneousGarvotorMotorUpdateRuleNotice.
 */
using System.Linq;
using RALRANOR_3RW.Data;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    /// <summary>
    /// For 01.06 saves, replaces a catalogue motor whose order number is in UpdatedGarvotorMotorList
    /// with the repository's entry.
    /// </summary>
    public class GarvotorMotorFromVersion2UpdateRule : SaveModelUpdateRule
    {
        /// <summary>
        /// Motor source that is queried by order number when the delegate runs.
        /// </summary>
        private readonly ISiemensMotorRepository siemensRepository;

        public GarvotorMotorFromVersion2UpdateRule(ISiemensMotorRepository repository)
        {
            siemensRepository = repository;
        }

        protected override bool AppliesTo(string modelVersion)
        {
            var savedVersionsWithUpdatedGarvotorMotors = new[] { "01.06" };

            return savedVersionsWithUpdatedGarvotorMotors.Any(s => s == modelVersion);
        }

        protected override UpdateRule OperateRule(SaveModel model)
        {
            var motor = model.CalculationModel.Motor;

            // Decided when OperateRule runs, against the order number exactly as stored, spaces
            // included. User-defined motors are never replaced.
            var shouldUpdate = UpdatedGarvotorMotorList.OrderNumbers.Any(m => m == motor.OrderNo) && !motor.IsUserDefined;

            return () =>
            {
                if (!shouldUpdate)
                    return NotificationMessage.Empty;

                // The repository is queried with every space removed from the order number.
                var orderNoWithoutSpaces = model.CalculationModel.Motor.OrderNo.Replace(" ", "");
                var rightMotor = siemensRepository.GetByOrderNo(orderNoWithoutSpaces);
                // The fetched motor is switched to the project's metric before its values are
                // copied into the calculation motor.
                rightMotor.ChangeMetric(model.CalculationModel.Metric);
                model.CalculationModel.Motor.CopyFrom(rightMotor);

                UpdateViewMotor(model.ViewMotor, rightMotor, model.IsAutoSelectionWrtRatedCurrent);

                return NotificationMessage.ErroneousGarvotorMotorUpdateRuleNotice;
            };
        }

        /// <summary>
        /// Copies every value from the corrected motor and then restores the old manufacturer and
        /// service factor. It also restores the value the user selected by: rated current when
        /// auto-selection is based on rated current, otherwise rated power. For example, with
        /// current-based selection the old RatedCurrent stays while RatedPower comes from the
        /// catalogue.
        /// </summary>
        private void UpdateViewMotor(Motor viewMotor, Motor correctMotor, bool isAutoSelectionWrtRatedCurrent)
        {
            string oldManufacturer = viewMotor.Manufacturer;
            double oldPower = viewMotor.RatedPower;
            double oldRatedCurrent = viewMotor.RatedCurrent;
            double oldServiceFactor = viewMotor.ServiceFactor;

            viewMotor.CopyFrom(correctMotor);
            viewMotor.Manufacturer = oldManufacturer;
            viewMotor.ServiceFactor = oldServiceFactor;

            if (isAutoSelectionWrtRatedCurrent)
                viewMotor.RatedCurrent = oldRatedCurrent;
            else
                viewMotor.RatedPower = oldPower;
        }
    }
}
