namespace RALRANOR_3RW.Model.SoftStarterRecommendedSettings
{
    public class LimitingTorqueSetting : RecommendedSetting
    {
        /// <summary>
        /// A 150 % current limit is recommended only for 3RW55/3RW5F, outside load-class simulation,
        /// and where the load has a torque recommendation.
        /// </summary>
        protected override string CurrentLimitingSetting()
        {
            if (calcModel.simulationType == SimulationType.BasedOnLoadClass)
            {
                return "";
            }

            if (starterInstance.Family != SoftStarterFamily._3RW55 &&
                starterInstance.Family != SoftStarterFamily._3RW5F)
            {
                return "";
            }

            if (softStarter3RW55TorqueRecommendationsCatalog[calcModel.Load.LoadType] != "")
            {
                return "150 %";
            }

            return "";
        }

        protected override string VoltageRampSetting()
        {
            return "";
        }
    }
}
