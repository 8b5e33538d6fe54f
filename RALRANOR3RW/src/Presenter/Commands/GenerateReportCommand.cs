/*
 * Builds a report from data that presenters hand over through visitor callbacks, then either runs
 * the report through the report runner, returns its HTML, or returns the filled model. The Visit
 * methods only store the motor, calculation model, starter filterer, header data and quality model
 * in fields; GenerateReportModel then sets the section flags and fills each report section in a
 * fixed order from that stored state. Presenters must be visited before generation, because every
 * populate step reads those fields and none of them checks for null. The stored references and
 * flags stay in the instance between calls, so each public entry point visits again before it
 * regenerates.
 */
using RALRANOR_3RW.Core;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System;
using System.Linq;
using System.Linq.Expressions;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Model.SoftStarterRecommendedSettings;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.View.ViewModel;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    /// <summary>
    /// Report command that is also the presenter visitor, so presenters can push their current
    /// state into it before the report is assembled.
    /// </summary>
    public class GenerateReportCommand : ICommand<GenerateReportCommandData>, IPresenterVisitor
    {
        /// <summary>
        /// Recreated on every GenerateReportModel call; its Culture is set first because nearly
        /// every populate and localization helper reads it.
        /// </summary>
        private ReportModel reportModel;
        /// <summary>
        /// Supplies the version and platform strings written into each new report model.
        /// </summary>
        private readonly IApplicationSettings applicationSettings;
        private readonly IMLFBCalculator mlfbCalculator;
        private readonly IFeederComponentRepository repoFeederComponent;
        private readonly ILineContactorRepository repoLineContactor;
        private readonly IRecommendSoftStarterSettingsService settingsRecommendService;
        private readonly IReportRunner reportRunner;
        /// <summary>
        /// Shared by almost every section; comes only from VisitGraphTab and is read, and in places
        /// changed, during generation.
        /// </summary>
        private CalculationModel calculationModel;
        /// <summary>
        /// Project, customer, author, coordination type and SCCR type for the report; set by
        /// VisitReportTab.
        /// </summary>
        private ReportHeaderData reportData;
        /// <summary>
        /// Holds the filtered and selected soft starter, its additional functions and start limits;
        /// set by VisitSelectionTab.
        /// </summary>
        private SoftStarterFilterer starterFilterer;
        /// <summary>
        /// Source of the data-quality messages; only read when filtering succeeded.
        /// </summary>
        private DataQualityModel qualityModel;
        /// <summary>
        /// The four flags below are recomputed by EvaluateReportSections at the start of each
        /// generation and decide which sections are visible, get error text or stay empty.
        /// </summary>
        private bool motorSelected;
        private bool loadSelected;
        private bool calculationCompleted;
        private bool filterSuccess;
        /// <summary>
        /// Motor as shown on the data tab; reported instead of the calculation motor when it still
        /// carries notifications.
        /// </summary>
        private Motor dataTabMotor;

        /// <summary>
        /// Resolves every service from the container; with a null container the constructor returns
        /// at once and all service fields stay null.
        /// </summary>
        public GenerateReportCommand(IDependencyContainer container)
        {
            if (container == null)
            {
                return;
            }

            applicationSettings = container.GetInstance<IApplicationSettings>();
            mlfbCalculator = container.GetInstance<IMLFBCalculator>();
            repoFeederComponent = container.GetInstance<IFeederComponentRepository>();
            settingsRecommendService = container.GetInstance<IRecommendSoftStarterSettingsService>();
            repoLineContactor = container.GetInstance<ILineContactorRepository>();
            reportRunner = container.GetInstance<IReportRunner>();
        }

        /// <summary>
        /// Does nothing for null data; otherwise collects presenter state, builds the model in the
        /// requested culture and passes it with the error callback to the runner.
        /// </summary>
        public void Execute(GenerateReportCommandData commandData)
        {
            if (commandData == null)
            {
                return;
            }

            VisitPresenters(commandData.Presenters);
            GenerateReportModel(commandData.ReportCulture);

            reportRunner.RunReport(reportModel, commandData.ErrorAction);
        }

        /// <summary>
        /// Same collection and build as Execute, but returns the rendered HTML instead of running
        /// the report; null data gives null.
        /// </summary>
        public string GetReportContent(GenerateReportCommandData commandData)
        {
            if (commandData == null)
            {
                return null;
            }

            VisitPresenters(commandData.Presenters);
            GenerateReportModel(commandData.ReportCulture);

            return reportRunner.GetReportHtmlContent(reportModel);
        }

        /// <summary>
        /// Collects state through the report-model visit path with starter selection marked as
        /// done, builds the model and returns it to the caller; null data gives
        /// default(ReportModel).
        /// </summary>
        public ReportModel GetContactorsForOrder(GenerateReportCommandData commandData)
        {
            if (commandData == null)
            {
                return default(ReportModel);
            }

            VisitPresentersForReportModel(commandData.Presenters);
            GenerateReportModel(commandData.ReportCulture);

            return reportModel;
        }

        /// <summary>
        /// Each presenter decides which Visit method it calls; the sequence must not be null, or
        /// the foreach throws.
        /// </summary>
        private void VisitPresenters(IEnumerable<IVisitablePresenter> presenters)
        {
            foreach (var presenter in presenters)
            {
                presenter.AcceptVisitor(this);
            }
        }

        /// <summary>
        /// Same as VisitPresenters but goes through AcceptVisitorForReportModel with
        /// isStarterSelectionDone set to true.
        /// </summary>
        private void VisitPresentersForReportModel(IEnumerable<IVisitablePresenter> presenters)
        {
            foreach (var presenter in presenters)
            {
                presenter.AcceptVisitorForReportModel(this, isStarterSelectionDone: true);
            }
        }

        /// <summary>
        /// Requires that dataTabMotor, calculationModel and starterFilterer were all supplied by a
        /// visit, since each is dereferenced here.
        /// </summary>
        private void EvaluateReportSections()
        {
            motorSelected = !dataTabMotor.HasNotifications;
            // The load counts as selected either when a usable load class is chosen (see
            // LoadClassSelected) or when the load itself has no notifications.
            loadSelected = LoadClassSelected() || !calculationModel.Load.HasNotifications;
            // A NaN real starting time counts as an incomplete calculation even when the model
            // reports no errors.
            calculationCompleted = !calculationModel.HasErrors() && !double.IsNaN(calculationModel.RealStartingTime);

            // Needs both a non-empty filtered list and a selected starter; either missing hides
            // the accessory, feeder, settings and quality sections.
            filterSuccess = starterFilterer.FilteredSoftStarters.Any() &&
                            starterFilterer.SelectedSoftStarter != null;
        }

        /// <summary>
        /// Flags are evaluated before anything is populated, and the model with its culture is
        /// created before the populate calls, because those calls read both.
        /// </summary>
        private void GenerateReportModel(CultureInfo reportCulture)
        {
            EvaluateReportSections();
            // HasError reflects only the starter filter result, not motor, load or calculation
            // errors.
            reportModel = new ReportModel
            {
                Culture = reportCulture,
                ApplicationVersion = applicationSettings.ApplicationVersion,
                ApplicationPlatform = applicationSettings.ApplicationPlatform,
                HasError = !filterSuccess
            };

            // Header, supply and environment write straight into reportModel; the calls after them
            // return section objects that are assigned to it.
            PopulateHeaderData();
            PopulateSupplyData();
            PopulateEnvironmentalData();
            reportModel.MotorData = PopulateMotorData();
            reportModel.LoadData = PopulateLoadData();
            reportModel.CalculationData = PopulateCalculationData();
            reportModel.SoftStarterReportData = PopulateSoftStarterData();
            reportModel.AccessoryArticleNumbers = PopulateAccessoryArticleNumbers();
            reportModel.FeederIECComponentArticleNumbers = PopulateFeederComponentsIECData();
            reportModel.FeederULComponentOptions = PopulateFeederComponentsULOptionsData();
            reportModel.SoftStarterRecommendedSettings = PopulateStarterRecommendedSettings();
            reportModel.QualityMessages = PopulateQualityData();
        }

        /// <summary>
        /// Copies header fields one to one; the project date uses ToShortDateString, which formats
        /// with the current thread culture rather than the report culture.
        /// </summary>
        private void PopulateHeaderData()
        {
            reportModel.ProjectName = reportData.ProjectName;
            reportModel.ProjectDate = reportData.ProjectDate.ToShortDateString();
            reportModel.CustomerName = reportData.CustomerName;
            reportModel.CustomerCompany = reportData.CustomerCompany;
            reportModel.CustomerDepartment = reportData.CustomerDepartment;
            reportModel.CustomerCityPostCode = reportData.CustomerCityPostCode;
            reportModel.CustomerCountry = reportData.CustomerCountry;
            reportModel.CustomerStreet = reportData.CustomerStreet;
            reportModel.CustomerPhone = reportData.CustomerPhone;
            reportModel.CustomerEmail = reportData.CustomerEmail;
            reportModel.CustomerReferenceNo = reportData.CustomerReferenceNo;
            reportModel.AuthorName = reportData.AuthorName;
            reportModel.AuthorCompany = reportData.AuthorCompany;
            reportModel.AuthorDepartment = reportData.AuthorDepartment;
            reportModel.AuthorCityPostCode = reportData.AuthorCityPostCode;
            reportModel.AuthorCountry = reportData.AuthorCountry;
            reportModel.AuthorStreet = reportData.AuthorStreet;
            reportModel.AuthorPhone = reportData.AuthorPhone;
            reportModel.AuthorEmail = reportData.AuthorEmail;
            reportModel.AuthorReferenceNo = reportData.AuthorReferenceNo;
        }

        /// <summary>
        /// Values and units are read through property selector expressions, so the supply object
        /// decides scaling and unit text.
        /// </summary>
        private void PopulateSupplyData()
        {
            reportModel.SupplyFrequency = calculationModel.Supply.GetScaledValueAsString(s => s.Frequency);
            reportModel.SupplyFrequencyUnit = calculationModel.Supply.GetUnit(s => s.Frequency);
            reportModel.SupplyVoltage = calculationModel.Supply.GetScaledValueAsString(s => s.Voltage);
            reportModel.SupplyVoltageUnit = calculationModel.Supply.GetUnit(s => s.Voltage);
            reportModel.IsITNetworkEnabled = calculationModel.Supply.ITNetwork;
        }

        /// <summary>
        /// A null scaled value becomes an empty string so the report shows a blank field; units are
        /// passed through without that replacement.
        /// </summary>
        private void PopulateEnvironmentalData()
        {
            reportModel.EnvironmentTemperature = calculationModel.EnvironmentalCondition
                                                     .GetScaledValueAsString(s => s.Temperature) ?? "";

            reportModel.EnvironmentSiteAltitude = calculationModel.EnvironmentalCondition
                                                      .GetScaledValueAsString(s => s.Altitude) ?? "";

            reportModel.EnvironmentTemperatureUnit = calculationModel.EnvironmentalCondition.GetUnit(e => e.Temperature);
            reportModel.EnvironmentSiteAltitudeUnit = calculationModel.EnvironmentalCondition.GetUnit(e => e.Altitude);
        }

        /// <summary>
        /// Fills the motor section; when the data-tab motor still has notifications it is reported
        /// instead of the calculation motor, with its error text, and only the basic rating fields
        /// are filled.
        /// </summary>
        private MotorDto PopulateMotorData()
        {
            var motorData = new MotorDto();

            var reportMotorInstance = calculationModel.Motor;
            // Error text is built only in this branch, so a selected motor never carries
            // ErrorNotifications.
            if (!motorSelected)
            {
                reportMotorInstance = dataTabMotor;
                motorData.ErrorNotifications = ErrorNotifications(reportMotorInstance);
            }

            motorData.IsVisible = true;
            motorData.Manufacturer = reportMotorInstance.Manufacturer;
            motorData.RatedPower = reportMotorInstance.GetScaledValueAsString(m => m.RatedPower);
            motorData.RatedPowerUnit = reportMotorInstance.GetUnit(m => m.RatedPower);
            motorData.RatedCurrent = reportMotorInstance.GetScaledValueAsString(m => m.RatedCurrent);
            motorData.RatedCurrentUnit = reportMotorInstance.GetUnit(m => m.RatedCurrent);
            motorData.NumberOfPoles = reportMotorInstance.GetScaledValueAsString(m => m.NumberOfPoles);
            motorData.ServiceFactor = reportMotorInstance.GetScaledValueAsString(m => m.ServiceFactor);

            // Past this point the motor is known to be selected, so the extended curve and torque
            // data is taken from the calculation motor.
            if (!motorSelected)
            {
                return motorData;
            }

            // User-defined motors get their localized IsUserDefined description appended in
            // parentheses after the order number.
            var descriptionString = reportMotorInstance.IsUserDefined
                                        ? " (" + LocalizationHelper.GetString(
                                              reportMotorInstance.GetDescription(s => s.IsUserDefined),
                                              reportModel.Culture) + ")"
                                        : string.Empty;

            motorData.OrderNo = reportMotorInstance.OrderNo + descriptionString;
            motorData.RatedSpeed = reportMotorInstance.GetScaledValueAsString(m => m.RatedSpeed);
            motorData.RatedSpeedUnit = reportMotorInstance.GetUnit(m => m.RatedSpeed);
            motorData.RatedTorque = reportMotorInstance.GetScaledValueAsString(m => m.RatedTorque);
            motorData.RatedTorqueUnit = reportMotorInstance.GetUnit(m => m.RatedTorque);
            motorData.StartingCurrentFactor = reportMotorInstance.GetScaledValueAsString(m => m.DOLStartingCurrentFactor);
            motorData.EfficiencyClass = reportMotorInstance.EfficiencyType.GetDescription(reportModel.Culture);
            motorData.MomentOfInertia = reportMotorInstance.GetScaledValueAsString(s => s.MomentOfInertia);
            motorData.MomentOfInertiaUnit = reportMotorInstance.GetUnit(m => m.MomentOfInertia);
            // The localized curve type is split on spaces; the first word is kept, then one space,
            // then the remaining words joined with no spaces. For "A B C" this gives "A BC"; a
            // single word "A" gives "A " with a trailing space.
            var formattedTorqueCurveType =
                reportMotorInstance.GetCurveDesignType().GetDescription(reportModel.Culture).Split(' ');

            motorData.TorqueCurveType = formattedTorqueCurveType[0] + " " +
                                        string.Join("", formattedTorqueCurveType.Skip(1));
            motorData.RelStartingTorque = reportMotorInstance.GetScaledValueAsString(s => s.DOLRelStartingTorque);
            // HandleNotApplicableString replaces the NotApplicable_Description marker with its
            // localized text and passes other values through.
            motorData.RelBreakdownTorque =
                HandleNotApplicableString(reportMotorInstance.GetScaledValueAsString(s => s.DOLRelBreakdownTorque));

            motorData.RelBreakdownSpeed =
                HandleNotApplicableString(reportMotorInstance.GetScaledValueAsString(s => s.DOLRelBreakdownSpeed));

            // The unit is blanked when the raw scaled value is the not-applicable marker, so the
            // comparison must use the raw string, not the localized one.
            motorData.RelBreakdownSpeedUnit =
                reportMotorInstance.GetScaledValueAsString(s => s.DOLRelBreakdownSpeed) ==
                "NotApplicable_Description"
                    ? ""
                    : reportMotorInstance.GetUnit(s => s.DOLRelBreakdownSpeed);

            // Same marker handling as breakdown speed: localized value and a unit only when the
            // value is applicable.
            motorData.RelPullUpSpeed =
                HandleNotApplicableString(reportMotorInstance.GetScaledValueAsString(s => s.DOLRelPullUpSpeed));

            motorData.RelPullUpSpeedUnit =
                reportMotorInstance.GetScaledValueAsString(s => s.DOLRelPullUpSpeed) ==
                "NotApplicable_Description"
                    ? ""
                    : reportMotorInstance.GetUnit(s => s.DOLRelPullUpSpeed);

            motorData.RelPullUpTorque =
                HandleNotApplicableString(reportMotorInstance.GetScaledValueAsString(s => s.DOLRelPullUpTorque));

            // Field labels are localized here so the report template needs no lookups of its own.
            motorData.RelPullUpSpeedDescription =
                LocalizationHelper.GetString("ModelPropertyDescription_RelativePullUpSpeed", reportModel.Culture);

            motorData.RelPullUpTorqueDescription =
                LocalizationHelper.GetString("ModelPropertyDescription_RelativePullUpTorque", reportModel.Culture);

            motorData.ServiceFactorDescription =
                LocalizationHelper.GetString("MotorServiceFactor_Description", reportModel.Culture);

            return motorData;
        }

        /// <summary>
        /// Builds one text block: the localized header, then each Error-type message on its own
        /// line prefixed with "    -  "; warnings are left out, and a notification without errors
        /// gives "". Two errors A and B give the header, a line "    -  A" and a line "    -  B".
        /// </summary>
        private string ErrorNotifications(Notification notification)
        {
            string header = LocalizationHelper.GetString("Report_ErrorMessage_Header",
                reportModel.Culture);

            if (notification.HasErrors())
            {
                return header + Environment.NewLine +
                       notification.NotificationMessages.Where(s => s.Type == NotificationType.Error)
                           .Select(s => "    -  " + s.GetMessage(reportModel.Culture))
                           .Aggregate((k, l) => k + Environment.NewLine + l);
            }

            return "";
        }

        /// <summary>
        /// Fills the load section; it is visible only when the motor is selected, and its content
        /// switches between load-class and load-type simulation.
        /// </summary>
        private LoadDto PopulateLoadData()
        {
            var loadInstance = calculationModel.Load;
            var motorInstance = calculationModel.Motor;

            // The DOL or SD label is only used for load-type simulations, where it goes into
            // EstimationStartingTimeType.
            string startingTimeType = LocalizationHelper.GetString(
                loadInstance.StartingTimeType == StartingTimeType.DOL
                    ? "DOL_Description"
                    : "SD_Description", reportModel.Culture);

            // For predefined loads the rated power and speed come from the motor, for user-defined
            // loads from the load; the power unit is always the motor's and the speed unit the
            // load's.
            var loadDto = new LoadDto
            {
                IsVisible = motorSelected,
                IsUserDefined = loadInstance.IsUserDefined,
                Type = calculationModel.simulationType == SimulationType.BasedOnLoadClass
                    ? calculationModel.LoadClass.GetDescription(reportModel.Culture)
                    : LoadName(loadInstance),
                MomentOfInertia = loadInstance.GetScaledValueAsString(l => l.MomentOfInertia),
                MomentOfInertiaUnit = loadInstance.GetUnit(l => l.MomentOfInertia),
                RatedPower = loadInstance.IsUserDefined
                    ? loadInstance.GetScaledValueAsString(m => m.RatedPower)
                    : motorInstance.GetScaledValueAsString(m => m.RatedPower),
                RatedPowerUnit = motorInstance.GetUnit(m => m.RatedPower),
                RatedSpeed = loadInstance.IsUserDefined
                    ? loadInstance.GetScaledValueAsString(m => m.RatedSpeed)
                    : motorInstance.GetScaledValueAsString(m => m.RatedSpeed),
                RatedSpeedUnit = loadInstance.GetUnit(l => l.RatedSpeed),
                RatedTorque = calculationModel.GetScaledValueAsString(s => s.RatedTorqueOperational),
                RatedTorqueUnit = motorInstance.GetUnit(m => m.RatedTorque),
                TorqueAtRatedSpeed = calculationModel.GetScaledValueAsString(s => s.TorqueAtRatedSpeedPercentage),
                TorqueAtRatedSpeedUnit = loadInstance.GetUnit(l => l.TorqueAtRatedSpeed),
                MomentOfInertiaEstimationMethod = MomentOfInertiaEstimationMethodText(loadInstance),
                IsEstimatedBasedOnStartingTime = loadInstance.MomentOfInertiaEstimatorType ==
                                                 MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownStartingTime,
                EstimationStartingTime = calculationModel.simulationType == SimulationType.BasedOnLoadType
                    ? loadInstance.GetScaledValueAsString(s => s.StartingTime)
                    : calculationModel.RealStartingTimeFromUser.ToString(reportModel.Culture),
                EstimationStartingTimeUnit = loadInstance.GetUnit(l => l.StartingTime),
                EstimationStartingTimeType =
                    calculationModel.simulationType == SimulationType.BasedOnLoadType ? startingTimeType : string.Empty,
                Title = LocalizationHelper.GetString(calculationModel.simulationType == SimulationType.BasedOnLoadClass
                    ? "DataTabLoadClass_Description"
                    : "DataTabLoadType_Description", reportModel.Culture),
                IsSimulationBasedOnLoadClass = calculationModel.simulationType == SimulationType.BasedOnLoadClass,
                RelativeStartingCurrentLimit = calculationModel.GetScaledValueAsString(c => c.SOSTRelStartingCurrent) ?? "",
                StartingTimeDescription = LocalizationHelper.GetString(calculationModel.simulationType == SimulationType.BasedOnLoadType 
                                                                       ? "StartingTime_Description" 
                                                                       : "ApplicationParameters_RealStartingTime_Description", reportModel.Culture)
            };

            // Load errors are shown only when the motor is fine, so the motor error text and the
            // load error text never appear together.
            if (!loadSelected && motorSelected)
            {
                loadDto.ErrorNotifications = ErrorNotifications(loadInstance);
            }

            return loadDto;
        }

        /// <summary>
        /// A user-defined load shows its designation with the localized curve type in angle
        /// brackets, e.g. designation "P1" and curve text "X" give "P1 &lt;X&gt;"; predefined loads
        /// show the localized load type.
        /// </summary>
        private string LoadName(Load loadInstance)
        {
            if (loadInstance.IsUserDefined)
            {
                var curveType =
                    loadInstance.DOLTorqueOverSpeedCurve.CurveType.GetDescription(reportModel.Culture);

                return loadInstance.Designation + " <" + curveType + ">";
            }

            return loadInstance.LoadType.GetDescription(reportModel.Culture);
        }

        /// <summary>
        /// Gives the estimation method in parentheses for the two known estimator types and an
        /// empty string for None or any other value.
        /// </summary>
        private string MomentOfInertiaEstimationMethodText(Load loadInstance)
        {
            switch (loadInstance.MomentOfInertiaEstimatorType)
            {
                case MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad:
                    return "(" + LocalizationHelper.GetString("Report_EstimationType_KnownTypeofLoad",
                               reportModel.Culture) + ")";
                case MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownStartingTime:
                    return "(" + LocalizationHelper.GetString("Report_EstimationType_KnownStartingTime",
                               reportModel.Culture) + ")";
                case MomentOfInertiaEstimatorType.None:
                    return "";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Fills the calculation section and the two charts; it is visible only when both motor and
        /// load are selected.
        /// </summary>
        private CalculationDataDto PopulateCalculationData()
        {
            // Runs before any value is read, so every value and curve below comes from the model
            // as it is after this call.
            calculationModel.CalibrateCalculationWith(null);
            var calculationData = new CalculationDataDto
            {
                IsVisible = motorSelected && loadSelected,
                TorqueOverSpeedPoints = new List<ChartSeriePoint>(),
                CurrentOverSpeedPoints = new List<ChartSeriePoint>(),
                IsCurrentLimiting = calculationModel.CalculatorType == CalculatorType.CurrentLimiting,
                StartingVoltage = calculationModel.GetScaledValueAsString(c => c.SOSTRelStartingVoltage) ?? "",
                StartingVoltageUnit = calculationModel.GetUnit(c => c.SOSTRelStartingVoltage),
                MotorCurrentAtRatedSpeed =
                    calculationModel.GetScaledValueAsString(m => m.RatedCurrentOperational) ?? "",
                MotorCurrentAtRatedSpeedUnit = calculationModel.Motor.GetUnit(m => m.RatedCurrent),
                StartingTime = calculationModel.GetScaledValueAsString(c => c.StartingTime) ?? "",
                StartingTimeUnit = calculationModel.GetUnit(c => c.StartingTime),
                RealStartingTime = calculationModel.GetScaledValueAsString(s => s.RealStartingTime) ?? "",
                RealStartingTimeUnit = calculationModel.GetUnit(c => c.RealStartingTime),
                RelativeStartingTorque = calculationModel.GetScaledValueAsString(c => c.SOSTRelStartingTorque) ?? "",
                AbsoluteStartingTorque = calculationModel.GetScaledValueAsString(c => c.SOSTAbsStartingTorque) ?? "",
                AbsoluteStartingTorqueUnit = calculationModel.GetUnit(c => c.SOSTAbsStartingTorque),
                RelativeStartingCurrentLimit = calculationModel.GetScaledValueAsString(c => c.SOSTRelStartingCurrent) ?? "",
                AbsoluteStartingCurrentLimit =
                    calculationModel.GetScaledValueAsString(c => c.SOSTAbsStartingCurrent) ?? "",

                AbsoluteStartingCurrentLimitUnit = calculationModel.GetUnit(c => c.SOSTAbsStartingCurrent),
                SimulationType = calculationModel.simulationType,
                LoadClass = calculationModel.LoadClass.GetDescription(reportModel.Culture)
            };

            // Each generator calls back once per point; the torque chart gets series 1 for the
            // motor DOL curve, 2 for the SOST curve and 3 for the load curve.
            calculationModel.Motor.GenerateTorqueCurve(
                AddPointAction(
                    calculationData.TorqueOverSpeedPoints,
                    "GraphTab_DOLTorqueOverSpeed_LegendText",
                    1));

            calculationModel.GenerateSOSTTorqueOverSpeedCurve(
                AddPointAction(
                    calculationData.TorqueOverSpeedPoints,
                    "GraphTab_SOSTTorqueOverSpeed_LegendText",
                    2));

            calculationModel.GenerateLoadTorqueCurve(
                AddPointAction(
                    calculationData.TorqueOverSpeedPoints,
                    "GraphTab_LoadTorqueOverSpeed_LegendText",
                    3));

            // The current chart gets series 1 for DOL and 2 for SOST; the SOST current curve is
            // also given the selected starter's maximum current limit.
            calculationModel.Motor.GenerateCurrentCurve(
                AddPointAction(
                    calculationData.CurrentOverSpeedPoints,
                    "GraphTab_DOLCurrentOverSpeed_LegendText",
                    1));

            calculationModel.GenerateSOSTCurrentOverSpeedCurve(
                AddPointAction(
                    calculationData.CurrentOverSpeedPoints,
                    "GraphTab_SOSTCurrentOverSpeed_LegendText",
                    2),
                starterFilterer.MaxCurrentLimitOfSelectedSoftStarter);

            if (!calculationCompleted)
            {
                // In load-class mode without a load class, a "value is required" notification is
                // added to the calculation model itself, so it appears in the error text collected
                // next.
                if (calculationModel.LoadClass == ReducedOverLoadClassType.Class_NotApplicable &&
                    calculationModel.simulationType == SimulationType.BasedOnLoadClass)
                {
                    calculationModel.AddNotification(
                        NotificationMessage.ValueIsRequired(calculationModel.GetDescription(s => s.LoadClass)));
                }

                calculationData.ErrorNotifications = ErrorNotifications(calculationModel);
            }

            return calculationData;
        }

        /// <summary>
        /// Returns a callback that appends one chart point per call to the given list with a fixed
        /// series id; the legend text is localized on every call, and m and s map to ShowMarker and
        /// ShowValue.
        /// </summary>
        private AddDataPointToSeries AddPointAction(ICollection<ChartSeriePoint> targetCollection,
            string legendText, int seriesId)
        {
            return (x, y, m, s, v) =>
            {
                targetCollection.Add(new ChartSeriePoint
                {
                    SerieName = LocalizationHelper.GetString(legendText, reportModel.Culture),
                    XValue = x,
                    YValue = y,
                    SerieId = seriesId,
                    ShowValue = s,
                    ShowMarker = m,
                    Value = v
                });
            };
        }

        /// <summary>
        /// Builds the starter section; visibility follows the calculation result, while error text
        /// follows the filter result.
        /// </summary>
        private SoftStarterReportDto PopulateSoftStarterData()
        {
            var starterDto = new SoftStarterReportDto
            {
                IsVisible = calculationCompleted
            };

            if (!filterSuccess)
            {
                starterDto.ErrorNotifications = ErrorNotifications(starterFilterer);
            }

            // Start characteristics and additional parameters are filled even when filtering
            // failed; only the recommended-starter part falls back to defaults.
            PopulateStartCharacteristics(ref starterDto);

            PopulateRecommendedStarterData(ref starterDto);
            PopulateAdditionalParametersData(ref starterDto);

            return starterDto;
        }

        /// <summary>
        /// Minimum starts per hour and on period come from the filterer, not from a selected
        /// starter, so they need no selection.
        /// </summary>
        private void PopulateStartCharacteristics(ref SoftStarterReportDto starterDto)
        {
            starterDto.MinimumStartsPerHour =
                starterFilterer.GetScaledValueAsString(s => s.MinimumStartsPerHour);

            starterDto.OnPeriod = starterFilterer.GetScaledValueAsString(s => s.OnPeriod);
            starterDto.OnPeriodUnit = starterFilterer.GetUnit(s => s.OnPeriod);
        }

        /// <summary>
        /// Fills ordering data for the selected starter; when filtering failed it only clears the
        /// line contactor text, so this path never touches a null selection.
        /// </summary>
        private void PopulateRecommendedStarterData(ref SoftStarterReportDto starterDto)
        {
            if (!filterSuccess)
            {
                SetDefaultValuesToStarterDto(ref starterDto);
                return;
            }

            var selectedSoftStarter = starterFilterer.SelectedSoftStarter;
            // The exact order number gets the localized inside-delta description in parentheses
            // when the starter is wired inside the delta.
            starterDto.MLFB = mlfbCalculator.CalculateExactMLFB(selectedSoftStarter) +
                              (selectedSoftStarter.IsInsideDelta
                                  ? " (" + LocalizationHelper.GetString(selectedSoftStarter
                                      .GetDescription(s => s.IsInsideDelta),
                                      reportModel.Culture) + ")"
                                  : "");

            starterDto.ControlSupplyVoltage =
                selectedSoftStarter.ControlSupplyVoltage.GetDescription(reportModel.Culture);
            starterDto.TerminalType = selectedSoftStarter.Terminals.GetDescription(reportModel.Culture);
            starterDto.MainSupplyVoltage = selectedSoftStarter.VoltageConfiguration.ToString(reportModel.Culture);
            starterDto.OverloadClass =
                selectedSoftStarter.VisualOverloadClassType.GetDescription(reportModel.Culture);
            starterDto.IsOverloadClassOff = selectedSoftStarter.OverloadClass == OverloadClassType.Class_OFF;
            // The rated current is formatted culture-specifically but labelled with the motor's
            // rated-current unit.
            starterDto.RatedCurrent =
                selectedSoftStarter.GetScaledValue(s => s.RatedCurrent).ToStringCultureSpecific();

            starterDto.RatedCurrentUnit =
                calculationModel.Motor.GetUnit(m => m.RatedCurrent);

            starterDto.MaximumStartsPerHour =
                selectedSoftStarter.MaxNumStartsPerHour.ToString(reportModel.Culture);
            starterDto.IsWarningFor3RW30 =
                starterFilterer.IsRealStartingTimeAboveLimitsFor3RW30;

            // True only for the _3RW44 family when the supply voltage is above 600.
            starterDto.Show3RW40IsolatedNetworkNotification = selectedSoftStarter.Family == SoftStarterFamily._3RW44 &&
                                                              calculationModel.Supply.Voltage > 600;

            starterDto.ThermalLoadPercentage =
                selectedSoftStarter.GetScaledValue(s => s.ThermalLoadPercentage).ToStringCultureSpecific() +
                " %";

            starterDto.ExternalBypassContactor = BypassOrFailsafeContactorString(selectedSoftStarter);
            starterDto.RequiredLineContactor =
                AppendReversingOptionIfValidAndExists(selectedSoftStarter,
                    RequiredLineContactorString(selectedSoftStarter));
            // Required whenever safety is active, except for the _3RW5F family at
            // FailsafeBypassOFF; any other family needs it even at FailsafeBypassOFF.
            starterDto.IsFailsafeContactorRequired = selectedSoftStarter.AdditionalFunctions.IsSafetyFunctionalityActive &&
                                                     (selectedSoftStarter.Family != SoftStarterFamily._3RW5F ||
                                                      selectedSoftStarter.AdditionalFunctions.SafetyLevel !=
                                                      SafetyLevel.FailsafeBypassOFF);
            if (starterDto.IsFailsafeContactorRequired)
            {
                starterDto.RequiredFailsafeContactor = GetFailsafeContactorString();
            }

            // Rounded to two decimals with halves away from zero and printed without exponent,
            // e.g. 3.125 becomes "3.13", then inserted into the localized warning text.
            var minimumSupportedCurrent =
                Math.Round(selectedSoftStarter.MinimumSupportedCurrent, 2,
                    MidpointRounding.AwayFromZero).ToStringWithoutExponentialNotation();
            starterDto.MinimumSupportedCurrentNotification = string.Format(
                LocalizationHelper.GetString("Report_Warning_ConsiderMinimumSupportedCurrent",
                    reportModel.Culture), minimumSupportedCurrent);

            // Family is stored as the raw enum name, not a localized description.
            starterDto.Family = selectedSoftStarter.Family.ToString();
        }

        /// <summary>
        /// Looks up ISO and IEC failsafe contactors for the selected starter; equal texts (ignoring
        /// case) give one value, otherwise IEC "X" and ISO "Y" give "X (IEC) / Y (ISO)".
        /// </summary>
        private string GetFailsafeContactorString()
        {
            var failsafeContactorForIso =
                HandleTechSupportString(
                    repoLineContactor.GetIsoFailsafeContactor(starterFilterer.SelectedSoftStarter));

            var failsafeContactorForIec =
                HandleTechSupportString(
                    repoLineContactor.GetIecFailsafeContactor(starterFilterer.SelectedSoftStarter));


            if (string.Equals(failsafeContactorForIso, failsafeContactorForIec,
                StringComparison.InvariantCultureIgnoreCase))
            {
                return failsafeContactorForIec;
            }

            return failsafeContactorForIec + " (IEC) / " + failsafeContactorForIso + " (ISO)";
        }

        /// <summary>
        /// Only the line contactor text is reset; every other recommended-starter field keeps its
        /// default.
        /// </summary>
        private void SetDefaultValuesToStarterDto(ref SoftStarterReportDto starterDto)
        {
            starterDto.RequiredLineContactor = string.Empty;
        }

        /// <summary>
        /// Builds the bypass contactor text from the repository's semicolon-separated result, where
        /// part 0 is the infeed contactor and part 1 the inside-delta contactor; at least two parts
        /// are needed for the indexing below.
        /// </summary>
        private string BypassOrFailsafeContactorString(SoftStarter starter)
        {
            var contactorCombinationArray = repoLineContactor
                .GetLineContactor(starter, calculationModel.Supply.Voltage)
                .Split(';');

            // Localizes the technical-support marker; the raw parts are still used below to detect
            // that marker.
            var contactorInTheInfeed = HandleTechSupportString(contactorCombinationArray[0]);

            bool isAdvancedSafetySelected = starter.AdditionalFunctions.IsSafetyFunctionalityActive;
            string advancedPrefix = string.Empty;

            // "2 x " is used only when safety is active, the level is not FailsafeBypassOFF and
            // the family is not _3RW5F.
            if (isAdvancedSafetySelected)
            {
                advancedPrefix = starter.AdditionalFunctions.SafetyLevel == SafetyLevel.FailsafeBypassOFF
                    ? string.Empty
                    : starter.Family == SoftStarterFamily._3RW5F
                        ? string.Empty
                        : "2 x ";
            }

            var contactorInsideTheDelta = HandleTechSupportString(contactorCombinationArray[1]);

            // The count prefix is never placed in front of a slot that holds the technical-support
            // notice.
            string insideDeltaPrefix =
                starter.IsInsideDelta && !contactorCombinationArray[1].Equals("Report_ContactTechnical_Notice")
                ? advancedPrefix
                : "";

            string infeedPrefix =
                !contactorCombinationArray[0].Equals("Report_ContactTechnical_Notice") ? advancedPrefix : "";

            // The infeed and inside-delta labels are added only for inside-delta starters and only
            // when the matching contactor text is not blank.
            var contactInfeedSpace = starter.IsInsideDelta && !string.IsNullOrWhiteSpace(contactorInTheInfeed)
                ? " " + LocalizationHelper.GetString("Contactor_InTheInfeed_Description",
                          reportModel.Culture)
                : "";

            var contactDeltaSpace = starter.IsInsideDelta && !string.IsNullOrWhiteSpace(contactorInsideTheDelta)
                ? " " + LocalizationHelper.GetString("Contactor_InsideTheDelta_Description",
                          reportModel.Culture)
                : "";


            // A _3RW5F with active safety below FailsafeBypassOFF inside the delta shows only the
            // inside-delta contactor; its prefix is empty here because the family is _3RW5F.
            if (starter.AdditionalFunctions.IsSafetyFunctionalityActive && starter.Family == SoftStarterFamily._3RW5F &&
                starter.AdditionalFunctions.SafetyLevel != SafetyLevel.FailsafeBypassOFF &&
                starter.IsInsideDelta)
            {
                return insideDeltaPrefix + contactorInsideTheDelta + contactDeltaSpace;
            }

            // For other families with safety and full-speed reverse, the text is built from the
            // cases below; FailsafeBypassOFF shows only the localized
            // reversing-contactor-as-failsafe title.
            if (starter.AdditionalFunctions.IsSafetyFunctionalityActive && starter.Family != SoftStarterFamily._3RW5F &&
                starter.AdditionalFunctions.FullSpeedReverse)
            {

                if (starter.AdditionalFunctions.SafetyLevel == SafetyLevel.FailsafeBypassOFF)
                {
                    return LocalizationHelper.GetString("Report_ReversingContactorAsFailsafe_Title",
                        reportModel.Culture);
                }
                else if (starter.AdditionalFunctions.SafetyLevel != SafetyLevel.FailsafeBypassOFF &&
                         contactorCombinationArray[0].Equals("Report_ContactTechnical_Notice",
                             StringComparison.InvariantCulture) &&
                         starter.IsInsideDelta)
                {
                    // Infeed holds the technical notice and the starter is inside the delta: the
                    // failsafe note follows the delta contactor only.
                    return contactorInsideTheDelta + contactDeltaSpace + " (" +
                           LocalizationHelper.GetString("Report_ReversingContactorAsOneFailsafe_Title",
                               reportModel.Culture) + ")" +
                           (string.IsNullOrWhiteSpace(contactorInsideTheDelta)
                               ? ""
                               : Environment.NewLine) +
                           contactorInTheInfeed + contactInfeedSpace;
                }
                else if (starter.AdditionalFunctions.SafetyLevel != SafetyLevel.FailsafeBypassOFF &&
                         contactorCombinationArray[0].Equals("Report_ContactTechnical_Notice",
                             StringComparison.InvariantCulture) &&
                         !starter.IsInsideDelta)
                {
                    // Infeed holds the technical notice without inside-delta wiring: both
                    // contactors are listed with no failsafe note.
                    return contactorInsideTheDelta + contactDeltaSpace +
                           (string.IsNullOrWhiteSpace(contactorInsideTheDelta)
                               ? ""
                               : Environment.NewLine) +
                           contactorInTheInfeed + contactInfeedSpace;
                }
                else if (starter.AdditionalFunctions.SafetyLevel != SafetyLevel.FailsafeBypassOFF &&
                         starter.IsInsideDelta)
                {
                    // Inside the delta with a real infeed contactor: both contactors get the
                    // failsafe note.
                    return contactorInsideTheDelta + contactDeltaSpace + " (" +
                           LocalizationHelper.GetString("Report_ReversingContactorAsOneFailsafe_Title",
                               reportModel.Culture) + ")" +
                           (string.IsNullOrWhiteSpace(contactorInsideTheDelta)
                               ? ""
                               : Environment.NewLine) +
                           contactorInTheInfeed + contactInfeedSpace + " (" +
                           LocalizationHelper.GetString("Report_ReversingContactorAsOneFailsafe_Title",
                               reportModel.Culture) + ")";
                }

                // Not inside the delta with a real infeed contactor: only the infeed contactor
                // gets the failsafe note.
                return contactorInsideTheDelta + contactDeltaSpace +
                       (string.IsNullOrWhiteSpace(contactorInsideTheDelta)
                           ? ""
                           : Environment.NewLine) +
                       contactorInTheInfeed + contactInfeedSpace + " (" +
                       LocalizationHelper.GetString("Report_ReversingContactorAsOneFailsafe_Title",
                           reportModel.Culture) + ")";
            }

            // Default layout: the inside-delta line, a line break only when that line is not
            // blank, then the infeed line, each with its prefix. The parts "A;" give "A", since
            // the blank delta part adds no line break.
            return insideDeltaPrefix + contactorInsideTheDelta + contactDeltaSpace +
                   (string.IsNullOrWhiteSpace(contactorInsideTheDelta) ? "" : Environment.NewLine) +
                   infeedPrefix + contactorInTheInfeed + contactInfeedSpace;
        }

        /// <summary>
        /// Leaves the text unchanged unless full-speed reverse or reverse-braking stopping is
        /// chosen and the repository finds a non-blank reversing combination.
        /// </summary>
        private string AppendReversingOptionIfValidAndExists(SoftStarter starter, string text)
        {
            if (!starter.AdditionalFunctions.FullSpeedReverse &&
                starter.AdditionalFunctions.StoppingMode != StoppingMode.ReverseBraking)
            {
                return text;
            }

            string reversingContactorCombination =
                repoLineContactor.GetReverseBrakingContactorCombination(starter, starter.SupplyVoltage);

            if (string.IsNullOrWhiteSpace(reversingContactorCombination))
            {
                return text;
            }

            // The same localized option format is filled with "1:" and "2:" to label the two
            // alternatives.
            var optionPrefix1 = string.Format(
                LocalizationHelper.GetString("Report_FeederMainComponentsOption_Description",
                    reportModel.Culture), "1:");

            var optionPrefix2 = string.Format(
                LocalizationHelper.GetString("Report_FeederMainComponentsOption_Description",
                    reportModel.Culture), "2:");

            var inTheInfeed = starter.IsInsideDelta
                ? LocalizationHelper.GetString("Contactor_InTheInfeed_Description",
                    reportModel.Culture)
                : "";

            // Option 1 is the reversing combination with its title, and option 2 on the next line
            // is the original line contactor text.
            return optionPrefix1 + " " + reversingContactorCombination + " " + inTheInfeed + " (" +
                   LocalizationHelper.GetString("Report_ReversingContactorCombination_Title",
                       reportModel.Culture) + ")" + Environment.NewLine +
                   optionPrefix2 + " " + text;
        }

        /// <summary>
        /// Builds the required line contactor text from the same semicolon-separated lookup as the
        /// bypass text: part 0 infeed, part 1 inside delta.
        /// </summary>
        private string RequiredLineContactorString(SoftStarter starter)
        {
            var lineContactorSplit = repoLineContactor
                .GetLineContactor(starter, calculationModel.Supply.Voltage)
                .Split(';');

            var contactInTheInfeedAsText = HandleTechSupportString(lineContactorSplit[0]);

            // For reverse-related setups the inside-delta contactor is dropped and the infeed
            // contactor gets "2 x ", unless it is the technical-support notice.
            bool isReverseRelated = starter.AdditionalFunctions.FullSpeedReverse ||
                                           starter.AdditionalFunctions.StoppingMode == StoppingMode.ReverseBraking;
            var contactInsideTheDeltaAsText =
                isReverseRelated ? "" : HandleTechSupportString(lineContactorSplit[1]);

            var advancedPrefix =
                isReverseRelated && !lineContactorSplit[0].Equals("Report_ContactTechnical_Notice")
                    ? "2 x "
                    : "";

            var contactInfeedSpace = starter.IsInsideDelta && !string.IsNullOrWhiteSpace(contactInTheInfeedAsText)
                ? " " + LocalizationHelper.GetString("Contactor_InTheInfeed_Description",
                          reportModel.Culture)
                : "";

            var contactDeltaSpace = starter.IsInsideDelta && !string.IsNullOrWhiteSpace(contactInsideTheDeltaAsText)
                ? " " + LocalizationHelper.GetString("Contactor_InsideTheDelta_Description",
                          reportModel.Culture)
                : "";

            // True only when ATEX certification is chosen and IsAtexCertRequired holds for this
            // starter.
            bool isAtexCertRequired = starter.AdditionalFunctions.ATEXCertification && IsAtexCertRequired(starter);

            if (!isReverseRelated)
            {
                // A _3RW5F with active safety at FailsafeBypassOFF needs no line contactor unless
                // ATEX is required and the starter is inside the delta, in which case only the
                // inside-delta contactor is listed.
                if (starter.AdditionalFunctions.IsSafetyFunctionalityActive &&
                    starter.Family == SoftStarterFamily._3RW5F &&
                    starter.AdditionalFunctions.SafetyLevel == SafetyLevel.FailsafeBypassOFF)
                {
                    return isAtexCertRequired && starter.IsInsideDelta
                        ? (contactInsideTheDeltaAsText + contactDeltaSpace)
                        : "";
                }
            }

            // Same layout as the bypass text: inside-delta line, a line break only when it is not
            // blank, then the prefixed infeed line.
            return contactInsideTheDeltaAsText + contactDeltaSpace +
                   (string.IsNullOrWhiteSpace(contactInsideTheDeltaAsText)
                       ? ""
                       : Environment.NewLine) +
                   advancedPrefix + contactInTheInfeedAsText + contactInfeedSpace;
        }

        /// <summary>
        /// Copies option flags from the filterer's additional functions rather than from a selected
        /// starter, so this runs even when filtering failed.
        /// </summary>
        private void PopulateAdditionalParametersData(ref SoftStarterReportDto starterDto)
        {
            AdditionalFunctions additionalFunctions = starterFilterer.AdditionalFunctions;
            starterDto.SideBySideMounting = additionalFunctions.SideBySideMounting;
            starterDto.HorizontalMounting = additionalFunctions.HorizontalMounting;
            starterDto.MotorOverloadProtection = additionalFunctions.MotorOverloadProtection;
            starterDto.ThermistorMotorProtection = additionalFunctions.ThermistorMotorProtection;
            starterDto.DeviceOverloadProtection = additionalFunctions.DeviceOverloadProtection;
            starterDto.MotorHeating = additionalFunctions.MotorHeating;
            starterDto.SlowSpeedMode = additionalFunctions.SlowSpeedMode;
            starterDto.Autoparameterization = additionalFunctions.Autoparameterization;
            starterDto.PumpCleaning = additionalFunctions.PumpCleaning;
            starterDto.AnalogOutput = additionalFunctions.AnalogOutput;
            starterDto.ConditionMonitoring = additionalFunctions.ConditionMonitoring;
            starterDto.FullSpeedReverse = additionalFunctions.FullSpeedReverse;
            starterDto.ExternalBypassOperation = additionalFunctions.ExternalBypassOperation;
            starterDto.IntegratedDisplay = additionalFunctions.IntegratedDisplay;
            starterDto.ExternalDisplay = additionalFunctions.ExternalDisplay;
            // The cable description appears only with an external display; otherwise it is blank.
            starterDto.DisplayConnectionCable = !additionalFunctions.ExternalDisplay
                ? ""
                : additionalFunctions.DisplayConnectionCable.GetDescription(reportModel.Culture);

            // None is shown as an empty field instead of its localized description.
            starterDto.HMIType = additionalFunctions.HMIType == HMIType.None
                ? ""
                : additionalFunctions.HMIType.GetDescription(reportModel.Culture);

            starterDto.IP65DoorMountingKit = additionalFunctions.IP65DoorMountingKit;
            starterDto.ATEXCertification = additionalFunctions.ATEXCertification;
            // ATEXCertificationRequired is set only when a starter is selected; otherwise it keeps
            // the DTO default.
            var selectedSoftStarter = starterFilterer.SelectedSoftStarter;
            if (selectedSoftStarter != null)
            {
                starterDto.ATEXCertificationRequired = IsAtexCertRequired(selectedSoftStarter);
            }

            // As with HMI type, None becomes an empty field.
            starterDto.CommunicationModule = additionalFunctions.CommunicationModule == CommunicationModule.None
                ? ""
                : additionalFunctions.CommunicationModule.GetDescription(reportModel.Culture);

            starterDto.OpcUaServer = additionalFunctions.OpcUaServer;
            starterDto.WebServer = additionalFunctions.WebServer;
            starterDto.TorqueControl = additionalFunctions.TorqueControl;
            starterDto.BreakawayTorque = additionalFunctions.BreakawayTorque;
            starterDto.SoftTorque = additionalFunctions.SoftTorque;
            starterDto.StoppingMode = additionalFunctions.StoppingMode.GetDescription(reportModel.Culture);
            starterDto.IsStoppingModeReverseBraking =
                additionalFunctions.StoppingMode == StoppingMode.ReverseBraking;

            starterDto.AlternativeStoppingFunction = additionalFunctions.AlternativeStoppingFunction;
            // NaN is shown as "--- s". CoastDown stopping shows nothing. Other values are rounded
            // to one decimal, with halves rounded away from zero.
            starterDto.RampDownTime = double.IsNaN(starterFilterer.RampDownTime)
                ? "--- s"
                : additionalFunctions.StoppingMode == StoppingMode.CoastDown
                    ? ""
                    : Math.Round(starterFilterer.RampDownTime, 1, MidpointRounding.AwayFromZero)
                      .ToStringCultureSpecific() + " s";
            starterDto.IsSafetyFunctionalityActive = additionalFunctions.IsSafetyFunctionalityActive;
            // The safety level text appears only when safety functionality is active.
            starterDto.SafetyLevel = additionalFunctions.IsSafetyFunctionalityActive
                ? additionalFunctions.SafetyLevel.GetDescription(reportModel.Culture)
                : "";


            // Labels for the option rows are localized here in the report culture.
            starterDto.ATEXCertificationDescription =
                LocalizationHelper.GetString("AdditionalForm_ATEXCertification_Description",
                    reportModel.Culture);

            starterDto.HorizontalMountingDescription =
                LocalizationHelper.GetString("AdditionalForm_HorizontalMounting_Description",
                    reportModel.Culture);

            starterDto.FullSpeedReverseDescription =
                LocalizationHelper.GetString("AdditionalForm_FullSpeedReverse_Description",
                    reportModel.Culture);

            starterDto.IP65DoorMountingKitDescription =
                LocalizationHelper.GetString("AdditionalForm_IP65DoorMountingKit_Description",
                    reportModel.Culture);

            starterDto.IntegratedDisplayDescription =
                LocalizationHelper.GetString("AdditionalForm_IntegratedDisplay_Description",
                    reportModel.Culture);
        }

        /// <summary>
        /// Returns true when the starter is inside the delta or is not of the _3RW55 or _3RW5F
        /// family; for those two, the answer depends on the upper voltage of the configuration
        /// compared with the supply voltage.
        /// </summary>
        private bool IsAtexCertRequired(SoftStarter selectedSoftStarter)
        {
            if (selectedSoftStarter.IsInsideDelta ||
                (selectedSoftStarter.Family != SoftStarterFamily._3RW55 &&
                 selectedSoftStarter.Family != SoftStarterFamily._3RW5F))
            {
                return true;
            }

            var upper = selectedSoftStarter.VoltageConfiguration.Upper;
            // For example a _3RW55, not inside the delta, with upper value 690 needs certification
            // at a supply of 600 but not at 500; an upper value not listed always gives true.
            switch (upper)
            {
                case 480:
                    return calculationModel.Supply.Voltage > Constants.Voltage440;
                case 600:
                    return calculationModel.Supply.Voltage > Constants.Voltage500;
                case 690:
                    return calculationModel.Supply.Voltage > 560;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Without a successful filter the accessory section is hidden and left empty, since the
        /// order numbers need a selected starter.
        /// </summary>
        private AccessoryMLFBDto PopulateAccessoryArticleNumbers()
        {
            var accessoryDto = new AccessoryMLFBDto { IsVisible = filterSuccess };

            if (!filterSuccess)
            {
                return accessoryDto;
            }

            var accessoryMLFBResult = mlfbCalculator.CalculateAccessoryMLFB(starterFilterer.SelectedSoftStarter);
            accessoryDto.CommunicationModuleMLFB =
                HandleNotApplicableString(accessoryMLFBResult.CommunicationModuleMLFB);
            accessoryDto.ComConnectionCableMLFB = HandleNotApplicableString(accessoryMLFBResult.ComConnectionCableMLFB);
            accessoryDto.ExternalDisplayMLFB = HandleNotApplicableString(accessoryMLFBResult.ExternalDisplayMLFB);
            accessoryDto.ExternalDisplayConnectionCableMLFB =
                HandleNotApplicableString(accessoryMLFBResult.ExternalDisplayConnectionCableMLFB);

            accessoryDto.IP65DoorMountingKitMLFB =
                HandleNotApplicableString(accessoryMLFBResult.IP65DoorMountingKitMLFB);

            accessoryDto.IntegratedDisplayMLFB = HandleNotApplicableString(accessoryMLFBResult.IntegratedDisplayMLFB);
            accessoryDto.IntegratedDisplayConnectionCableMLFB =
                HandleNotApplicableString(accessoryMLFBResult.IntegratedDisplayConnectionCableMLFB);

            accessoryDto.HingedLidMLFB = HandleNotApplicableString(accessoryMLFBResult.HingedLidMLFB);
            // The option 1 results for Q91 and Q92 go into the fields without an option suffix;
            // only Q91 also has an option 2 field.
            accessoryDto.Q91BrakingContactorMLFB =
                HandleNotApplicableString(accessoryMLFBResult.Q91BrakingContactorMLFBOption1);

            accessoryDto.Q92BrakingContactorMLFB =
                HandleNotApplicableString(accessoryMLFBResult.Q92BrakingContactorMLFBOption1);

            accessoryDto.Q91BrakingContactorMLFBOption2 =
                HandleNotApplicableString(accessoryMLFBResult.Q91BrakingContactorMLFBOption2);

            accessoryDto.BypassContactorOption1 =
                HandleNotApplicableString(accessoryMLFBResult.BypassContactorOption1);

            accessoryDto.BypassContactorOption2 =
                HandleNotApplicableString(accessoryMLFBResult.BypassContactorOption2);
            accessoryDto.AdditionalFanMLFB = HandleNotApplicableString(accessoryMLFBResult.AdditionalFanMLFB);
            accessoryDto.PushInLugsForWallMountingMLFB =
                HandleNotApplicableString(accessoryMLFBResult.PushInLugsForWallMountingMLFB);

            AdditionalFunctions additionalFunctions = starterFilterer.AdditionalFunctions;
            var connectionCableWithLength = !additionalFunctions.ExternalDisplay
                ? ""
                : additionalFunctions.DisplayConnectionCable.GetDescription(reportModel.Culture);

            // The cable label is followed by the cable description in parentheses; without an
            // external display the parentheses stay empty.
            accessoryDto.ExternalDisplayConnectionCableDescriptionWithLength =
                LocalizationHelper.GetString("Report_DisplayConnectionCable_Description",
                    reportModel.Culture) + " (" + connectionCableWithLength + ")";
            return accessoryDto;
        }

        /// <summary>
        /// Fills IEC feeder components for the selected starter and the coordination type from the
        /// header data; hidden and empty when filtering failed.
        /// </summary>
        private FeederIECComponentDto PopulateFeederComponentsIECData()
        {
            var feederDto = new FeederIECComponentDto { IsVisible = filterSuccess };
            if (!filterSuccess)
            {
                return feederDto;
            }

            var coordinationType = reportData.CoordinationType;
            // The repository returns a positional array: 0 and 1 are the two Iq values, 2 the
            // motor starter protector, 3 the semiconductor fuse, 4 the line protection fuse, 5 the
            // all-range fuse.
            string[] iecComponents = repoFeederComponent.GetIECComponents(starterFilterer.SelectedSoftStarter,
                coordinationType);

            // The raw value is kept so the technical-support marker can still be recognised after
            // the DTO field has been localized.
            string lineProtectionFuseMLFB = iecComponents[4];
            feederDto.CoordinationType = CoordinationTypeAsString(coordinationType);
            feederDto.IqMotorStarterProtector = iecComponents[0];
            feederDto.IqAllFuse = iecComponents[1];
            feederDto.MotorStarterProtectorMLFB = iecComponents[2];
            feederDto.SemiconductorFuseMLFB = iecComponents[3];
            feederDto.LineProtectionFuseMLFB = HandleTechSupportString(iecComponents[4]);
            feederDto.AllRangeFuseMLFB = iecComponents[5];

            // Uses the localized line protection fuse, so a technical-support notice also counts
            // as an available fuse option here.
            var fuseOptionsAvailable = !string.IsNullOrEmpty(feederDto.SemiconductorFuseMLFB) ||
                                       !string.IsNullOrEmpty(feederDto.LineProtectionFuseMLFB) ||
                                       !string.IsNullOrEmpty(feederDto.AllRangeFuseMLFB);
            // A motor starter protector selects its disclaimer; the checks below apply only when
            // there is none.
            if (!string.IsNullOrEmpty(feederDto.MotorStarterProtectorMLFB))
            {
                feederDto.MotorStarterProtector3rv3vaDisclaimer =
                    LocalizationHelper.GetString("MotorStarterProtector_3rv3va_Disclaimer",
                        reportModel.Culture);
            }

            // Without a protector, fuses get their own disclaimer, except when the line protection
            // fuse is the technical-support notice; in that case no disclaimer is set here.
            var isNotTechnicalAssistance =
                !lineProtectionFuseMLFB.Equals("Report_ContactTechnical_Notice", StringComparison.InvariantCulture);
            if (string.IsNullOrEmpty(feederDto.MotorStarterProtectorMLFB) &&
                fuseOptionsAvailable && isNotTechnicalAssistance)
            {

                feederDto.MotorStarterProtector3rv3vaDisclaimer =
                    LocalizationHelper.GetString("Fuses_Disclaimer",
                        reportModel.Culture);
            }

            // With neither protector nor any fuse the disclaimer is cleared.
            if (string.IsNullOrEmpty(feederDto.MotorStarterProtectorMLFB) && !fuseOptionsAvailable)
            {
                feederDto.MotorStarterProtector3rv3vaDisclaimer = string.Empty;
            }

            return feederDto;
        }

        /// <summary>
        /// Fills up to four UL options from components and circuit breakers for the chosen SCCR
        /// type and supply voltage; hidden and empty when filtering failed.
        /// </summary>
        private FeederULComponentDto PopulateFeederComponentsULOptionsData()
        {
            var feederDto = new FeederULComponentDto { IsVisible = filterSuccess };

            if (!filterSuccess)
            {
                return feederDto;
            }

            var selectedType = reportData.SCCRType;

            var foundULComponents = repoFeederComponent.GetULComponents(starterFilterer.SelectedSoftStarter,
                selectedType, calculationModel.Supply.Voltage);

            var foundULCircuitBreakers = repoFeederComponent.GetCircuitBreakers(
                starterFilterer.SelectedSoftStarter,
                selectedType,
                calculationModel.Supply.Voltage);

            feederDto.SCCRType = selectedType == SCCRType.None
                ? ""
                : selectedType.GetDescription(reportModel.Culture);

            if (foundULComponents != null && foundULCircuitBreakers != null)
            {
                // When both lookups report "N/A" as their first entry, the section is marked not
                // applicable and no option is filled.
                if (foundULComponents[0] == "N/A" && foundULCircuitBreakers[0] == "N/A")
                {
                    feederDto.NotApplicable = true;

                    feederDto.Option1 = string.Empty;
                    feederDto.Option2 = string.Empty;
                    feederDto.Option3 = string.Empty;
                    feederDto.Option4 = string.Empty;
                    return feederDto;
                }

                // When only one lookup reports "N/A", that entry is blanked so PlaceULOptions
                // skips it and the other lookup's results are still placed.
                if (foundULComponents[0] == "N/A")
                {
                    foundULComponents[0] = "";
                }
                else if (foundULCircuitBreakers[0] == "N/A")
                {
                    foundULCircuitBreakers[0] = "";
                }
            }
            else if (foundULComponents == null && foundULCircuitBreakers == null)
            {
                feederDto.ContactTechnicalAssistance = true;
            }
            else if (foundULComponents == null)
            {
                foundULComponents = new string[0];
            }
            else
            {
                foundULCircuitBreakers = new string[0];
            }

            // Components are placed before circuit breakers, so breakers take the slots left after
            // the components.
            PlaceULOptions(ref feederDto, foundULComponents);
            PlaceULOptions(ref feederDto, foundULCircuitBreakers, true);

            return feederDto;
        }

        /// <summary>
        /// Writes non-empty entries into Option1 to Option4, starting after the highest filled
        /// slot; entries past slot 4 are dropped. Components ["", "C1", "C2"] then breakers ["B1",
        /// "B2", "B3"] give Option1 C1, Option2 C2, Option3 B1 and Option4 B2, with the last two
        /// marked as circuit breakers.
        /// </summary>
        private void PlaceULOptions(ref FeederULComponentDto feederDto, string[] components,
            bool isCircuitBreaker = false)
        {
            var placeIndex = 1;
            // Nothing is placed for a null list or when all four slots are already full.
            if (components == null || !string.IsNullOrEmpty(feederDto.Option4))
            {
                return;
            }

            if (!string.IsNullOrEmpty(feederDto.Option3))
            {
                placeIndex = 4;
            }
            else if (!string.IsNullOrEmpty(feederDto.Option2))
            {
                placeIndex = 3;
            }
            else if (!string.IsNullOrEmpty(feederDto.Option1))
            {
                placeIndex = 2;
            }


            foreach (var component in components)
            {
                if (string.IsNullOrEmpty(component))
                {
                    continue;
                }

                // Once placeIndex passes 4, no case matches, so later entries are skipped without
                // error.
                switch (placeIndex)
                {
                    case 1:
                        feederDto.Option1 = component;
                        feederDto.IsOption1CircuitBreaker = isCircuitBreaker;

                        break;
                    case 2:
                        feederDto.Option2 = component;
                        feederDto.IsOption2CircuitBreaker = isCircuitBreaker;

                        break;
                    case 3:
                        feederDto.Option3 = component;
                        feederDto.IsOption3CircuitBreaker = isCircuitBreaker;
                        break;
                    case 4:
                        feederDto.Option4 = component;
                        feederDto.IsOption4CircuitBreaker = isCircuitBreaker;
                        break;
                }

                placeIndex++;
            }
        }

        /// <summary>
        /// None gives an empty string and Type1 and Type2 give "1" and "2"; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private string CoordinationTypeAsString(CoordinationType type)
        {
            switch (type)
            {
                case CoordinationType.None:
                    return "";
                case CoordinationType.Type1:
                    return "1";
                case CoordinationType.Type2:
                    return "2";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Fills recommended starter settings from a positional array of at least seven strings
        /// from the settings service; hidden and empty when filtering failed.
        /// </summary>
        private RecommendedSettingsDto PopulateStarterRecommendedSettings()
        {
            var recommendDto = new RecommendedSettingsDto { IsVisible = filterSuccess };
            if (!filterSuccess)
            {
                return recommendDto;
            }

            var settingsValues = settingsRecommendService.GetSettings(starterFilterer.SelectedSoftStarter,
                calculationModel);

            // Units are appended to the starting voltage and the rated operational current only
            // when the value is not empty.
            recommendDto.StartingVoltage = settingsValues[0] != ""
                ? settingsValues[0] + " " + calculationModel.GetUnit(s => s.SOSTRelStartingVoltage)
                : settingsValues[0];

            recommendDto.StartingTorque = settingsValues[1];
            recommendDto.LimitingTorque = settingsValues[2];
            // The starting time always gets a unit, so an empty value gives a leading space
            // followed by the unit.
            recommendDto.StartingTime = settingsValues[3] + " " +
                                        calculationModel.GetUnit(s => s.RealStartingTime);

            recommendDto.RelativeStartingCurrent = HandleDeactivatedText(settingsValues[4]);
            recommendDto.RatedOperationalCurrent = settingsValues[5] != ""
                ? settingsValues[5] + " " + calculationModel.GetUnit(s => s.SOSTAbsStartingCurrent)
                : settingsValues[5];
            // Index 6 must be an OverloadClassType name; any other non-empty text makes Enum.Parse
            // throw.
            recommendDto.OverloadClass = HandleOverloadClassLocalization(settingsValues[6]);

            // Uses reflection to set the filterer's non-public instance field isModelChanged to
            // false; if no such field exists, nothing changes.
            var isModelChangedField =
                typeof(SoftStarterFilterer).GetField("isModelChanged",
                    BindingFlags.NonPublic | BindingFlags.Instance);
            if (isModelChangedField != null)
            {
                isModelChangedField.SetValue(starterFilterer, false);
            }

            return recommendDto;
        }

        /// <summary>
        /// Fills data-quality messages from a positional array: 0 total, 1 motor, 2 load and, only
        /// in load-type simulations, 3 inertia.
        /// </summary>
        private DataQualityMessageDto PopulateQualityData()
        {
            var qualityDto = new DataQualityMessageDto { IsVisible = filterSuccess };
            if (!filterSuccess)
            {
                return qualityDto;
            }

            string[] infoMessages = qualityModel.ConstructDataQualityInfoMessage(reportModel.Culture);
            qualityDto.Total = infoMessages[0];
            qualityDto.Motor = infoMessages[1];
            qualityDto.Load = infoMessages[2];

            if (calculationModel.simulationType == SimulationType.BasedOnLoadType)
            {
                qualityDto.Inertia = infoMessages[3];
            }


            return qualityDto;
        }

        /// <summary>
        /// Null or empty becomes null; the deactivated marker is localized and any other text
        /// passes through.
        /// </summary>
        private string HandleDeactivatedText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            return text.Equals("Deactivated_Description")
                ? LocalizationHelper.GetString(text, reportModel.Culture)
                : text;
        }

        /// <summary>
        /// Null or empty becomes null; otherwise the text is parsed as an enum name and its
        /// localized description returned.
        /// </summary>
        private string HandleOverloadClassLocalization(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            return ((OverloadClassType) Enum.Parse(typeof(OverloadClassType), text)).GetDescription(
                reportModel.Culture);
        }

        private string HandleNotApplicableString(string text)
        {
            return HandleNotApplicableStringLocalization(text, reportModel.Culture);
        }

        /// <summary>
        /// Null stays null; only the exact not-applicable marker, compared ordinally, is localized,
        /// and other text passes through unchanged.
        /// </summary>
        private static string HandleNotApplicableStringLocalization(string text, CultureInfo culture)
        {
            return text == null
                ? null
                : text.Equals("NotApplicable_Description")
                    ? LocalizationHelper.GetString(text, culture)
                    : text;
        }

        private string HandleTechSupportString(string text)
        {
            return HandleTechSupportStringLocalization(text, reportModel.Culture);
        }

        /// <summary>
        /// Null stays null; only the exact technical-support marker, compared ordinally, is
        /// localized.
        /// </summary>
        private static string HandleTechSupportStringLocalization(string text, CultureInfo culture)
        {
            if (text == null)
            {
                return null;
            }

            return text.Equals("Report_ContactTechnical_Notice")
                ? LocalizationHelper.GetString(text, culture)
                : text;
        }

        /// <summary>
        /// True only in load-class mode with a real load class and a calculated starting time, i.e.
        /// one that is not NaN.
        /// </summary>
        private bool LoadClassSelected()
        {
            return calculationModel.simulationType == SimulationType.BasedOnLoadClass &&
                   calculationModel.LoadClass != ReducedOverLoadClassType.Class_NotApplicable &&
                   !double.IsNaN(calculationModel.RealStartingTime);
        }

        #region PresenterVisitor

        /// <summary>
        /// Stores the data-tab motor for the motor-selection check and for reporting a motor that
        /// has notifications.
        /// </summary>
        public void VisitDataTab(Motor viewMotor, bool isAutoSelectionWrtRatedCurrent)
        {
            dataTabMotor = viewMotor;
        }

        /// <summary>
        /// Stores the calculation model that nearly every section reads.
        /// </summary>
        public void VisitGraphTab(CalculationModel value)
        {
            calculationModel = value;
        }

        /// <summary>
        /// Stores the filterer used for the selection check, starter data and the reflection reset
        /// in the settings section.
        /// </summary>
        public void VisitSelectionTab(SoftStarterFilterer filterer)
        {
            starterFilterer = filterer;
        }

        /// <summary>
        /// Stores the header data used for project and contact fields and for coordination and SCCR
        /// types.
        /// </summary>
        public void VisitReportTab(ReportHeaderData headerData)
        {
            reportData = headerData;
        }

        /// <summary>
        /// Stores the model whose info messages fill the data-quality section.
        /// </summary>
        public void VisitDataQuality(DataQualityModel model)
        {
            qualityModel = model;
        }

        #endregion
    }
}
