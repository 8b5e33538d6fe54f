/*
 * Applies to every save version and refreshes the soft starters stored in a save from the
 * repository's current data. When the rule runs, it updates each filtered starter and then the
 * selected one, matching each to exactly one repository starter by model, fan, inside-delta and
 * RbId. Starters whose model contains 3RW405, 3RW407 or 3RW44 are skipped. Each matched starter
 * gets new thermal details. Saves of 01.01 to 01.05 also get supported voltages, supply voltage,
 * model name and rated current definition.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class SoftStarterRefactorUpdateRule : SaveModelUpdateRule
    {
        private readonly Data.ISoftStarterRepository starterRepository;

        public SoftStarterRefactorUpdateRule(Data.ISoftStarterRepository repository)
        {
            this.starterRepository = repository;
        }

        protected override bool AppliesTo(string modelVersion) => true;

        protected override UpdateRule? OperateRule(SaveModel model)
        {
            return () =>
            {
                foreach (var starter in model.Filterer.FilteredSoftStarters)
                {
                    UpdateStarterInstance(starter, model.CalculationModel.Supply.Voltage, model.Version);
                }

                // The selected starter is handled separately from the filtered list; a null
                // selection reaches UpdateStarterInstance and is ignored there.
                UpdateStarterInstance(model.Filterer.SelectedSoftStarter, model.CalculationModel.Supply.Voltage, model.Version);

                return NotificationMessage.Empty;
            };
        }

        private void UpdateStarterInstance(SoftStarter starter, double supplyVoltage, string saveVersion)
        {
            if (starter is null)
            {
                return;
            }

            if (GetStarterModel(starter).Contains("3RW405") || GetStarterModel(starter).Contains("3RW407") || GetStarterModel(starter).Contains("3RW44"))
            {
                return;
            }

            // Single throws when no repository starter or more than one matches, which stops the
            // rule at that point.
            var newStarter = starterRepository.GetSoftStarters().Single(s => s.Model == GetStarterModel(starter) && s.HasAdditionalFan == starter.HasAdditionalFan && s.IsInsideDelta == starter.IsInsideDelta && s.RbId.Equals(starter.RbId));

            if (new[] { "01.01", "01.02", "01.03", "01.04", "01.05" }.Any(s => s == saveVersion))
            {
                // supportedVoltages is replaced before SetSupplyVoltage runs, so the voltage is
                // set against the repository's list.
                SetPrivateFieldValue(starter, "supportedVoltages", newStarter.SupportedVoltages);
                starter.SetSupplyVoltage(supplyVoltage);
                // Stores the model name as GetStarterModel derives it, which for a non-null
                // SANFTSTARTERINDEX is its first seven characters.
                SetPrivateFieldValue(starter, "model", GetStarterModel(starter));
                SetPrivateFieldValue(starter, "ratedCurrentDefinition", GetPrivateFieldValue(newStarter, "ratedCurrentDefinition"));
            }

            SetPrivateFieldValue(starter, "thermalDetails", GetPrivateFieldValue(newStarter, "thermalDetails"));
        }

        /// <summary>
        /// Prefers the public field SANFTSTARTERINDEX cut to seven characters and falls back to
        /// Model when that field holds null. The field must exist on SoftStarter, because
        /// GetFieldValue throws when it does not, and a value shorter than seven characters throws
        /// on the slice.
        /// </summary>
        private static string GetStarterModel(SoftStarter starter)
        {
            var model = GetFieldValue(starter, "SANFTSTARTERINDEX");
            if (model is not null)
            {
                return ((string)model)[..7];
            }

            return starter.Model;
        }
    }
}
