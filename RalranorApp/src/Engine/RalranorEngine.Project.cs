using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.SaveProject.UpdateRules;
using RALRANOR_3RW.Presenter.Commands;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;

namespace Ralranor.Engine
{
    /// <summary>
    /// Projects, the language and the unit system: the project file view with its save and open
    /// commands, the state kept across a language change (saved before LanguageChangedEvent, taken
    /// up again by LoadState once the app has built a new engine), and the element
    /// "Engine.Language". An opened project (a file or the kept state) comes as ProjectOpened: the
    /// simulation goes on with the project's models.
    /// </summary>
    public sealed partial class RalranorEngine
    {
        private ProjectFileView projectFileView;
        private InputElementBase language;

        /// <summary>
        /// The view, the language element and the save commands are made once. The open commands
        /// are made at each start of a simulation, with the import services of its dialogs and
        /// with update rules of their own (a rule keeps what it found at its last run).
        /// </summary>
        partial void CreateProject()
        {
            if (projectFileView == null)
            {
                projectFileView = new ProjectFileView(this, userInteraction, applicationController, settings, () => visitablePresenters, ChangeMetricSystem);
                // The languages the program has texts in; the '&' of a menu accelerator is no use
                // to the page.
                language = new InputElementBase("Engine.Language", "select", false)
                {
                    Changed = ChangeLanguage,
                    Options = settings.AvailableLanguages.Select(l => new KeyValuePair<string, string>(l.Key, l.Value.Replace("&", ""))).ToArray()
                };
                Register(language);

                // SaveFileCommand is a SaveStateCommand too, without a state: each key gets its
                // own instance.
                container.InjectInstance<ICommand<SaveFileCommandData>>(new SaveFileCommand(settings, projectFileView));
                container.InjectInstance<ICommand<SaveStateCommandData>>(new SaveStateCommand(settings, projectFileView, simulationState));
            }
            projectFileView.ActiveMetricSystem = settings.ActiveMetricSystem.Key.ToString();
            language.Value = settings.ActiveUILanguage.Key;

            // Likewise OpenSaveFileCommand is a LoadSavedStateCommand without a state.
            var motorImportService = container.GetInstance<IImportService<Motor>>();
            var loadImportService = container.GetInstance<IImportService<Load>>();
            var updateRules = CreateUpdateRules();
            container.InjectInstance<ICommand<OpenSaveFileCommandData>>(new OpenSaveFileCommand(settings, motorImportService, loadImportService, filters, maximizer, updateRules));
            container.InjectInstance<ICommand<LoadSavedStateCommandData>>(new LoadSavedStateCommand(settings, motorImportService, loadImportService, filters, maximizer, updateRules, simulationState));

            // After the data tab presenter, which takes the project's calculation model first.
            EventAggregator.Instance.Subscribe<ProjectOpened>(OnProjectOpened);
        }

        partial void LoadSavedState()
        {
            applicationController.Execute(new LoadSavedStateCommandData(projectFileView));
        }

        /// <summary>
        /// Every rule of a save version before this one. Those that bring a project's starters up
        /// to the catalogue and the motors up to the motor list read the repositories.
        /// </summary>
        private List<SaveModelUpdateRule> CreateUpdateRules()
        {
            return new List<SaveModelUpdateRule>
            {
                new SoftStarterRefactorUpdateRule(softStarterRepository),
                new SupplyVoltageChangeRule(),
                new TemperatureScaleRule(),
                new MomentOfInertiaUpdateRule(),
                new EfficiencyClassStringToEnumRule(),
                new MetricSystemLogicChangeUpdateRule(),
                new CalculationModelRefactorUpdateRule(),
                new LoadTypeUpdateRule(),
                new StoppingModeChangeRule(),
                new ThermalLoadPercentageUpdateRule(),
                new ReportHeaderDataUpdateRule(),
                new CustomMotorCurrentArrayUpdateRule(),
                new GarvotorMotorFromVersion2UpdateRule(siemensMotorRepository),
                new MotorOverloadProtectionUpdateRule(),
                new PlausibilityUpdateRule(),
                new DisplayConnectionCableUpdateRule(),
                new HMITypeUpdateRule(),
                new SoftStoppingUpdateRule(),
                new MultipleAccessorySelectionRule(),
                new CalculationUpdateRule(),
                new PumpCleaningIntenseUpdateRule(),
                new AtexCertificationUpdateRule(),
                new SelectionUpdateRule(),
                new LoadClassSimulationUpdateRule(),
                new Remove1LE77MotorsRule()
            };
        }

        /// <summary>
        /// The data tab presenter took the project's calculation model and view motor itself and
        /// stays; the other presenters are built anew on the project's models, as for a new
        /// simulation. The reset empties the charts and drops every subscription, so the data tab
        /// presenter subscribes again and takes the project once more: it draws its curves again,
        /// and the presenters built now learn the project's simulation type.
        /// </summary>
        private void OnProjectOpened(ProjectOpened opened)
        {
            var save = opened.SaveModel;
            ResetPresenters();
            calculationModel = save.CalculationModel;
            filterer = save.Filterer;
            reportHeaderData = save.ReportHeaderData;
            qualityModel = save.QualityModel;
            filterer.SubscribeToSimulationTypeChange();
            EventAggregator.Instance.Subscribe<FrequencyDoubleQueried>(dataTabPresenter.HandleFrequencyDoubleQueried);
            EventAggregator.Instance.Subscribe<ProjectOpened>(dataTabPresenter.HandleProjectOpened);
            CreatePresenters(null);
            dataTabPresenter.HandleProjectOpened(opened);
            // The data quality keeps neither the simulation type nor the load class in the file;
            // it takes them from each calculation, so it is told those of the project.
            calculationModel.PublishSimulationDetailsForDataQuality(calculationModel, EventArgs.Empty);
            presentersReset = true;
        }

        /// <summary>
        /// The models can't change their unit system, so another one starts a new simulation from
        /// its defaults.
        /// </summary>
        private void ChangeMetricSystem()
        {
            if (projectFileView.ActiveMetricSystem == settings.ActiveMetricSystem.Key.ToString())
            {
                return;
            }
            settings.SaveMetricSystem(projectFileView.ActiveMetricSystem);
            NewSimulationRequest();
        }

        /// <summary>
        /// The app builds a new engine in the new language on LanguageChangedEvent and hands it the
        /// state saved here. A language without texts is kept as the user's choice and shows
        /// English.
        /// </summary>
        private void ChangeLanguage()
        {
            if (language.Value == settings.ActiveUILanguage.Key)
            {
                return;
            }
            settings.SaveUILanguage(language.Value);
            applicationController.Execute(new SaveStateCommandData(visitablePresenters));
            LanguageChangedEvent?.Invoke(this, language.Value);
        }
    }
}
