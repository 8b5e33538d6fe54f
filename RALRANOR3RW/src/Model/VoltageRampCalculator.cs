/*
 * Simulates a voltage-ramp start by walking the motor's DOL torque-over-speed points. The voltage
 * rises linearly by VoltageGradient, current scales with the voltage ratio, and torque scales with
 * the square of the current ratio. The time between neighbouring speeds is solved iteratively from
 * the torque margin over the load. Calculation fills result without a current cap. Calibration
 * with a starter other than SoftStarterFamily._3RW30 caps current at MaxCurrentValue, and Result
 * then returns the capped result. Notifications are added only while no calibration is active.
 */
namespace RALRANOR_3RW.Model
{
    using System;
    using System.Linq;
    using Helpers;

    [Serializable]
    public class VoltageRampCalculator : Calculator
    {
        /// <summary>
        /// Convergence threshold of the time iteration. CalculateMinRequiredTimeTo also adds it to
        /// every minimum ramp time it does not clip to 0.
        /// </summary>
        private const double IterationThreshold = 0.0001;
        private const double TimeTolerance = 1e-8;
        /// <summary>
        /// Upper bound on the soft-starter current. It is double.MaxValue while calibration is off,
        /// so Math.Min then leaves currents unchanged.
        /// </summary>
        private double maxSoftStarterCurrent;
        private bool isCalibrationActive;
        /// <summary>
        /// Cleared when a speed step finds no positive torque margin; it decides between a summed
        /// starting time and NaN.
        /// </summary>
        private bool motorStarts;

        private CalculationResult result;

        /// <summary>
        /// The capped result; it is the same object as result when the cap lies above the uncapped
        /// curve's peak.
        /// </summary>
        private CalculationResult resultFor3RW40Sor5S;

        public override CalculationResult Result
        {
            get
            {
                if (!isCalibrationActive)
                {
                    return result;
                }

                return resultFor3RW40Sor5S;
            }
        }

        public VoltageRampCalculator() : base(CalculatorType.VoltageRamp)
        {
        }

        protected override void Calculation()
        {
            DoCalculation(result);

            CheckCalculationStatusFor3RW30();

            if (result.RealStartingTime.RoundAwayFromZero(2) > realStartingTimeUpperLimit)
            {
                AddNotificationIntoModel(NotificationMessage.RealStartingTimeGreaterThan360S);
            }

            CalculationLogger.Log(model);
        }

        private void AddNotificationIntoModel(NotificationMessage message)
        {
            if (!isCalibrationActive)
            {
                model.AddNotification(message);
            }
        }

        protected override void Reset()
        {
            // Clears both results and the cap, and removes the four notifications this calculator
            // raises, so none survive from an earlier run.
            result = new CalculationResult();
            resultFor3RW40Sor5S = new CalculationResult();
            DisableCalcFor3RW40();
            model.RemoveNotification(NotificationMessage.IncreaseStartingVoltageNotificationId, "");
            model.RemoveNotification(NotificationMessage.RealStartingTimeGreaterThan360SNotificationId, "");
            model.RemoveNotification(NotificationMessage.CanNotCalculateFor3RW30NotificationId, "");
            model.RemoveNotification(NotificationMessage.MotorNoStartNotificationId, "");
        }

        protected override void Calibration(SoftStarter starter)
        {
            // A null starter or a SoftStarterFamily._3RW30 turns calibration off, so Result falls
            // back to the uncapped result.
            if (starter != null && starter.Family != SoftStarterFamily._3RW30)
            {
                EnableCalcFor3RW40Or5(starter.MaxCurrentValue);
                CalculationLogger.Log(model);
                return;
            }

            DisableCalcFor3RW40();
        }

        private void EnableCalcFor3RW40Or5( double max )
        {
            this.isCalibrationActive = true;
            this.motorStarts = true;
            this.maxSoftStarterCurrent = max;

            // Points.Max needs result to already hold a computed curve. A cap above the curve's
            // peak never clips, so the uncapped run is reused.
            if (this.maxSoftStarterCurrent > this.result.SOSTCurrentOverSpeedCurve.Points.Max(p => p.YValue))
            {
                this.resultFor3RW40Sor5S = this.result;
            }
            else
            {
                this.resultFor3RW40Sor5S = new CalculationResult();
                this.DoCalculation(this.resultFor3RW40Sor5S);
            }
        }

        private void DisableCalcFor3RW40()
        {
            this.isCalibrationActive = false;
            this.motorStarts = true;
            this.maxSoftStarterCurrent = double.MaxValue;
        }

        private void DoCalculation(CalculationResult calcResult)
        {
            // The start begins at the first DOL point's speed; the ramp needs
            // minRequiredTimeToFirstSpeed before torque there meets the load.
            var initialMotorSpeed = motor.DOLTorqueOverSpeedCurve[0].XValue;

            var voltage = model.SOSTAbsStartingVoltage;

            var minRequiredTimeToFirstSpeed = CalculateMinRequiredTimeTo(initialMotorSpeed, voltage);

            var timeInterval = minRequiredTimeToFirstSpeed;

            CheckStartingVoltage(initialMotorSpeed);

            for (int i = 0; i < motor.DOLTorqueOverSpeedCurve.Points.Count(); i++)
            {
                var speed = motor.DOLTorqueOverSpeedCurve[i].XValue;

                // The voltage advances by the previous step's duration; on the first pass, that is
                // the time to reach the first speed.
                var currentVoltage = CalculateCurrentVoltage(voltage, timeInterval);

                voltage = currentVoltage;

                // Steps are timed only below the rated operational speed, giving one TimeValues
                // entry per such point. A next speed above rated is clamped to rated, and a rated
                // point is added.
                if (DecimalDigitPrecision.Nine.FirstValueIsSmaller(speed, model.RatedSpeedOperational))
                {
                    var nextSpeed = motor.DOLTorqueOverSpeedCurve[i + 1].XValue;

                    if (nextSpeed > model.RatedSpeedOperational)
                    {
                        nextSpeed = model.RatedSpeedOperational;
                        AddPointsIntoResultCurves(calcResult, model.RatedSpeedOperational, model.RatedTorqueOperational, model.RatedCurrentOperational);
                    }

                    timeInterval = EstimateAdditionalTimeToNextSpeed(speed, nextSpeed, currentVoltage);
                    calcResult.TimeValues.Add(timeInterval);
                }

                var sostCurrentAtCurrentPoint = Math.Min(CalculateCurrentAtPoint(speed, currentVoltage), maxSoftStarterCurrent);

                var sostTorqueAtCurrentPoint = CalculateSostTorqueAtPoint(speed, currentVoltage);

                AddPointsIntoResultCurves(calcResult, speed, sostTorqueAtCurrentPoint, sostCurrentAtCurrentPoint);
            }

            // The ramp-up time before the first speed is folded into the first step rather than
            // kept separately.
            calcResult.TimeValues[0] += minRequiredTimeToFirstSpeed;
            SetRealStartingTime(calcResult);
        }

        private void CheckStartingVoltage(double initialSpeed)
        {
            if (CalculateSostTorqueAtPoint(initialSpeed, model.SOSTAbsStartingVoltage) - LoadTorqueValueAt(initialSpeed) < 0)
            {
                AddNotificationIntoModel(NotificationMessage.IncreaseStartingVoltage);
            }
        }

        private double EstimateAdditionalTimeToNextSpeed(double initialSpeed, double targetSpeed, double initialVoltage)
        {
            // The iteration starts from the time the ramp needs to make torque at the target speed
            // match the load, and never returns less than that.
            var minRequiredTimeToNextSpeed = CalculateMinRequiredTimeTo(targetSpeed, initialVoltage);

            var estimatedTimeToNextSpeed = RefineEstimatedTime(initialSpeed, targetSpeed, initialVoltage, minRequiredTimeToNextSpeed);

            // An estimate above the minimum is refined by damped fixed-point steps. Example: from
            // an estimate of 0.5, a next value of 0.3 moves it to 0.4 and keeps 0.5 as the upper
            // partner; a next value of 0.42 then moves it to 0.45.
            if (estimatedTimeToNextSpeed > minRequiredTimeToNextSpeed)
            {
                var secondEstimation = estimatedTimeToNextSpeed;

                while (true)
                {
                    var nextEstimation = RefineEstimatedTime(initialSpeed, targetSpeed, initialVoltage, estimatedTimeToNextSpeed);

                    if (nextEstimation < minRequiredTimeToNextSpeed)
                    {
                        nextEstimation = minRequiredTimeToNextSpeed;
                    }

                    if (Math.Abs(nextEstimation - estimatedTimeToNextSpeed) < IterationThreshold)
                    {
                        break;
                    }

                    if (nextEstimation <= estimatedTimeToNextSpeed)
                    {
                        secondEstimation = estimatedTimeToNextSpeed;
                        estimatedTimeToNextSpeed = (estimatedTimeToNextSpeed + nextEstimation) / 2.0;
                    }
                    else
                    {
                        estimatedTimeToNextSpeed = (secondEstimation + estimatedTimeToNextSpeed) / 2.0;
                    }
                }
            }
            else
            {
                // RefineEstimatedTime returns -1 when a torque margin fails, which marks the whole
                // start as failed; the step still gets the minimum time.
                if (estimatedTimeToNextSpeed <= 0)
                {
                    motorStarts = false;
                }

                estimatedTimeToNextSpeed = minRequiredTimeToNextSpeed;
            }

            return estimatedTimeToNextSpeed;
        }

        private double CalculateMinRequiredTimeTo(double targetSpeed, double currentVoltage)
        {
            // Torque scales with the square of the voltage ratio, so the voltage at which torque
            // equals the load is sqrt(load / DOL torque) × supply. Example: load 25, DOL torque
            // 100 and supply 400 give 200. From 120 with gradient 40, the result is 2.0001.
            var targetVoltage = Math.Sqrt(LoadTorqueValueAt(targetSpeed) / motor.DOLTorqueOverSpeedCurve.GetYValue(targetSpeed)) * model.Supply.Voltage;

            // A non-positive gradient gives 0 and so returns 0.0001; a ramp already past the
            // target voltage returns exactly 0.
            var minRequiredTimeToTargetSpeed = model.VoltageGradient > 0 ? (targetVoltage - currentVoltage) / model.VoltageGradient : 0;

            return minRequiredTimeToTargetSpeed < 0 ? 0 : minRequiredTimeToTargetSpeed + IterationThreshold;
        }


        private double RefineEstimatedTime(double initialSpeed, double targetSpeed, double initialVoltage, double previousEstimation)
        {
            var voltageAtTargetSpeed = initialVoltage + (previousEstimation * model.VoltageGradient);

            var torqueMarginAtInitialSpeed = CalculateSostTorqueAtPoint(initialSpeed, initialVoltage) - LoadTorqueValueAt(initialSpeed);

            var torqueMarginAtTargetSpeed = CalculateSostTorqueAtPoint(targetSpeed, voltageAtTargetSpeed) - LoadTorqueValueAt(targetSpeed);

            // A non-positive margin at the start or a negative one at the target means no
            // acceleration, and -1 signals that to the caller.
            if (torqueMarginAtInitialSpeed <= 0 || torqueMarginAtTargetSpeed.IsSmallerThan(0, 2))
            {
                return -1;
            }

            var torqueMarginAverage = (torqueMarginAtInitialSpeed + torqueMarginAtTargetSpeed) / 2.0;

            var deltaSpeed = targetSpeed - initialSpeed;

            // Computes the time from the average accelerating torque. Example: SumCoefficient 0.5,
            // a speed step of 100 and margins of 10 and 30 give 0.5 × 100 / 20 = 2.5.
            return (model.SumCoefficient * deltaSpeed) / torqueMarginAverage;
        }

        private double CalculateCurrentAtPoint(double speed, double currentVoltage)
        {
            return motor.DOLCurrentOverSpeedCurve.GetYValue(speed) * CalculateVoltageRatioAtPoint(currentVoltage);
        }

        private double CalculateSostTorqueAtPoint(double speed, double currentVoltage)
        {
            var dolCurrent = motor.DOLCurrentOverSpeedCurve.GetYValue(speed);

            var resultantCurrent = CalculateCurrentAtPoint(speed, currentVoltage);

            var dolTorque = motor.DOLTorqueOverSpeedCurve.GetYValue(speed);

            // Example: DOL current 600 and DOL torque 100 at ratio 0.5 give a current of 300 and a
            // torque of 25. A cap of 250 lowers the torque to 100 × (250/600)² ≈ 17.4.
            var sostCurrent = Math.Min(resultantCurrent, maxSoftStarterCurrent);

            return CalculateSostTorqueAtPointWrtCurrent(dolCurrent, sostCurrent, dolTorque);
        }

        private double CalculateVoltageRatioAtPoint(double currentVoltage)
        {
            // Voltages at or above the supply count as ratio 1, so the ramp never raises current
            // or torque beyond the DOL values.
            return currentVoltage < model.Supply.Voltage ? currentVoltage/model.Supply.Voltage : 1.0;
        }

        private double CalculateSostTorqueAtPointWrtCurrent(double dolCurrentValue, double sostCurrent, double dolTorqueValue)
        {
            // A zero or negative DOL current returns the DOL torque unscaled, which avoids a
            // division by zero.
            return dolCurrentValue > 0
                ? dolTorqueValue * Math.Pow(sostCurrent / dolCurrentValue, 2)
                : dolTorqueValue;
        }

        private double CalculateCurrentVoltage(double prevVoltage, double prevStepDuration)
        {
            return prevVoltage + model.VoltageGradient * prevStepDuration;
        }

        private void SetRealStartingTime(CalculationResult calcResult)
        {
            if (motorStarts)
            {
                RefineTimeValues(calcResult);
                calcResult.RealStartingTime = calcResult.TimeValues.Sum();
            }
            else
            {
                AddNotificationIntoModel(NotificationMessage.MotorNoStart);
                calcResult.RealStartingTime = double.NaN;
            }
        }

        private void RefineTimeValues(CalculationResult calcResult)
        {
            // Steps below the breakdown index receive 1.5 spread evenly on top of their computed
            // times, and steps from the index on are replaced by equal shares of 0.5. Example:
            // with 10 steps and index 4, each of the first four gains 0.375 and the other six
            // become about 0.0833.
            int breakdownIndex = motor.FindTorqueCurveBreakdownIndex();
            if (breakdownIndex == -1)
            {
                breakdownIndex = motor.DOLTorqueOverSpeedCurve.Points.Where(p => p.XValue < motor.GetAbsBreakdownSpeedForCalculation()).Count();
            }

            for (int i = 0; i < breakdownIndex; i++)
            {
                calcResult.TimeValues[i] += 1.50 / breakdownIndex;
            }

            for (int i = breakdownIndex; i < calcResult.TimeValues.Count; i++)
            {
                calcResult.TimeValues[i] = 0.50 / (calcResult.TimeValues.Count - breakdownIndex);
            }
        }

        private void CheckCalculationStatusFor3RW30()
        {
            // All three conditions must hold. A NaN real starting time fails the first one, so no
            // notification follows.
            var realTimeExceedsStartingTime = result.RealStartingTime - model.StartingTime > TimeTolerance;

            var startingTimeIsLessThan20 =
                model.GetScaledValue(s => s.StartingTime) < 20;

            var motorRatedCurrentAtMost106 = model.Motor.GetScaledValue(s => s.RatedCurrent) <= 106;

            if (realTimeExceedsStartingTime && startingTimeIsLessThan20 && motorRatedCurrentAtMost106)
            {
                AddNotificationIntoModel(NotificationMessage.CanNotCalculateFor3RW30);
            }
        }
    }

}
