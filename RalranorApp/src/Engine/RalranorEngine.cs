using System.Globalization;
using RALRANOR_3RW;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Model.SoftStarterFilter;
using RALRANOR_3RW.Model.ThermalData;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.Presenter.Commands;
using RALRANOR_3RW.Presenter.Interface;

namespace Ralranor.Engine
{
    /// <summary>
    /// The composition root of the app: it stands where the desktop forms stood. It creates the
    /// settings, the repositories, the models of a simulation and the core's presenters, and
    /// implements their views as one set of elements that the page lists, shows and updates.
    /// Every call from the page runs under one lock; what changed in it is told to the page when
    /// it ends (the elements' PropertyChanged, the notifications, then the engine's events).
    /// The dialogs (RalranorEngine.Dialogs.cs), the report (RalranorEngine.Report.cs) and the
    /// project, language and unit handling (RalranorEngine.Project.cs) join through the partial
    /// methods below.
    /// </summary>
    public sealed partial class RalranorEngine : IDisposable
    {
        private readonly object gate = new object();
        private readonly RalranorEngineDependencies dependencies;
        private readonly ApplicationSettings settings;
        private readonly DependencyContainer container = new DependencyContainer();
        private readonly ApplicationController applicationController;
        private readonly SoftStarterRepository softStarterRepository;
        private readonly SiemensMotorRepository siemensMotorRepository;
        private readonly CustomMotorRepository customMotorRepository;
        private readonly CustomLoadRepository customLoadRepository;
        private readonly LineContactorRepository lineContactorRepository;
        private readonly FeederComponentRepository feederComponentRepository;
        private readonly ISoftStarterFilter[] filters;
        private readonly NumberOfStartsMaximizer maximizer;
        private readonly ISimulationState simulationState = new SimulationState();

        private readonly List<InputElementBase> elements = new List<InputElementBase>();
        private readonly List<ViewBase> views = new List<ViewBase>();
        private readonly object[] elementSet;
        private readonly DataQualityView dataQualityView;
        private readonly DataTabView dataTabView;
        private readonly GraphTabView graphTabView;
        private readonly SelectionTabView selectionTabView;
        private readonly ListElement notifications;

        // The models and presenters of the simulation under way, replaced on a reset.
        private CalculationModel calculationModel;
        private SoftStarterFilterer filterer;
        private ReportHeaderData reportHeaderData;
        private DataQualityModel qualityModel;
        private DataQualityPresenter dataQualityPresenter;
        private DataTabPresenter dataTabPresenter;
        private GraphTabPresenter graphTabPresenter;
        private SelectionTabPresenter selectionTabPresenter;

        /// <summary>
        /// The presenters the save and report commands visit, in the order of their tabs; the
        /// report part puts the report tab before the data quality.
        /// </summary>
        private List<IVisitablePresenter> visitablePresenters;

        // What happened in the call under way.
        private int depth;
        private readonly List<InputElementBase> changedElements = new List<InputElementBase>();
        /// <summary>
        /// The notifications raised in the call, by source, with the warnings and information each
        /// raise carried and the errors of its last raise; null when none was raised.
        /// </summary>
        private List<(Notification Source, List<NotificationMessage> Notices)> raisedNotifications;
        private bool calculationHappened;
        private bool filterHappened;
        private bool newSimulation;
        private bool presentersReset;
        private bool disposed;

        /// <summary>
        /// loadAsync is handed to the catalogue repositories: true loads them in the background.
        /// </summary>
        public RalranorEngine(RalranorEngineDependencies dependencies, bool loadAsync)
        {
            this.dependencies = dependencies;
            settings = new ApplicationSettings(dependencies);
            ApplyCultures();

            applicationController = new ApplicationController(container);
            container.InjectInstance<IApplicationController>(applicationController);
            container.InjectInstance<IApplicationSettings>(settings);

            softStarterRepository = new SoftStarterRepository(settings.SoftStarterDbPath, loadAsync);
            siemensMotorRepository = new SiemensMotorRepository(settings.MotorDbPath, loadAsync);
            customMotorRepository = new CustomMotorRepository(new CustomMotorRepositoryReader(), settings.CustomMotorDbPath, settings.RepositoryVersion, settings.ApplicationVersion);
            customLoadRepository = new CustomLoadRepository(settings.CustomLoadDbPath, settings.RepositoryVersion, settings.ApplicationVersion);
            lineContactorRepository = new LineContactorRepository(settings.LineContactorsDbPath);
            feederComponentRepository = new FeederComponentRepository(settings.FeederComponentsDbPath);
            container.InjectInstance<ISoftStarterRepository>(softStarterRepository);
            container.InjectInstance<ISiemensMotorRepository>(siemensMotorRepository);
            container.InjectInstance<ICustomMotorRepository>(customMotorRepository);
            container.InjectInstance<ICustomLoadRepository>(customLoadRepository);
            container.InjectInstance<ILineContactorRepository>(lineContactorRepository);
            container.InjectInstance<IFeederComponentRepository>(feederComponentRepository);
            container.InjectInstance<IMLFBCalculator>(new MLFBCalculator());

            var thermalValidator = new ThermalValidator(new ThermalDllInvoker(settings.ApplicationPlatform));
            filters = CreateFilters(thermalValidator);
            maximizer = new NumberOfStartsMaximizer(thermalValidator);

            // SelectMotorAutomaticCommand takes two repositories of the same type: the catalogue
            // is searched first, then the user's own motors.
            container.InjectInstance<ICommand<SelectMotorAutomaticCommandData>>(new SelectMotorAutomaticCommand(siemensMotorRepository, customMotorRepository));
            container.InjectInstance<ICommand<FindFrequencyDoubleCommandData>>(new FindFrequencyDoubleCommand(siemensMotorRepository));
            container.InjectInstance<ICommand<OrderSoftStarterCommandData>>(new OrderSoftStarterCommand(settings, dependencies.OrderService));

            dataQualityView = new DataQualityView(this);
            dataTabView = new DataTabView(this);
            graphTabView = new GraphTabView(this);
            selectionTabView = new SelectionTabView(this);
            notifications = new ListElement("Engine.Notifications");
            Register(notifications);

            Run(StartSimulation);
            elements.ForEach(element => element.KeepStart());
            // The page's bridge registers the elements once, so the set is fixed from here on.
            elementSet = elements.ToArray<object>();
        }

        public event EventHandler NewSimulationEvent;

        public event EventHandler PresenterResetEvent;

        public event EventHandler FilterHappened;

        public event EventHandler CalculationModelChanged;

        /// <summary>
        /// Raised with the new language once the state is saved; the app then builds a new engine.
        /// </summary>
        public event EventHandler<string> LanguageChangedEvent;

        /// <summary>
        /// True while a call runs; element changes are then told when it ends.
        /// </summary>
        internal bool IsRunning => depth > 0;

        /// <summary>
        /// The one state the save and load state commands share, kept across a language change.
        /// </summary>
        public ISimulationState GetSimulationState()
        {
            return simulationState;
        }

        /// <summary>
        /// Every element of the engine, each as its own type so that its own members are
        /// serialized.
        /// </summary>
        public object[] GetAllInputElements()
        {
            return Run(() => elementSet);
        }

        /// <summary>
        /// Starts again from the user defaults, on the same elements.
        /// </summary>
        public void NewSimulationRequest()
        {
            Run(() =>
            {
                ResetPresenters();
                // The notices of the old simulation go; those of the new one are shown.
                raisedNotifications = new List<(Notification, List<NotificationMessage>)>();
                StartSimulation();
                newSimulation = true;
            });
        }

        /// <summary>
        /// Takes up the state saved before a language change.
        /// </summary>
        public void LoadState()
        {
            Run(() => LoadSavedState());
        }

        /// <summary>
        /// The comparison card of a starter of the current list, or null for an id of an earlier
        /// list.
        /// </summary>
        public object GetStarterInfo(string starterId)
        {
            return Run(() => selectionTabPresenter.GetStarterInfo(starterId));
        }

        /// <summary>
        /// Queues a bare article number for ordering; false when it is queued already.
        /// </summary>
        public bool AddToOrderList(string mlfb)
        {
            return Run(() => selectionTabPresenter.AddToOrderList(mlfb));
        }

        public bool RemoveFromOrderList(string mlfb)
        {
            return Run(() => selectionTabPresenter.RemoveFromOrderList(mlfb));
        }

        /// <summary>
        /// The report page as HTML, "" while there is no report.
        /// </summary>
        public string GetReportContent()
        {
            return Run(() =>
            {
                var content = "";
                BuildReportContent(ref content);
                return content;
            });
        }

        /// <summary>
        /// "false" sets the additional functions back to none; anything else to those a load class
        /// simulation needs (motor overload protection).
        /// </summary>
        public void ResetAdditionalFunctions(string simulationBasedOnLoadClass)
        {
            Run(() =>
            {
                selectionTabPresenter.ResetAdditionalFunctions(simulationBasedOnLoadClass);
                CloseAdditionalFunctionsAfterReset();
            });
        }

        public void OnMotorSummaryClicked()
        {
            Run(() => dataTabPresenter.MotorSummaryClicked());
        }

        public void OnLoadSummaryClicked()
        {
            Run(() => dataTabPresenter.LoadSummaryClicked());
        }

        public void OnApplicationParametersSummaryClicked()
        {
            Run(() => graphTabPresenter.ApplicationParametersSummaryClicked());
        }

        public void OnAdditionalFunctionsSummaryClicked()
        {
            Run(() => selectionTabPresenter.AdditionalFunctionsSummaryClicked());
        }

        /// <summary>
        /// The elements fall silent, the presenters lose their subscriptions, and the repositories
        /// and the report handler are closed.
        /// </summary>
        public void Dispose()
        {
            lock (gate)
            {
                if (disposed)
                {
                    return;
                }
                disposed = true;
                elements.ForEach(e => e.Muted = true);
                ResetPresenters();
                softStarterRepository.Dispose();
                siemensMotorRepository.Dispose();
                customMotorRepository.Dispose();
                customLoadRepository.Dispose();
                lineContactorRepository.Dispose();
                feederComponentRepository.Dispose();
                (dependencies.ReportHandler as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Creates and registers the views of the dialogs the first time, then (at every start of
        /// a simulation) their presenters on them and the commands that open them.
        /// </summary>
        partial void CreateDialogs();

        /// <summary>
        /// Closes the additional functions dialog that the reset opened on its way.
        /// </summary>
        partial void CloseAdditionalFunctionsAfterReset();

        /// <summary>
        /// The same for the report tab, its runner and the hooks the report needs.
        /// </summary>
        partial void CreateReport();

        /// <summary>
        /// Gives the HTML of the report page.
        /// </summary>
        partial void BuildReportContent(ref string content);

        /// <summary>
        /// The same for saving and opening projects, the language and the unit system.
        /// </summary>
        partial void CreateProject();

        /// <summary>
        /// Takes up the saved simulation state.
        /// </summary>
        partial void LoadSavedState();

        internal void Register(InputElementBase element)
        {
            element.Engine = this;
            elements.Add(element);
        }

        internal void Register(ViewBase view)
        {
            views.Add(view);
        }

        internal void Enlist(InputElementBase element)
        {
            changedElements.Add(element);
        }

        internal void Run(Action work)
        {
            Run(() =>
            {
                work();
                return true;
            });
        }

        /// <summary>
        /// Runs a call from the page under the engine's lock (the bridge lets some calls run beside
        /// others). When the outermost call ends, the tabs that show calculation results are
        /// refreshed if a calculation happened, and the changes are told to the page. A disposed
        /// engine does nothing.
        /// </summary>
        internal T Run<T>(Func<T> work)
        {
            lock (gate)
            {
                if (disposed)
                {
                    return default;
                }
                depth++;
                try
                {
                    return work();
                }
                finally
                {
                    if (depth == 1)
                    {
                        EndCall();
                    }
                    depth--;
                }
            }
        }

        /// <summary>
        /// The starter list and the curves follow every change of the calculation (on the desktop
        /// they were refreshed when their tab was shown); the list first, so that it is filtered
        /// on the model as it was entered, before the graph tab shows and clears its notices.
        /// </summary>
        private void EndCall()
        {
            if (calculationHappened)
            {
                selectionTabPresenter.UpdateView();
                graphTabPresenter.RefreshView();
            }

            if (raisedNotifications != null)
            {
                notifications.Rows = raisedNotifications
                    .SelectMany(r => r.Source.NotificationMessages.Where(m => m.Type == NotificationType.Error).Concat(r.Notices))
                    .Where(m => m.NotificationId != NotificationMessage.Empty.NotificationId)
                    .Select(m => (object)new { m.Message, Type = m.Type.ToString(), m.FieldId })
                    .Distinct()
                    .ToArray();
                raisedNotifications = null;
            }

            foreach (var element in changedElements.ToList())
            {
                element.TellChanges();
            }
            changedElements.Clear();

            var happened = (calculation: calculationHappened, filter: filterHappened, newSimulation, presentersReset);
            calculationHappened = filterHappened = newSimulation = presentersReset = false;
            if (happened.calculation)
            {
                CalculationModelChanged?.Invoke(this, EventArgs.Empty);
            }
            if (happened.filter)
            {
                FilterHappened?.Invoke(this, EventArgs.Empty);
            }
            if (happened.newSimulation)
            {
                NewSimulationEvent?.Invoke(this, EventArgs.Empty);
            }
            if (happened.presentersReset)
            {
                PresenterResetEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Numbers are shown and typed in the device's locale, the texts are in the active
        /// language (LocalizationHelper reads the current UI culture).
        /// </summary>
        private void ApplyCultures()
        {
            var locale = CultureInfo.GetCultureInfo(settings.UILocale);
            DoubleExtensions.Culture = locale;
            CultureInfo.DefaultThreadCurrentCulture = locale;
            CultureInfo.CurrentCulture = locale;
            var language = CultureInfo.GetCultureInfo(settings.ActiveUILanguage.Key);
            CultureInfo.DefaultThreadCurrentUICulture = language;
            CultureInfo.CurrentUICulture = language;
        }

        /// <summary>
        /// The filters run in this order, each on what the one before left. The supply voltage
        /// comes first, since it is set on the starters it keeps; the plain catalogue checks
        /// follow; the rated current filter sets the site and the overload class that the minimum
        /// current and the thermal check read; the overload class filter and the fan filter need
        /// the thermal results of SelectStarterFilter; a failsafe starter replaces its standard
        /// one only once it has passed everything; the family order decides which starter is
        /// selected first.
        /// </summary>
        private ISoftStarterFilter[] CreateFilters(IThermalValidator thermalValidator)
        {
            return new ISoftStarterFilter[]
            {
                new SupplyVoltageFilter(),
                new ITNetworkFilter(),
                new SoftStarter3RW51Filter(settings),
                new FailSafesFilter(),
                new SiteAltitudeFilter(),
                new AdditionalFunctionsFilter(),
                new RbaFilter(),
                new CurrentLimitingFilter(),
                new StartingTimeFilter(),
                new StartingVoltageFilter(),
                new RelativeStartingCurrentLimitFilter(),
                new RatedCurrentFilter(),
                new MinimumSupportedCurrentFilter(),
                new SelectStarterFilter(thermalValidator),
                new OverloadClassFilter(),
                new WithAdditionalFanFilter(),
                new ReplaceFailSafeFilter(),
                new OrderByFamilyFilter()
            };
        }

        /// <summary>
        /// A new simulation from the user defaults of the active unit system.
        /// </summary>
        private void StartSimulation()
        {
            var defaults = settings.GetUserDefaults(settings.ActiveMetricSystem.Key);
            calculationModel = new CalculationModel(defaults.Metric);
            filterer = new SoftStarterFilterer(calculationModel, filters, maximizer);
            reportHeaderData = defaults.ReportHeaderData;
            qualityModel = new DataQualityModel(defaults.Metric);
            CreatePresenters(defaults);
        }

        /// <summary>
        /// The presenters on the models of the simulation. The data quality listens to what the
        /// data tab publishes from its constructor on, so it comes first; the selection tab
        /// filters in its constructor, so it comes after the data tab has put the defaults in.
        /// Without defaults the models are those of an opened project, which the data tab
        /// presenter took itself, so it stays.
        /// </summary>
        private void CreatePresenters(ApplicationDefaults defaults)
        {
            calculationModel.CalculationHappened += calculationModel.PublishSimulationDetailsForDataQuality;
            calculationModel.CalculationHappened += (sender, e) => calculationHappened = true;

            // The data quality learns the simulation type from each calculation; until the first
            // one it shows that of the calculation model.
            qualityModel.SimulationType = calculationModel.simulationType;
            dataQualityPresenter = new DataQualityPresenter(dataQualityView, calculationModel.Supply, qualityModel);
            if (defaults != null)
            {
                dataTabPresenter = new DataTabPresenter(dataTabView, calculationModel, defaults, customLoadRepository, applicationController);
                ShowNotificationsOf(dataTabPresenter);
            }
            graphTabPresenter = new GraphTabPresenter(graphTabView, calculationModel);
            selectionTabPresenter = new SelectionTabPresenter(selectionTabView, filterer, container, settings);
            selectionTabPresenter.FilterHappened += (sender, e) => filterHappened = true;

            visitablePresenters = new List<IVisitablePresenter> { dataTabPresenter, graphTabPresenter, selectionTabPresenter, dataQualityPresenter };
            ShowNotificationsOf(dataQualityPresenter);
            ShowNotificationsOf(graphTabPresenter);
            ShowNotificationsOf(selectionTabPresenter);

            CreateDialogs();
            CreateReport();
            CreateProject();
        }

        /// <summary>
        /// Presenters never unsubscribe, and the event aggregator is one for the process, so its
        /// subscriptions go before presenters are built anew. A presenter draws on a new view and
        /// writes only part of it, so the elements of the views presenters are built on go back to
        /// how they were at start, and the charts are emptied (the soft start cycle is drawn
        /// without clearing first). The questions and messages and the project file are no
        /// presenter's view.
        /// </summary>
        private void ResetPresenters()
        {
            EventAggregator.Instance.Clear();
            filterer.Unsubscribe();
            views.Where(view => !(view is UserInteraction || view is ProjectFileView)).SelectMany(view => view.Elements).ToList().ForEach(element => element.Reset());
            elements.OfType<ChartElement>().ToList().ForEach(chart => chart.Clear());
        }

        private void ShowNotificationsOf(PresenterBase presenter)
        {
            presenter.NotificationRaised += OnNotificationRaised;
        }

        /// <summary>
        /// The notifications element shows what the presenters raised in the last call that raised
        /// any, in the active language: the errors of each source as they stand when the call ends
        /// and as its last raise carried them (a model raised with an error may be put right and
        /// raised again later in the same call; a presenter may raise an error and remove it at
        /// once, to show it once), and the warnings and information as they were raised (some are
        /// shown once and then removed).
        /// </summary>
        private void OnNotificationRaised(object sender, NotificationRaisedEventArgs e)
        {
            raisedNotifications ??= new List<(Notification, List<NotificationMessage>)>();
            var raised = raisedNotifications.FirstOrDefault(r => ReferenceEquals(r.Source, e.Notification));
            if (raised.Source == null)
            {
                raised = (e.Notification, new List<NotificationMessage>());
                raisedNotifications.Add(raised);
            }
            raised.Notices.RemoveAll(m => m.Type == NotificationType.Error);
            raised.Notices.AddRange(e.Notification.NotificationMessages.Where(m => m.Type == NotificationType.Error || !raised.Notices.Contains(m)));
        }
    }
}
