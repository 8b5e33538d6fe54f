/*
 * Models a soft start whose current is capped at the model's absolute starting current, with
 * torque scaled by the square of that cap. Calculation branches on the simulation type. For a load
 * class it builds the curves and splits the user's starting time into shrinking steps. For a load
 * type it adds up time steps from acceleration torque. If the motor then fails to start with an
 * automatic current setting, it tries the upper current limit and searches upward for the lowest
 * current that works. Reset must run before each pass because the passes append to the shared
 * result and change model properties.
 */
using System;
using System.Linq;
using RALRANOR_3RW.Helpers;

namespace RALRANOR_3RW.Model
{
    [Serializable]
    public class CurrentLimitingCalculator : Calculator
    {
        /// <summary>
        /// Replaced by every Reset; the calculation passes write into this object instead of
        /// returning a new one.
        /// </summary>
        private CalculationResult result;

        public override CalculationResult Result
        {
            get
            {
                return (result);
            }
        }

        public CurrentLimitingCalculator() : base(CalculatorType.CurrentLimiting)
        {
        }

        protected override void Calculation()
        {
            switch (model.simulationType)
            {
                case SimulationType.BasedOnLoadClass:
                    DoTypeIICalculation(result);
                    CalculationLogger.Log(model);
                    break;

                case SimulationType.BasedOnLoadType:
                    DoCalculationForSimulationBasedOnLoadType();
                    break;

                default:
                    break;
            }
        }

        private void DoCalculationForSimulationBasedOnLoadType()
        {
            bool willMotorStart = true;

            // Keeps the current setting so it can be restored after the trial run at the upper
            // limit.
            double relStartingCurrent = model.GetScaledValue(x => x.SOSTRelStartingCurrent);

            DoTypeICalculation(result, ref willMotorStart);

            CalculationLogger.Log(model);

            // Rounding away from zero to two decimals: 360.004 gives 360.00, which does not count,
            // and 360.005 gives 360.01, which exceeds the limit.
            bool isRealStartingTimeGreaterThan360 = (result.RealStartingTime.RoundAwayFromZero(2) > realStartingTimeUpperLimit);

            // A manually set current is never changed; the user only gets a notification, and the
            // long starting time stays in the result.
            if (willMotorStart && model.relStartingCurrentIsAdjustedManualy && isRealStartingTimeGreaterThan360)
            {
                model.AddNotification(NotificationMessage.RealStartingTimeGreaterThan360S);
                return;
            }

            if (!willMotorStart && model.relStartingCurrentIsAdjustedManualy)
            {
                model.AddNotification(NotificationMessage.MotorNoStart);
                result.RealStartingTime = double.NaN;
                return;
            }

            // Automatic mode: Reset clears the failed pass, then one trial runs at the highest
            // allowed current to check whether any setting can start the load.
            if (!willMotorStart && !model.relStartingCurrentIsAdjustedManualy)
            {
                willMotorStart = true;
                Reset();
                double upperLimitRelStartingCurrent = model.GetUpperLimit(x => x.SOSTRelStartingCurrent);
                model.UpdateProperty(x => x.SOSTRelStartingCurrent, upperLimitRelStartingCurrent);
                DoTypeICalculation(result, ref willMotorStart);
                isRealStartingTimeGreaterThan360 = (result.RealStartingTime.RoundAwayFromZero(2) > realStartingTimeUpperLimit);
                // The original value is restored before the search, because
                // SetMinimumRelStartingCurrentToStartLoad starts counting up from the current
                // model value.
                model.UpdateProperty(x => x.SOSTRelStartingCurrent, relStartingCurrent);

                // If even the upper limit fails or is too slow, the result of that trial pass is
                // kept and no adjustment is reported.
                if (willMotorStart && !isRealStartingTimeGreaterThan360)
                {
                    SetMinimumRelStartingCurrentToStartLoad();
                    model.AddNotification(NotificationMessage.RelStartingCurrentAutoAdjusted);
                    CalculationLogger.Log(model);
                }
            }
        }

        private void DoTypeICalculation(CalculationResult calculationResult, ref bool willMotorStart)
        {
            // Each point of the torque curve is one speed sample. The current at that speed is
            // looked up from the current curve by speed, not by index.
            for (int index = 0; index < motor.DOLTorqueOverSpeedCurve.Points.Count(); index++)
            {
                double motorSpeedAtIndexPoint = motor.DOLTorqueOverSpeedCurve[index].XValue;
                double dolCurrent = motor.DOLCurrentOverSpeedCurve.GetYValue(motorSpeedAtIndexPoint);
                double dolTorque = motor.DOLTorqueOverSpeedCurve[index].YValue;
                double presentCurrent = CalculatePresentCurrent(dolCurrent);
                double sostTorque = CalculateSostTorqueAtPoint(dolCurrent, dolTorque);
                double loadTorque = LoadTorqueValueAt(motorSpeedAtIndexPoint);
                double sostAccTorque = sostTorque - loadTorque;

                // Only points below rated speed (checked to nine digits) open a time segment to
                // the next point. Such a point therefore needs a following point. From here the
                // current curve is read by the same index, so both curves must share point order.
                if (DecimalDigitPrecision.Nine.FirstValueIsSmaller(motorSpeedAtIndexPoint, model.RatedSpeedOperational))
                {
                    // A single point with negative acceleration torque marks a failed start. The
                    // loop still runs to the end, so the curves and summed time cover every point.
                    if (CheckIfMotorStarts(sostAccTorque) == false)
                    {
                        willMotorStart = false;
                    }

                    double nextMotorSpeedAtPoint = motor.DOLTorqueOverSpeedCurve[index + 1].XValue;
                    double nextDolTorque = motor.DOLTorqueOverSpeedCurve[index + 1].YValue;
                    double nextDolCurrent = motor.DOLCurrentOverSpeedCurve[index + 1].YValue;

                    // A segment that passes rated speed is cut off at rated speed, using rated
                    // torque and current, and the rated point is also added to the result curves.
                    if (nextMotorSpeedAtPoint > model.RatedSpeedOperational)
                    {
                        nextMotorSpeedAtPoint = model.RatedSpeedOperational;
                        nextDolTorque = model.RatedTorqueOperational;
                        nextDolCurrent = model.RatedCurrentOperational;
                        AddPointsIntoResultCurves(calculationResult, model.RatedSpeedOperational, model.RatedTorqueOperational, model.RatedCurrentOperational);
                    }

                    double timeValue = EstimateAdditionalTime(motorSpeedAtIndexPoint, nextMotorSpeedAtPoint, dolCurrent, nextDolCurrent, dolTorque, nextDolTorque);
                    calculationResult.TimeValues.Add(timeValue);
                }
                AddPointsIntoResultCurves(calculationResult, motorSpeedAtIndexPoint, sostTorque, presentCurrent);
            }
            // The real starting time is the sum of all segment times, for example steps 1.0, 0.8
            // and 1.2 give 3.0.
            calculationResult.RealStartingTime = calculationResult.TimeValues.Sum();
        }

        private void DoTypeIICalculation(CalculationResult calculationResult)
        {
            int timeStepCountI = 0;
            for (int index = 0; index < motor.DOLTorqueOverSpeedCurve.Points.Count(); index++)
            {
                double motorSpeedAtIndexPoint = motor.DOLTorqueOverSpeedCurve[index].XValue;
                double dolCurrent = motor.DOLCurrentOverSpeedCurve.GetYValue(motorSpeedAtIndexPoint);
                double dolTorque = motor.DOLTorqueOverSpeedCurve[index].YValue;
                double presentCurrent = CalculatePresentCurrent(dolCurrent);
                double sostTorque = CalculateSostTorqueAtPoint(dolCurrent, dolTorque);
                double loadTorque = LoadTorqueValueAt(motorSpeedAtIndexPoint);

                if (DecimalDigitPrecision.Nine.FirstValueIsSmaller(motorSpeedAtIndexPoint, model.RatedSpeedOperational))
                {
                    double nextMotorSpeedAtPoint = motor.DOLTorqueOverSpeedCurve[index + 1].XValue;
                    double nextDolTorque = motor.DOLTorqueOverSpeedCurve[index + 1].YValue;
                    double nextDolCurrent = motor.DOLCurrentOverSpeedCurve[index + 1].YValue;

                    if (nextMotorSpeedAtPoint > model.RatedSpeedOperational)
                    {
                        AddPointsIntoResultCurves(calculationResult, model.RatedSpeedOperational, model.RatedTorqueOperational, model.RatedCurrentOperational);
                    }

                    timeStepCountI++;
                }
                AddPointsIntoResultCurves(calculationResult, motorSpeedAtIndexPoint, sostTorque, presentCurrent);
            }
            // Exponential mode is the one this path uses.
            GenerateTimeValues(calculationResult,timeStepCountI, TimeStepGeneratingModel.exponential);
        }

        private enum TimeStepGeneratingModel { flatLine, linear, exponential };

        private void GenerateTimeValues(CalculationResult calculationResult, int timeStepCount, TimeStepGeneratingModel mode)
        {
            // In this mode the starting time comes from the user and is not calculated.
            calculationResult.RealStartingTime = model.RealStartingTimeFromUser;

            if (mode == TimeStepGeneratingModel.exponential)
            {
                // Geometric steps with ratio 0.9 are chosen so they sum to the user's time.
                // Example: n = 3 and T = 10 give t0 = 0.1 / 0.271 × 10 ≈ 3.690, then 3.321 and
                // 2.989, which add up to 10.0.
                double t0 =  ((0.9 - 1) / (Math.Pow(0.9, timeStepCount) - 1)) * model.RealStartingTimeFromUser;
                for (int i = 0; i < timeStepCount; i++)
                {
                    calculationResult.TimeValues.Add(t0);
                    t0 = 0.9 * t0;
                }
            }
            else if (mode == TimeStepGeneratingModel.linear)
            {
                double t0 = ((2 * model.RealStartingTimeFromUser / timeStepCount) - 0.005);
                double inc = ((0.005 - t0) / (timeStepCount - 1));

                for (int i = 0; i < timeStepCount; i++)
                {
                    calculationResult.TimeValues.Add(t0);
                    t0 = t0 + inc;
                }
            }
            else
            {
                for (int i = 0; i < timeStepCount; i++)
                {
                    calculationResult.TimeValues.Add(model.RealStartingTimeFromUser / timeStepCount);
                }
            }
        }

        private void SetMinimumRelStartingCurrentToStartLoad()
        {
            bool willMotorStart = false;
            double relStartingCurrent = model.GetScaledValue(x => x.SOSTRelStartingCurrent);
            bool isReStartTimeGreaterThan360;
            while (relStartingCurrent <= model.GetUpperLimit(x => x.SOSTRelStartingCurrent))
            {
                Reset();
                willMotorStart = true;
                model.UpdateProperty(x => x.SOSTRelStartingCurrent, relStartingCurrent);
                DoTypeICalculation(result, ref willMotorStart);
                isReStartTimeGreaterThan360 = (result.RealStartingTime.RoundAwayFromZero(2) > realStartingTimeUpperLimit);

                if ((willMotorStart) && (!isReStartTimeGreaterThan360))
                {
                    break;
                }
                relStartingCurrent += 0.01;
            }
        }

        /// <summary>
        /// Caps the current: a DOL current of 6.0 with a limit of 3.5 gives 3.5; currents at or
        /// below the cap pass through unchanged.
        /// </summary>
        private double CalculatePresentCurrent(double dolCurrentValue)
        {
            double sostAbsStartingCurrent = model.SOSTAbsStartingCurrent;
            if (dolCurrentValue > sostAbsStartingCurrent)
            {
                return sostAbsStartingCurrent;
            }
            return (dolCurrentValue);
        }

        private double CalculateCurrentRatioAtPoint(double dolCurrentValue)
        {
            return (CalculatePresentCurrent(dolCurrentValue) / dolCurrentValue);
        }

        private double CalculateSostTorqueAtPoint(double dolCurrentValue, double dolTorqueValue)
        {
            return (CalculateIdealSostTorque(dolCurrentValue, dolTorqueValue));
        }

        /// <summary>
        /// Torque falls with the square of the current ratio. Example: 3.5 / 6.0 ≈ 0.583, squared ≈
        /// 0.340, so a DOL torque of 2.0 becomes about 0.681. A current of zero or less returns the
        /// DOL torque, so the ratio never divides by zero.
        /// </summary>
        private double CalculateIdealSostTorque(double dolCurrentValue, double dolTorqueValue)
        {
            if (dolCurrentValue > 0)
            {
                return dolTorqueValue * Math.Pow(CalculateCurrentRatioAtPoint(dolCurrentValue), 2);
            }
            else
            {
                return (dolTorqueValue);
            }
        }

        /// <summary>
        /// Time for one segment uses the mean acceleration torque at its two ends. Example:
        /// SumCoefficient 0.5, speed step 100 and acceleration torques 40 and 60 give a mean of 50,
        /// so the time is 0.5 × 100 / 50 = 1.0.
        /// </summary>
        private double EstimateAdditionalTime(double currentSpeed, double nextSpeed, double dolCurrent, double dolNextCurrent, double dolTorque, double dolNextTorque)
        {
            double sostAccTorque = CalculateSostTorqueAtPoint(dolCurrent, dolTorque) - LoadTorqueValueAt(currentSpeed);
            double sostNextAccTorque = CalculateSostTorqueAtPoint(dolNextCurrent, dolNextTorque) - LoadTorqueValueAt(nextSpeed);
            double averageAccTorque = (sostAccTorque + sostNextAccTorque) / 2;
            double dSpeed = nextSpeed - currentSpeed;
            return ((model.SumCoefficient * dSpeed) / averageAccTorque);
        }

        private bool CheckIfMotorStarts(double sostAccTorqueAtPoint)
        {
            // Zero acceleration torque still counts as starting; only a negative value fails.
            if (sostAccTorqueAtPoint < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives a new, empty result and removes the three notifications this class can add, so a
        /// rerun does not keep old curves, time steps or messages.
        /// </summary>
        protected override void Reset()
        {
            result = new CalculationResult();
            model.RemoveNotification(NotificationMessage.MotorNoStartNotificationId, "");
            model.RemoveNotification(NotificationMessage.RealStartingTimeGreaterThan360SNotificationId, "");
            model.RemoveNotification(NotificationMessage.RelStartingCurrentAutoAdjustedNotificationId, "");
        }
    }
}
