/*
 * Current limiting recommends a fixed starting time of 2 for every family except
 * SoftStarterFamily._3RW30, which gets empty text. Voltage ramp recommends the model's scaled
 * StartingTime for every family, 3RW30 included.
 */
namespace RALRANOR_3RW.Model.SoftStarterRecommendedSettings
{
    using Helpers;

    public class StartingTimeSetting : RecommendedSetting
    {
        private const int RecommendedStartingTimeSettingForCurrentLimiting = 2;

        protected override string CurrentLimitingSetting()
        {
            if (starterInstance.Family == SoftStarterFamily._3RW30)
            {
                return "";
            }
            return RecommendedStartingTimeSettingForCurrentLimiting.ToString();
        }

        protected override string VoltageRampSetting()
        {
            var startingTime = calcModel.GetScaledValue(s => s.StartingTime);
            return startingTime.ToStringCultureSpecific();
        }
    }
}
