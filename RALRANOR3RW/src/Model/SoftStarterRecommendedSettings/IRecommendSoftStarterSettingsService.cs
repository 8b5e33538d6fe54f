/*
 * Turns a chosen soft starter and a calculation model into an array of setting strings.
 */
namespace RALRANOR_3RW.Model.SoftStarterRecommendedSettings
{
    public interface IRecommendSoftStarterSettingsService
    {
        string[] GetSettings(SoftStarter selectedStarter, CalculationModel model);
    }
}
