/*
 * Abstract base for start-up calculators. Calculate copies the model, motor and load from the
 * input and calls Reset before checking the parameters. If the checks fail it stops there, leaving
 * the fresh empty result that Reset produced; otherwise it runs the subclass Calculation.
 * Calibrate copies the same fields and runs Calibration, which does nothing by default. The three
 * fields are not serialized, so after deserialization LoadTorqueValueAt and validation need a
 * Calculate or Calibrate call first to set them again.
 */
using RALRANOR_3RW.Helpers;
using System;

namespace RALRANOR_3RW.Model
{
    [Serializable]
    public abstract class Calculator
    {
        [NonSerialized]
        protected CalculationModel model;

        [NonSerialized]
        protected Motor motor;

        [NonSerialized]
        protected Load load;

        public abstract CalculationResult Result { get; }
        /// <summary>
        /// Shared limit that subclasses compare against the real starting time after rounding it to
        /// two decimals.
        /// </summary>
        protected static double realStartingTimeUpperLimit = 360.0;
        public CalculatorType Type { get; protected set; }

        public virtual Curve GetSmoothedTorqueCurve()
        {
            return (Result.SOSTTorqueOverSpeedCurve);
        }

        protected abstract void Calculation();

        protected abstract void Reset();

        protected virtual void Calibration(SoftStarter starter)
        {
        }

        protected Calculator(CalculatorType type)
        {
            Type = type;
        }

        public void Calculate(CalculationModel inputModel)
        {
            SetPrivateFields(inputModel);

            // Reset runs before validation, so a rejected input leaves an empty result and not the
            // previous run's curves.
            Reset();

            if (!ValidateParametersToStartCalculation())
            {
                return;
            }

            Calculation();
        }

        public void Calibrate(CalculationModel inputModel, SoftStarter starter)
        {
            SetPrivateFields(inputModel);
            Calibration(starter);
        }

        private void SetPrivateFields(CalculationModel inputModel)
        {
            model = inputModel;
            motor = inputModel.Motor;
            load = inputModel.Load;
        }

        public double LoadTorqueValueAt(double motorSpeed)
        {
            // Converts speed to a percentage of rated speed, capped at 100. Example: speed 735
            // with rated 1470 gives 50. If the load curve gives 40 at 50%, the scale factor is 1
            // and rated torque is 200, the result is 40 × 1 × 200 / 100 = 80.
            double percentInputSpeed = motorSpeed * 100 / model.RatedSpeedOperational;
            percentInputSpeed = (percentInputSpeed > 100) ? 100 : percentInputSpeed;
            return (load.DOLTorqueOverSpeedCurve.GetYValue(percentInputSpeed) * load.TorqueScaleFactor * model.RatedTorqueOperational / 100.0);
        }

        protected void AddPointsIntoResultCurves(CalculationResult result, double speedAtPoint, double sostTorqueAtPoint, double sostCurrentAtPoint)
        {
            // Both curves get a point at the same speed, so they stay paired point for point.
            result.SOSTCurrentOverSpeedCurve.AddPoint(new CurvePoint(speedAtPoint, sostCurrentAtPoint));
            result.SOSTTorqueOverSpeedCurve.AddPoint(new CurvePoint(speedAtPoint, sostTorqueAtPoint));
        }

        protected bool ValidateParametersToStartCalculation()
        {
            // A NaN rated torque also blocks the calculation, because every load torque is derived
            // from it.
            if (model.HasNotifications || double.IsNaN(model.RatedTorqueOperational))
            {
                return false;
            }

            if (motor.HasNotifications)
            {
                return false;
            }

            // Load notifications only matter when the simulation uses the load type; the
            // load-class path does not read the load's own settings.
            if ((model.simulationType == SimulationType.BasedOnLoadType) && (load.HasNotifications))
            {
                return false;
            }

            // The load-class simulation needs a concrete class, so "not applicable" rejects the
            // run.
            if ((model.simulationType == SimulationType.BasedOnLoadClass) &&
                (model.LoadClass == ReducedOverLoadClassType.Class_NotApplicable))
            {
                return false;
            }

            return true;
        }
    }
}
