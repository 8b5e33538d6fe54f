/*
 * Recommends the motor's rated current, formatted by GetScaledValueAsString, for both calculator
 * types. SoftStarterFamily._3RW30 gets empty text; for every other family the value does not
 * depend on the starter.
 */
namespace RALRANOR_3RW.Model.SoftStarterRecommendedSettings
{
    public class RatedOperationalCurrentSetting : RecommendedSetting
    {
        protected override string CurrentLimitingSetting()
        {
            return RecommendedRatedCurrent();
        }

        protected override string VoltageRampSetting()
        {
            return RecommendedRatedCurrent();
        }

        private string RecommendedRatedCurrent()
        {
            if (starterInstance.Family == SoftStarterFamily._3RW30)
            {
                return "";
            }

            return calcModel.Motor.GetScaledValueAsString(s => s.RatedCurrent);
        }
    }
}
