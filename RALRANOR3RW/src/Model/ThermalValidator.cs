using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model.ThermalData;

using static RALRANOR_3RW.Helpers.ThermalLogger;

namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Provides the services for the thermal validation of soft starter
    /// </summary>
    /// <remarks>
    /// To ensure that extremely long starting conditions do not come close to the added 
    /// starting time of the mechanical load, the current curve is "occupied" with the consot rated
    /// to be compared with the thermal capacity of the starter
    /// </remarks>
    public class ThermalValidator : IThermalValidator
    {
        /// <summary>
        /// This caps the upper bound of the search for starts per hour, and it caps nothing else.
        /// </summary>
        private const int StartsPerHourLimit = 200;

        private readonly RALRANOR_3RW.Model.ThermalData.IThermalDllInvoker thermalInvoker;

        /// <summary>
        /// lpiv and rbal are rebuilt by PopulateDataStructures before each validation. resultStruct
        /// and visualization are overwritten by every DLL call, so after a search they hold the
        /// result of the last count tried, not of the maximum.
        /// </summary>
        private RALRANOR_3RW.Model.ThermalData.lastsp_phas_iv lpiv;
        private RALRANOR_3RW.Model.ThermalData.rb_allg_2 rbal;

        private List<Tuple<double, double>> currentOverTime;
        private readonly Collection<Tuple<double, double>> softStartCycleData;
        private RALRANOR_3RW.Model.ThermalData.ausgabe resultStruct;
        private RALRANOR_3RW.Model.ThermalData.visualization_data visualization;
        private OverloadClassType overloadClassExpected;
        private CalculationModel model;
        private double rampDownTime;

        public double ResultCode => resultStruct.ResultCode;

        /// <summary>
        /// The constructor 
        /// </summary>
        public ThermalValidator(RALRANOR_3RW.Model.ThermalData.IThermalDllInvoker invoker)
        {
            thermalInvoker = invoker;
            lpiv = new RALRANOR_3RW.Model.ThermalData.lastsp_phas_iv();
            rbal = new RALRANOR_3RW.Model.ThermalData.rb_allg_2();
            currentOverTime = new List<Tuple<double, double>>();
            softStartCycleData = new Collection<Tuple<double, double>>();
            resultStruct = new RALRANOR_3RW.Model.ThermalData.ausgabe();
            visualization = new RALRANOR_3RW.Model.ThermalData.visualization_data();
        }

        /// <summary>
        /// Checks whether the starter with the configurations passed has thermal withstand for acceleration; in case of positive result,
        /// it searches for the maximum number of starts per hour supported at the specified time.
        /// </summary>
        /// <param name="calculationModel">The instance of calculation.</param>
        /// <param name="starter">The instance of starter.</param>
        /// <param name="rampDownTimeEstimated">The ramp down time already calculated.</param>
        /// <param name="expectedOverloadClass">The starter overload class that is expected to be obtained after the thermal validation. Important if the user chose motor overload functionality.</param>
        public bool ValidateAndSearchForMaximum(
            CalculationModel calculationModel, SoftStarter starter, double rampDownTimeEstimated, OverloadClassType expectedOverloadClass = OverloadClassType.Class_OFF)
        {
            this.rampDownTime = rampDownTimeEstimated;
            this.model = calculationModel;
            // The model is calibrated before the validity check, because the check reads
            // model.RealStartingTime.
            ConfigureCalculator(starter);
            if (IsModelInvalid(starter))
            {
                return false;
            }
            // A minimum below 1 would make PopulateSoftStartCycleData divide 3600 by zero.
            // IsModelInvalid already rejects values of 0 or less, so this is a second guard.
            int min = starter.MinimumStartsPerHour < 1 ? 1 : starter.MinimumStartsPerHour;
            this.overloadClassExpected = expectedOverloadClass;
            // The expected class is set before PopulateDataStructures and before the first
            // validation, because EvaluateDllResult reads it.
            PopulateDataStructures(starter);

            if (ValidateStarterForStartsPerHour(starter, min))
            {
                // When no class is required and motor overload protection is on, the class reached
                // at the minimum count becomes the limit. Higher counts must then not need a
                // higher class.
                if (expectedOverloadClass == OverloadClassType.Class_OFF)
                {
                    if (starter.AdditionalFunctions.MotorOverloadProtection)
                    {
                        this.overloadClassExpected = resultStruct.OverloadClass;
                    }
                }
                // This searches between the minimum and the count that the on-period allows. The
                // minimum has already passed, so if the search returns 0 the minimum is kept.
                int max = FindMaximumStartsPerHourInRange(starter, min, ExpectedNumberOfStartsPerHour(starter));
                starter.MaxNumStartsPerHour = max > 0 ? max : min;
                SetOverloadClassType(starter);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Validates the starter for a specific cycle condition.
        /// </summary>
        /// <param name="calculationModel">The instance of calculation.</param>
        /// <param name="starter">The starter.</param>
        /// <param name="startsPerHour">Number of starts needed to be validated.</param>
        /// <param name="rampDownTimeEstimated">The ramp down time already calculated.</param>
        public bool Validate(CalculationModel calculationModel, SoftStarter starter, int startsPerHour, double rampDownTimeEstimated)
        {
            rampDownTime = rampDownTimeEstimated;
            model = calculationModel;
            ConfigureCalculator(starter);
            if (IsModelInvalid(starter))
            {
                return false;
            }
            // This resets any class limit left from an earlier ValidateAndSearchForMaximum, so
            // here only the DLL's own success decides.
            overloadClassExpected = OverloadClassType.Class_OFF;
            PopulateDataStructures(starter);
            return ValidateStarterForStartsPerHour(starter, startsPerHour);
        }

        private int ExpectedNumberOfStartsPerHour(SoftStarter starter)
        {
            // This is the number of starts whose starting time fits in the on-period of one hour.
            // For example, OnPeriod 50 with RealStartingTime 10 s gives 3600 × 0.5 / 10 = 180. It
            // is capped at 200.
            int value = (int)DoubleExtensions.RoundAwayFromZero(3600 * (starter.OnPeriod / 100d) / model.RealStartingTime, 0);
            return value > StartsPerHourLimit ? StartsPerHourLimit : value;
        }
        private bool IsModelInvalid(SoftStarter starter)
        {
            bool simulationTimeInvalid = model.RealStartingTime <= 0 || double.IsNaN(model.RealStartingTime);
            bool onPeriodIsZero = starter.OnPeriod <= 0;
            bool minimumStartPerHourIsZero = starter.MinimumStartsPerHour <= 0;
            // This is below 1 when a single start does not fit in the on-period. For example,
            // OnPeriod 0.1 with 10 s gives 0.36, which rounds to 0.
            bool maxNumStartsPerHourIsOutOfRange = ExpectedNumberOfStartsPerHour(starter) < 1;
            return simulationTimeInvalid || onPeriodIsZero || minimumStartPerHourIsZero || maxNumStartsPerHourIsOutOfRange;
        }
        private void ConfigureCalculator(SoftStarter starter)
        {
            model.CalibrateCalculationWith(starter);
        }
        /// <summary>
        /// Binary search for the maximum number of starts in range.
        /// </summary>
        /// <param name="starter">The instance of starter.</param>
        /// <param name="min">Minimum value of starts per hour.</param>
        /// <param name="max">Maximum value of starts per hour.</param>
        private int FindMaximumStartsPerHourInRange(SoftStarter starter, int min, int max)
        {
            // The search assumes that once a count fails, every higher count also fails. It
            // returns 0 only when both ends fail.
            if (max - min <= 1)
            {
                if (ValidateStarterForStartsPerHour(starter, max))
                {
                    return max;
                }
                return ValidateStarterForStartsPerHour(starter, min) ? min : 0;
            }

            // The lower half keeps median as its upper bound, because median failed only as a
            // candidate. The next call retests both ends.
            int median = Convert.ToInt32(Math.Floor((max + min) / 2.0d));
            return ValidateStarterForStartsPerHour(starter, median) ? FindMaximumStartsPerHourInRange(starter, median, max) : FindMaximumStartsPerHourInRange(starter, min, median);
        }

        private IEnumerable<Tuple<double, double>> ConcatenateCurrentValues()
        {
            return currentOverTime.Concat(softStartCycleData);
        }
        private bool ValidateStarterForStartsPerHour(SoftStarter starter, int startsPerHour)
        {
            PopulateSoftStartCycleData(starter, startsPerHour);
            InitializeLogging();
            // The DLL receives the start curve followed by the rest of the cycle. Both lists must
            // be filled before this call.
            thermalInvoker.CallThermalDll(starter, ConcatenateCurrentValues(), lpiv, rbal, ref resultStruct, ref visualization);
            LogStarterForStartsPerHour(starter, startsPerHour);
            return EvaluateDllResult(resultStruct);
        }

        private void InitializeLogging()
        {
            if (Logger == null || !Logger.IsVisualizationSerializationEnabled)
            {
                visualization.generate_visualization = false;
                return;
            }
            visualization.generate_visualization = true;
        }
        private void LogStarterForStartsPerHour(SoftStarter starter, int startsPerHour)
        {
            switch (starter.Family)
            {
                case SoftStarterFamily._3RW30:
                    // A fresh visualization_data goes into the container, while the shared
                    // visualization is passed by reference for Log to use. The cast must match the
                    // family, or it throws. Families not listed are not logged.
                    Log(new ParameterContainerFor3RW30(ConcatenateCurrentValues(), lpiv, rbal, (ThermalData3RW30)starter.ThermalDetails, resultStruct, new visualization_data()), starter, startsPerHour, ref visualization);
                    break;
                case SoftStarterFamily._3RW40:
                case SoftStarterFamily._3RW44:
                    Log(new ParameterContainerFor3RW40_44(ConcatenateCurrentValues(), lpiv, rbal, (ThermalData3RW4X)starter.ThermalDetails, resultStruct, new visualization_data()), starter, startsPerHour, ref visualization);
                    break;
                case SoftStarterFamily._3RW52:
                case SoftStarterFamily._3RW51:
                case SoftStarterFamily._3RW55:
                case SoftStarterFamily._3RW50:
                case SoftStarterFamily._3RW5F:
                    Log(new ParameterContainerFor3RW5x(ConcatenateCurrentValues(), lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, resultStruct, new visualization_data()), starter, startsPerHour, ref visualization);
                    break;
            }
        }

        private bool EvaluateDllResult(RALRANOR_3RW.Model.ThermalData.ausgabe result)
        {
            if (!result.IsSuccess)
            {
                return false;
            }
            // A class counts as a failure only when the DLL reports one above the expected class.
            // OFF and NotApplicable accept any class.
            return
                overloadClassExpected == OverloadClassType.Class_OFF || overloadClassExpected == OverloadClassType.Class_NotApplicable
                    ? true
                    : !(result.OverloadClass > overloadClassExpected);
        }

        /// <summary>
        /// Generates structures typed in unmanaged code to be used in the dll calls.
        /// </summary>
        /// <param name="starter">The instance of starter.</param>
        private void PopulateDataStructures(SoftStarter starter)
        {
            PopulateCurrentTimeValues(starter);
            // The peak current is scaled by √2 after the inside-delta factor. For example, a peak
            // of 100 with a factor of 1 gives about 141.4.
            double rmsMaximumCurrent = currentOverTime.Max(x => x.Item2) * Math.Sqrt(2);

            lpiv = lastsp_phas_iv.Generate(currentOverTime.Count, CountStoppingPhasePairs(starter), rmsMaximumCurrent);
            rbal = rb_allg_2.Generate(model, starter.IsInsideDelta, starter.AdditionalFunctions.MotorOverloadProtection,
                            starter.AdditionalFunctions.StoppingMode == StoppingMode.DCBraking || starter.AdditionalFunctions.StoppingMode == StoppingMode.DynamicBraking,
                            starter.Family == SoftStarterFamily._3RW51 || starter.AdditionalFunctions.ExternalBypassOperation);
        }

        /// <summary>
        /// Count Stopping Phases period types.
        /// </summary>
        /// <param name="starter">The instance of starter.</param>
        private int CountStoppingPhasePairs(SoftStarter starter)
        {
            if (!HasStoppingPhase(starter))
            {
                return 0;
            }
            if (starter.AdditionalFunctions.StoppingMode == StoppingMode.ReverseBraking)
            {
                // Reverse braking replays the whole start curve and then adds one stabilizing
                // segment. This gives Count + 1 pairs, which must match
                // PopulateSoftStartCycleData.
                return currentOverTime.Count + 1;
            }
            return 1;
        }

        private bool HasStoppingPhase(SoftStarter starter)
        {
            return starter.AdditionalFunctions.StoppingMode != StoppingMode.CoastDown;
        }

        /// <summary>
        /// Populates the current time values.
        /// </summary>
        /// <param name="starter">The instance of starter.</param>
        private void PopulateCurrentTimeValues(SoftStarter starter)
        {
            // The currents and time values are paired by Zip, so the shorter sequence sets the
            // number of points.
            IEnumerable<double> currentValues = model.SOSTCurrentOverSpeedCurvePartUsedInThermalValidation.Select(p => p.YValue / starter.InsideDeltaCurrentFactor);

            currentOverTime.Clear();
            currentOverTime.AddRange(model.TimeValues.Zip(currentValues, NewTuple));
        }

        private Tuple<double, double> NewTuple(double x, double y)
        {
            return new Tuple<double, double>(x, y);
        }

        /// <summary>
        /// Populates the soft start cycle data.
        /// </summary>
        /// <param name="starter">The instance of starter.</param>
        /// <param name="startsPerHour">The starts per hour.</param>
        private void PopulateSoftStartCycleData(SoftStarter starter, int startsPerHour)
        {
            softStartCycleData.Clear();

            // This is one full cycle at the given number of starts. For example, 10 starts gives
            // 360 s, and OnPeriod 50 gives 180 s on and 180 s off.
            double cycleSeconds = 3600.0 / startsPerHour;
            double onTimeInCycle = cycleSeconds * starter.OnPeriod / 100.0;
            double offTimeInCycle = cycleSeconds - onTimeInCycle;
            double stoppingTime = this.rampDownTime;
            // This is the operating time left after the start and stop. For example, 180 − 10 − 5
            // gives 165 s. If the start and stop exceed the on-time, the value is negative, and it
            // is passed on unchanged.
            double operatingTime = onTimeInCycle - model.RealStartingTime - stoppingTime;

            softStartCycleData.Add(new Tuple<double, double>(operatingTime, OperationalPhaseCurrent(starter)));
            if (HasStoppingPhase(starter))
            {
                if (starter.AdditionalFunctions.StoppingMode == StoppingMode.ReverseBraking)
                {
                    List<Tuple<double, double>> reversedCurrentOverTime = currentOverTime.ToList();
                    reversedCurrentOverTime.Reverse();
                    foreach (Tuple<double, double> item in reversedCurrentOverTime)
                    {
                        softStartCycleData.Add(item);
                    }
                    // Under reverse braking, ramp-down time is not used. The stop is the start
                    // curve played backwards, followed by the stabilizing time.
                    softStartCycleData.Add(new Tuple<double, double>(SoftStarterFilterer.stabilizingTime, OperationalPhaseCurrent(starter)));
                }
                else
                {
                    softStartCycleData.Add(new Tuple<double, double>(stoppingTime, OperationalPhaseCurrent(starter)));
                }
            }

            // The cooldown is added last with zero current. It closes the cycle so that the
            // segment durations add up to 3600 / startsPerHour.
            softStartCycleData.Add(new Tuple<double, double>(offTimeInCycle, 0));
        }

        private double OperationalPhaseCurrent(SoftStarter starter)
        {
            // The current is the lower of the operational and motor rated currents, scaled by the
            // service factor and converted to the starter's share of current when wired inside the
            // delta.
            return Math.Min(model.RatedCurrentOperational, model.Motor.RatedCurrent) * model.Motor.ServiceFactor / starter.InsideDeltaCurrentFactor;
        }
        private void SetOverloadClassType(SoftStarter starter)
        {
            if (model.simulationType == SimulationType.BasedOnLoadClass && overloadClassExpected == OverloadClassType.Class_30)
            {
                // In a load-class simulation that expects class 30, _3RW55 and _3RW5F are set to
                // class 30 directly. Every other family takes the class from the last DLL result.
                starter.OverloadClass = (starter.Family == SoftStarterFamily._3RW55 || starter.Family == SoftStarterFamily._3RW5F) ? OverloadClassType.Class_30 : resultStruct.OverloadClass;
            }
            else
            {
                starter.OverloadClass = starter.Family == SoftStarterFamily._3RW30 ? OverloadClassType.Class_NotApplicable : resultStruct.OverloadClass;
            }
        }
    }
}
