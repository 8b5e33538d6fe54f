/*
 * Base class for one recommended setting. GetRecommendedSetting stores a clone of the chosen
 * starter and the model in protected fields. It then dispatches on the model's calculator type to
 * the current-limiting or voltage-ramp override, which reads those fields. The class also supplies
 * the shared torque catalog and a round-up helper to the subclasses.
 */
namespace RALRANOR_3RW.Model.SoftStarterRecommendedSettings
{
    using System;
    using System.Collections.Generic;

    public abstract class RecommendedSetting
    {
        protected CalculationModel calcModel;

        protected SoftStarter starterInstance;

        /// <summary>
        /// Holds a torque recommendation per LoadType; an empty entry means no recommendation, and
        /// subclasses branch on that. A LoadType missing from the dictionary makes the indexer
        /// throw KeyNotFoundException.
        /// </summary>
        protected readonly Dictionary<LoadType, string> softStarter3RW55TorqueRecommendationsCatalog = new Dictionary<LoadType, string>()
        {
                {LoadType.Pump, ""},
                {LoadType.HydraulicPump, ""},
                {LoadType.SmallVentilatorFanBlower, ""},
                {LoadType.LargeVentilatorFanBlower, "30"},
                {LoadType.MillEmpty, ""},
                {LoadType.MillFull, ""},
                {LoadType.CrusherEmpty, ""},
                {LoadType.CrusherFull, ""},
                {LoadType.CompressorClosedValve, "50"},
                {LoadType.Lathe, ""},
                {LoadType.ConveyorBeltEmpty, "70"},
                {LoadType.ConveyorBeltFull, "100"},
                {LoadType.Escalator, ""},
                {LoadType.Extruder, ""},
                {LoadType.CircularSaw, "30"},
                {LoadType.Bandsaw, "30"},
                {LoadType.RollerConveyor, "60"},
                {LoadType.ChainConveyor, ""},
                {LoadType.PressHydraulic, ""},
                {LoadType.AgitatorEmpty, ""},
                {LoadType.AgitatorFull, ""},
                {LoadType.DrillingMachine, ""},
                {LoadType.Calander, ""},
                {LoadType.CentrifugeEmpty, ""},
                {LoadType.CentrifugeFull, ""},
                {LoadType.Custom, ""},
                {LoadType.MillingMachine, ""},
        };

        protected abstract string CurrentLimitingSetting();

        protected abstract string VoltageRampSetting();

        public string GetRecommendedSetting(SoftStarter selectedStarter, CalculationModel model)
        {
            starterInstance = selectedStarter.Clone();
            calcModel = model;

            switch (calcModel.CalculatorType)
            {
                case CalculatorType.CurrentLimiting:
                    return CurrentLimitingSetting();
                case CalculatorType.VoltageRamp:
                    return VoltageRampSetting();
                // Any calculator type other than the two handled throws, so neither override runs
                // for it.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Rounds up to the next multiple. With baseFactor 0.5, a value of 3.2 gives ceiling(6.4) ×
        /// 0.5 = 3.5, while 3.0 stays 3.0.
        /// </summary>
        protected double RoundToNextMultipleOf(double baseFactor, double value)
        {
            return Math.Ceiling(value / baseFactor) * baseFactor;
        }
    }
}
