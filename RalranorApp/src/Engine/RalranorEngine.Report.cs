using System.Globalization;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.SoftStarterRecommendedSettings;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.Presenter.Commands;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The report: the report tab on its elements, the report runner and the report command, the
    /// preview the page asks for (GetReportContent) and the contactors of the article number
    /// lists, which the selection tab takes from a report model when the selection changes.
    /// </summary>
    public sealed partial class RalranorEngine
    {
        private ReportTabView reportTabView;
        private GenerateReportCommand generateReportCommand;
        private ReportTabPresenter reportTabPresenter;

        /// <summary>
        /// The HTML of the preview the report tab last asked for.
        /// </summary>
        private string reportContent;

        /// <summary>
        /// The view, the services and the command are made once; the report tab presenter at each
        /// start of a simulation, on its header data.
        /// </summary>
        partial void CreateReport()
        {
            if (reportTabView == null)
            {
                reportTabView = new ReportTabView(this);
                // In the order the report command reads the settings: starting voltage, starting
                // torque, limiting torque, starting time, starting current, rated operational
                // current, overload class.
                container.InjectInstance<IRecommendSoftStarterSettingsService>(new RecommendSoftStarterSettingsService(new List<RecommendedSetting>
                {
                    new StartingVoltageSetting(),
                    new StartingTorqueSetting(),
                    new LimitingTorqueSetting(),
                    new StartingTimeSetting(),
                    new StartingCurrentLimitSetting(),
                    new RatedOperationalCurrentSetting(),
                    new OverloadClassSetting()
                }));
                container.InjectInstance<IReportRunner>(new ReportRunner(dependencies.ReportHandler));
                // The command is kept as itself too: the preview and the contactors for the order
                // lists are not on ICommand.
                generateReportCommand = new GenerateReportCommand(container);
                container.InjectInstance<ICommand<GenerateReportCommandData>>(generateReportCommand);
            }

            reportTabPresenter = new ReportTabPresenter(reportTabView, feederComponentRepository, filterer, reportHeaderData, settings, TriggerReport);
            visitablePresenters.Insert(visitablePresenters.IndexOf(dataQualityPresenter), reportTabPresenter);
            ShowNotificationsOf(reportTabPresenter);

            // The selection tab raises this just before it rebuilds its article number lists,
            // whose contactor entries it takes from the last report model it was given.
            selectionTabPresenter.SelectionChanged += (sender, e) =>
                selectionTabPresenter.GetReportModel(generateReportCommand.GetContactorsForOrder(ReportCommandData(new CultureInfo(settings.ActiveUILanguage.Key))));
        }

        partial void BuildReportContent(ref string content)
        {
            reportContent = "";
            reportTabPresenter.GetReportContent();
            content = reportContent;
        }

        /// <summary>
        /// What the report tab asks for in the report's language: the preview (generate false),
        /// kept for GetReportContent, or the report itself, which the runner hands to the app to
        /// print. The third flag is false at both calls of the tab and changes nothing here.
        /// </summary>
        private void TriggerReport(CultureInfo culture, bool generate, bool third)
        {
            var data = ReportCommandData(culture);
            if (generate)
            {
                applicationController.Execute(data);
            }
            else
            {
                reportContent = generateReportCommand.GetReportContent(data);
            }
        }

        /// <summary>
        /// The report command visits the presenters of the simulation under way; a report the app
        /// can't run is told as a notification, also when the app fails after the call ended.
        /// </summary>
        private GenerateReportCommandData ReportCommandData(CultureInfo culture)
        {
            return new GenerateReportCommandData(visitablePresenters, culture, () => Run(() =>
            {
                var failure = new Notification();
                failure.AddNotification(NotificationMessage.CanNotRunReport);
                OnNotificationRaised(this, new NotificationRaisedEventArgs { Notification = failure });
            }));
        }
    }
}
