/*
 * Recommends a starting torque only for current limiting on SoftStarterFamily._3RW55 or _3RW5F
 * outside load-class simulation. The result is the torque catalog entry plus " %"; for example,
 * ConveyorBeltFull gives "100 %". Every other case, including an empty catalog entry, yields empty
 * text.
 */
namespace RALRANOR_3RW.Model.SoftStarterRecommendedSettings
{
    public class StartingTorqueSetting : RecommendedSetting
    {
        protected override string CurrentLimitingSetting()
        {
            if (calcModel.simulationType == SimulationType.BasedOnLoadClass)
            {
                return "";
            }

            if (starterInstance.Family != SoftStarterFamily._3RW55 && starterInstance.Family != SoftStarterFamily._3RW5F)
            {
                return "";
            }

            if (softStarter3RW55TorqueRecommendationsCatalog[calcModel.Load.LoadType] != "")
            {
                return $"{softStarter3RW55TorqueRecommendationsCatalog[calcModel.Load.LoadType]} %";
            }
            return "";
        }

        protected override string VoltageRampSetting()
        {
            return "";
        }
    }
}
