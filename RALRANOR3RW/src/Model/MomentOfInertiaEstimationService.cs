/*
 * Decides which moment-of-inertia estimators are offered for a motor and load, and runs the one
 * the load has selected. The constructor does all the work once: it builds Options and then
 * computes EstimationResult, and later changes to the motor or load do not update them. Both steps
 * depend on IsOutOfLimit, which compares the motor's rated power in its own metric against a limit
 * in that same metric. Over the limit with an estimator selected, a notification is added and the
 * result is NaN; otherwise the matching estimator subclass is created and its Estimate result is
 * stored.
 */
using System.Collections.Generic;
using System.Linq;
using RALRANOR_3RW.Helpers;
using System;

namespace RALRANOR_3RW.Model
{
    public class MomentOfInertiaEstimationService : Notification
    {
        private readonly Motor inputMotor;
        private readonly Load inputLoad;
        /// <summary>
        /// Limit used when the motor is in SI, compared against RatedPowerInKW; in any other metric
        /// RatedPowerInHp is compared against the second limit.
        /// </summary>
        private const double RatedPowerLimitSI = 710.1;

        private double RatedPowerForEstimation => inputMotor.Metric == MetricSystem.SI ? inputMotor.RatedPowerInKW : inputMotor.RatedPowerInHp;
        private double RatedPowerLimit => inputMotor.Metric == MetricSystem.SI ? RatedPowerLimitSI : 952.2597861090001;
        /// <summary>
        /// Text for the out-of-range notification, rounded to the scale declared for the motor's
        /// RatedPower.
        /// </summary>
        private string RatedPowerLimitAsString => (Math.Round(RatedPowerLimit, inputMotor.GetScale(s => s.RatedPower), MidpointRounding.AwayFromZero)).ToStringCultureSpecific();

        /// <summary>
        /// True only when the power exceeds the limit by more than a tenth of the smallest step at
        /// the RatedPower scale; with scale 1 the margin is 0.01, so 710.105 passes and 710.2
        /// fails.
        /// </summary>
        internal bool IsOutOfLimit => RatedPowerForEstimation - RatedPowerLimit >
                                     1d / Math.Pow(10,
                                                   inputMotor.GetScale(s => s.RatedPower) + 1);

        public List<MomentOfInertiaEstimatorType> Options { get; private set; }

        public double EstimationResult { get; private set; }

        public MomentOfInertiaEstimationService(Motor inputMotor, Load inputLoad)
        {
            this.inputMotor = inputMotor;
            this.inputLoad = inputLoad;

            this.DetermineEstimationOptions();
            this.EstimateMomentOfInertia();
        }

        private void DetermineEstimationOptions()
        {
            // Starts from every enum value, None included; List.Remove on a value that is already
            // gone is a no-op, so both filters below can apply together.
            var listOfOptions = ((MomentOfInertiaEstimatorType[])Enum.GetValues(typeof(MomentOfInertiaEstimatorType))).ToList();

            if (IsOutOfLimit)
            {
                listOfOptions.Remove(MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad);
                listOfOptions.Remove(MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownStartingTime);
            }

            if (inputLoad.LoadType == LoadType.Custom)
            {
                listOfOptions.Remove(MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad);
            }

            this.Options = listOfOptions;
        }

        private void EstimateMomentOfInertia()
        {
            MomentOfInertiaEstimator estimator = null;

            // With None selected this branch is skipped even over the limit, so the notification
            // is removed and the result is NaN.
            if (IsOutOfLimit && inputLoad.MomentOfInertiaEstimatorType != MomentOfInertiaEstimatorType.None)
            {
                AddNotification(NotificationMessage.EstimationRatedPowerOutOfRange(RatedPowerLimitAsString, inputMotor.GetUnit(s => s.RatedPower)));
            }
            else
            {
                RemoveNotification(NotificationMessage.EstimationRatedPowerOutOfRangeNotificationId, "");

                switch (inputLoad.MomentOfInertiaEstimatorType)
                {
                    case MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad:
                        estimator = new MomentOfInertiaEstimatorWithKnownTypeOfLoad(inputMotor, inputLoad);
                        break;
                    case MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownStartingTime:
                        estimator = new MomentOfInertiaEstimatorWithKnownStartingTime(inputMotor, inputLoad);
                        break;
                    case MomentOfInertiaEstimatorType.None:
                        estimator = null;
                        break;
                    default:
                        // Values other than the three handled cases throw.
                        throw new ArgumentOutOfRangeException();
                }
            }

            // NaN marks "no estimate" for the None case and for the out-of-limit case.
            this.EstimationResult = (estimator != null) ? estimator.Estimate() : double.NaN;
        }
    }
}
