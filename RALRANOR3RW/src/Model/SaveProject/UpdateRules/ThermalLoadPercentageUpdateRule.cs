/*
 * For saves of 01.01 to 01.05, copies the filterer's minimum starts per hour and on period onto
 * every filtered soft starter and onto the selected starter, converted to int. Only those two
 * values change, and the rule always returns NotificationMessage.Empty.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class ThermalLoadPercentageUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            return new[] { "01.01", "01.02", "01.03", "01.04", "01.05" }.Any(s => s == modelVersion);
        }

        protected override UpdateRule? OperateRule(SaveModel model)
        {
            return () =>
            {
                foreach (var starter in model.Filterer.FilteredSoftStarters)
                {
                    // If the filterer holds fractional values, Convert.ToInt32 rounds halves to
                    // the even neighbour (2.5 gives 2, 3.5 gives 4) and throws for values outside
                    // the int range.
                    starter.MinimumStartsPerHour = Convert.ToInt32(model.Filterer.MinimumStartsPerHour);
                    starter.OnPeriod = Convert.ToInt32(model.Filterer.OnPeriod);
                }

                // Skipped if no starter is selected.
                if (model.Filterer.SelectedSoftStarter != null)
                {
                    model.Filterer.SelectedSoftStarter.MinimumStartsPerHour = Convert.ToInt32(model.Filterer.MinimumStartsPerHour);
                    model.Filterer.SelectedSoftStarter.OnPeriod = Convert.ToInt32(model.Filterer.OnPeriod);
                }

                return NotificationMessage.Empty;
            };
        }
    }
}
