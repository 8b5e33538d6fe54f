/*
 * Recommends the starting voltage. Current limiting reads a per-load catalog. It returns empty
 * text in load-class simulation, and for SoftStarterFamily._3RW55 or _3RW5F when the torque
 * catalog has an entry; those starters get a torque recommendation instead. Voltage ramp uses the
 * model's scaled SOSTRelStartingVoltage, which is rounded and capped for some families.
 */
namespace RALRANOR_3RW.Model.SoftStarterRecommendedSettings
{
    using System;
    using System.Collections.Generic;
    using Helpers;

    public class StartingVoltageSetting : RecommendedSetting
    {
        /// <summary>
        /// Every LoadType looked up here needs an entry, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<LoadType, string> currentLimitingStartingVoltageRecommendationsCatalog = new Dictionary<LoadType, string>()
        {
            {LoadType.Pump, "40"},
            {LoadType.HydraulicPump, "40"},
            {LoadType.SmallVentilatorFanBlower, "40"},
            {LoadType.LargeVentilatorFanBlower, "40"},
            {LoadType.MillEmpty, "40"},
            {LoadType.MillFull, "50"},
            {LoadType.CrusherEmpty, "40"},
            {LoadType.CrusherFull, "50"},
            {LoadType.CompressorClosedValve, "50"},
            {LoadType.Lathe, "50"},
            {LoadType.ConveyorBeltEmpty, "60"},
            {LoadType.ConveyorBeltFull, "70"},
            {LoadType.Escalator, "50"},
            {LoadType.Extruder, "50"},
            {LoadType.CircularSaw, "50"},
            {LoadType.Bandsaw, "50"},
            {LoadType.RollerConveyor, "60"},
            {LoadType.ChainConveyor, "50"},
            {LoadType.PressHydraulic, "50"},
            {LoadType.AgitatorEmpty, "40"},
            {LoadType.AgitatorFull, "50"},
            {LoadType.DrillingMachine, "50"},
            {LoadType.Calander, "50"},
            {LoadType.CentrifugeEmpty, "40"},
            {LoadType.CentrifugeFull, "50"},
            {LoadType.Custom, "50"},
            {LoadType.MillingMachine, "40"},
        };

        private const int RecommendedStartingVoltageUpperLimit = 100;

        protected override string CurrentLimitingSetting()
        {
            if (calcModel.simulationType == SimulationType.BasedOnLoadClass)
            {
                return "";
            }

            if (starterInstance.Family == SoftStarterFamily._3RW55 || starterInstance.Family == SoftStarterFamily._3RW5F)
            {
                // Example: RollerConveyor has a torque entry of "60", so a 3RW55 gets empty text
                // here while a 3RW40 gets "60".
                if (softStarter3RW55TorqueRecommendationsCatalog[calcModel.Load.LoadType] != "")
                {
                    return "";
                }
            }
            return currentLimitingStartingVoltageRecommendationsCatalog[calcModel.Load.LoadType];
        }

        protected override string VoltageRampSetting()
        {
            var relativeStartingVoltage = calcModel.GetScaledValue(s => s.SOSTRelStartingVoltage);
            return RoundStartingVoltage(relativeStartingVoltage);
        }

        private string RoundStartingVoltage(double value)
        {
            switch (starterInstance.Family)
            {
                case SoftStarterFamily._3RW30:
                case SoftStarterFamily._3RW40:
                case SoftStarterFamily._3RW51:
                case SoftStarterFamily._3RW52:
                case SoftStarterFamily._3RW50:
                    // Rounds up to a multiple of 10 and caps at 100. For example, 43.2 becomes 50,
                    // 96 becomes 100, and 104 rounds to 110 and is capped to 100. The int cast
                    // loses nothing, because the rounded value is already whole.
                    return Math.Min((int)RoundToNextMultipleOf(10, value), RecommendedStartingVoltageUpperLimit).ToString();
                case SoftStarterFamily._3RW44:
                case SoftStarterFamily._3RW55:
                case SoftStarterFamily._3RW5F:
                    // These families get the scaled value unrounded and uncapped, formatted by
                    // ToStringCultureSpecific.
                    return value.ToStringCultureSpecific();
            }
            // Families not listed throw ArgumentOutOfRangeException.
            throw new ArgumentOutOfRangeException();
        }
    }
}
