/*
 * First calibrates the model with no starter. Then builds the seven-entry settings array by asking
 * the injected settings in list order, one setting per slot. The list must hold at least seven
 * settings, and any further entries are never asked.
 */
namespace RALRANOR_3RW.Model.SoftStarterRecommendedSettings
{
    using System.Collections.Generic;

    public class RecommendSoftStarterSettingsService : IRecommendSoftStarterSettingsService
    {
        private readonly IList<RecommendedSetting> recommendedSettings;

        public RecommendSoftStarterSettingsService(IList<RecommendedSetting> settingList)
        {
            this.recommendedSettings = settingList;
        }

        public string[] GetSettings(SoftStarter selectedStarter, CalculationModel model)
        {
            string[] scopedSettings = new string[7] {"", "", "", "", "", "", ""};

            model.CalibrateCalculationWith(null);

            for (int i = 0; i < scopedSettings.Length; i++)
            {
                scopedSettings[i] = recommendedSettings[i].GetRecommendedSetting(selectedStarter, model);
            }

            return scopedSettings;
        }
    }
}
