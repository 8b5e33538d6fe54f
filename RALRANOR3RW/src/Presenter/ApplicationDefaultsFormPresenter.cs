/*
 * Shows the application defaults dialog for the SI and ASMS metric systems. Execute loads both
 * stored sets and hands them to a data-tab presenter and a report-tab presenter, whose
 * notifications are forwarded; SaveButtonClicked writes both sets back. Separately from the
 * dialog, load update and delete events rewrite any stored default that refers to the affected
 * load.
 */
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.ViewAbstraction;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALRANOR_3RW.Presenter
{

    public class ApplicationDefaultsFormPresenter : FormPresenterBase<IApplicationsDefaultsForm, ApplicationDefaultsFormPresenter>, ICommand<ApplicationDefaultsCommandData>
    {
        private readonly IApplicationSettings applicationSettings;

        private readonly DataTabDefaultsControlPresenter dPresenter;
        private readonly ReportTabDefaultsControlPresenter rPresenter;

        /// <summary>
        /// The copies the dialog edits. Execute fills them and SaveButtonClicked writes them back,
        /// so saving relies on Execute having run first.
        /// </summary>
        private ApplicationDefaults defaultsSI, defaultsASMS;

        public ApplicationDefaultsFormPresenter(IApplicationsDefaultsForm view 
            , IApplicationController controller
            , IApplicationSettings settings
            , ICustomLoadRepository loadRepo)
            : base(view, controller)
        {
            view.Presenter = this;

            applicationSettings = settings;
            dPresenter = new DataTabDefaultsControlPresenter(view.DataTabDefaultsControl, loadRepo);
            rPresenter = new ReportTabDefaultsControlPresenter(view.ReportTabDefaultsControl);

            // Notifications from the tabs are re-raised as this presenter's own.
            dPresenter.NotificationRaised += (sender, args) =>
                {
                    OnNotificationRaised(args);
                };
            rPresenter.NotificationRaised += (sender, args) =>
                {
                    OnNotificationRaised(args);
                };
            
            // Subscribed at construction, so stored defaults follow load changes even while the
            // dialog is closed.
            EventAggregator.Instance.Subscribe<ItemUpdated<Load>>(HandleLoadUpdate);
            EventAggregator.Instance.Subscribe<ItemDeleted<Load>>(HandleLoadDelete);
        }

        private void HandleLoadUpdate(ItemUpdated<Load> eventData)
        {
            // The event's Id is the old load id, and the item's Id is the new one.
            HandleLoadModification(eventData.Id.ToString(), eventData.Item.Id.ToString());
        }

        private void HandleLoadDelete(ItemDeleted<Load> eventData)
        {
            // References to a deleted load fall back to the predefined load whose LoadType is
            // None. Single throws unless exactly one such load exists.
            var normalStartLoadGuid = Load.PredefinedLoadTypes.Single(s => s.LoadType == LoadType.None).Id;
            HandleLoadModification(eventData.Id, normalStartLoadGuid.ToString());
        }

        /// <summary>
        /// Reads fresh copies from settings instead of using the fields, and saves only a metric
        /// set whose LoadId matched. The dialog's in-memory copies are not changed.
        /// </summary>
        private void HandleLoadModification(string oldId, string newId)
        {
            var defaultsSI = applicationSettings.GetUserDefaults(MetricSystem.SI);
            var defaultsASMS = applicationSettings.GetUserDefaults(MetricSystem.ASMS);
            if (defaultsSI.LoadId == oldId)
            {
                defaultsSI.LoadId = newId;
                applicationSettings.SaveUserDefaults(defaultsSI);
            }
            if (defaultsASMS.LoadId == oldId)
            {
                defaultsASMS.LoadId = newId;
                applicationSettings.SaveUserDefaults(defaultsASMS);
            }
        }

        public void Execute(ApplicationDefaultsCommandData commandData)
        {
            defaultsSI = applicationSettings.GetUserDefaults(MetricSystem.SI);
            defaultsASMS = applicationSettings.GetUserDefaults(MetricSystem.ASMS);

            // The SI set takes the ASMS report header, so the report tab starts from the ASMS
            // header for both sets.
            defaultsSI.ReportHeaderData = defaultsASMS.ReportHeaderData;

            // The data tab receives both sets, together with the active metric system's key and
            // the load choices.
            dPresenter.Init(applicationSettings.ActiveMetricSystem.Key, defaultsSI, defaultsASMS, commandData.LoadOptions);
            rPresenter.Init(defaultsSI.ReportHeaderData);

            view.ActiveTab = 0;
            view.Run();
        }

        public void SaveButtonClicked()
        {
            applicationSettings.SaveUserDefaults(defaultsSI);
            applicationSettings.SaveUserDefaults(defaultsASMS);
            view.CloseForm();
        }

        /// <summary>
        /// Closes without saving; the next Execute reloads both sets from settings.
        /// </summary>
        public void CancelButtonClicked()
        {
            view.CloseForm();
        }
    }

    /// <summary>
    /// Carries the load choices, as key/value pairs, that Execute hands to the data tab.
    /// </summary>
    public class ApplicationDefaultsCommandData
    {
        private readonly IEnumerable<KeyValuePair<string, string>> loadOptions;

        public IEnumerable<KeyValuePair<string, string>> LoadOptions
        {
            get { return loadOptions; }
        }

        public ApplicationDefaultsCommandData(IEnumerable<KeyValuePair<string, string>> options)
        {
            loadOptions = options;
        }
    }
}
