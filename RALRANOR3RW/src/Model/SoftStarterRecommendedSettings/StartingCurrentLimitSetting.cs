/*
 * Recommends the starting current limit. For voltage ramp, it returns a fixed text per family. For
 * current limiting, it takes the model's scaled SOSTRelStartingCurrent, rounds it up to a multiple
 * of 0.5 and caps it at a family-specific ceiling; for SoftStarterFamily._3RW44 that ceiling
 * depends on the starter size. SoftStarterFamily._3RW30 gets empty text in both cases.
 */
namespace RALRANOR_3RW.Model.SoftStarterRecommendedSettings
{
    using System;
    using System.Linq;
    using Helpers;

    public class StartingCurrentLimitSetting : RecommendedSetting
    {
        private const string SettingMax = "max";
        public const string SettingDeactivated = "Deactivated_Description";

        protected override string VoltageRampSetting()
        {
            switch (starterInstance.Family)
            {
                case SoftStarterFamily._3RW30:
                    return "";
                case SoftStarterFamily._3RW40:
                case SoftStarterFamily._3RW51:
                case SoftStarterFamily._3RW52:
                case SoftStarterFamily._3RW50:
                    return SettingMax;
                case SoftStarterFamily._3RW44:
                case SoftStarterFamily._3RW55:
                case SoftStarterFamily._3RW5F:
                    return SettingDeactivated;
            }
            // Family values not listed in the switch throw ArgumentOutOfRangeException.
            throw new ArgumentOutOfRangeException();
        }

        protected override string CurrentLimitingSetting()
        {
            switch (starterInstance.Family)
            {
                case SoftStarterFamily._3RW30:
                    return "";
                case SoftStarterFamily._3RW40:
                case SoftStarterFamily._3RW44:
                case SoftStarterFamily._3RW51:
                case SoftStarterFamily._3RW52:
                case SoftStarterFamily._3RW50:
                case SoftStarterFamily._3RW55:
                case SoftStarterFamily._3RW5F:
                    var sostStartingCurrentRelativeAdjusted = calcModel.GetScaledValue(s => s.SOSTRelStartingCurrent);
                    return RoundStartingCurrentLimit(sostStartingCurrentRelativeAdjusted);
            }
            throw new ArgumentOutOfRangeException();
        }

        private string RoundStartingCurrentLimit(double value)
        {
            // Example: 4.3 rounds up to 4.5. For SoftStarterFamily._3RW40, 5.2 rounds up to 5.5
            // and is then capped at 5. Because the cap is applied after rounding, the result never
            // exceeds the family ceiling.
            var rounded = RoundToNextMultipleOf(0.5, value);
            return Math.Min(UpperStartingCurrentLimit(), rounded).ToStringCultureSpecific();
        }

        private double UpperStartingCurrentLimit()
        {
            switch (starterInstance.Family)
            {
                case SoftStarterFamily._3RW30:
                       // Not reached from CurrentLimitingSetting, which returns early for this
                       // family.
                       throw new ArgumentOutOfRangeException();
                case SoftStarterFamily._3RW40:
                   return 5;
                case SoftStarterFamily._3RW44:
                    return UpperStartingCurrentLimitFor3RW44Family(starterInstance.Size);
                case SoftStarterFamily._3RW51:
                case SoftStarterFamily._3RW52:
                case SoftStarterFamily._3RW50:
                    return 7;
                case SoftStarterFamily._3RW55:
                case SoftStarterFamily._3RW5F:
                    return 8;
            }
            throw new ArgumentOutOfRangeException();
        }

        private double UpperStartingCurrentLimitFor3RW44Family(int starterSize)
        {
            // Sizes fall into three bands, each with its own ceiling. A size outside every band,
            // including one between bands, throws with the parameter name.
            if (starterSize >= Constants.StarterSize22 && starterSize <= Constants.StarterSize47)
            {
                return 5.5;
            }

            if (starterSize >= Constants.StarterSize53 && starterSize <= Constants.StarterSize57)
            {
                return 5;
            }

            if (starterSize >= Constants.StarterSize58 && starterSize <= Constants.StarterSize66)
            {
                return 4.5;
            }

            throw new ArgumentOutOfRangeException(nameof(starterSize));
        }
    }
}
