/*
 * Restores a project held in the shared simulation state into the running application. Execute
 * runs LoadSaveModel on a worker thread and blocks until it returns. LoadSaveModel checks the
 * saved model's version and error notifications. It then applies the project at once, or hands the
 * apply step to the view when the project's metric system differs from the active one. Applying
 * saves the metric, re-imports a user-defined motor and load, publishes ProjectOpened with the
 * import notifications and clears the saved state, and failures are reported through the view as
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Reflection;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Model.SaveProject;
using RALRANOR_3RW.Model.SaveProject.UpdateRules;
using RALRANOR_3RW.Model.SoftStarterFilter;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class LoadSavedStateCommand : ICommand<LoadSavedStateCommandData>
    {
        #region fields
        /// <summary>
        /// The filter list and maximizer are read only by UpdateSaveModel, which hands them to the
        /// saved model's filterer.
        /// </summary>
        protected readonly IList<ISoftStarterFilter> filters;
        protected readonly ISoftStarterStartsMaximizer maximizer;
        protected readonly IList<SaveModelUpdateRule> updateRules;
        protected readonly IApplicationSettings applicationSettings;
        protected readonly IImportService<Motor> motorImportService;
        protected readonly IImportService<Load> loadImportService;
        /// <summary>
        /// Set on each Execute from the command data; every notification, the metric prompt and
        /// both import dialogs go through it.
        /// </summary>
        protected IProjectFileForm view;
        /// <summary>
        /// Recreated on each Execute; HandleCustomMotor and HandleCustomLoad add their import
        /// messages, and the list is handed to ProjectOpened.
        /// </summary>
        protected IList<NotificationMessage> notificationsToBeRaised;
        /// <summary>
        /// SaveStateCommand writes SavedModel here; this command clears it once the apply step runs
        /// without an exception, whether or not the imports succeeded.
        /// </summary>
        protected ISimulationState globalState;
        #endregion

        #region constructor
        public LoadSavedStateCommand(IApplicationSettings settings, IImportService<Motor> motorImportService, IImportService<Load> loadImportService,
          IList<ISoftStarterFilter> filterList, ISoftStarterStartsMaximizer softStarterMaximizer, IList<SaveModelUpdateRule> updateRules, ISimulationState state)
        {
            applicationSettings = settings;
            this.motorImportService = motorImportService;
            this.loadImportService = loadImportService;
            filters = filterList;
            maximizer = softStarterMaximizer;
            this.updateRules = updateRules;
            this.globalState = state;
        }
        #endregion

        #region methodes
        public void Execute(LoadSavedStateCommandData commandData)
        {
            notificationsToBeRaised = new List<NotificationMessage>();
            view = commandData?.View;

            try
            {
                // Wait blocks until LoadSaveModel returns, and an exception from it arrives
                // wrapped in an AggregateException. Because the apply step is an async delegate,
                // Wait only covers it up to its first await; later failures are handled by that
                // delegate's own catch.
                Task.Run(() =>
                {
                    LoadSaveModel();
                }
                ).Wait();
            }
            catch (Exception)
            {
                ShowNotification(NotificationMessage.LoadingUserInfoFailed);
            }
        }

        protected void LoadSaveModel()
        {
            // Both checks end without further notice; IsModelValidToOpen has already shown its own
            // notification when it rejects the model.
            if (!this.globalState.HasSavedModel) { return; }
            if (!IsModelValidToOpen(this.globalState.SavedModel)) { return; }

            // The delegate is an Action, so whoever invokes it does not await it; it runs
            // synchronously up to the first pending await and continues without returning to the
            // captured context because of ConfigureAwait(false).
            Action metricChange = async delegate
            {
                try
                {
                    // The metric is stored first so the view is then given the setting just saved.
                    applicationSettings.SaveMetricSystem(this.globalState.SavedModel.CalculationModel.Metric);
                    view.ActiveMetricSystem = applicationSettings.ActiveMetricSystem.Key.ToString();
                    // The imports run one after the other; if the motor import throws, the load
                    // import is skipped and the catch reports OpenProjectFailed.
                    var customMotorStatus = await HandleCustomMotor(this.globalState.SavedModel).ConfigureAwait(false);
                    var customLoadStatus = await HandleCustomLoad(this.globalState.SavedModel).ConfigureAwait(false);
                    this.globalState.SavedModel.ReportHeaderData.ActiveCulture = this.applicationSettings.ActiveUILanguage.Key;
                    // ProjectOpened is published only when both imports succeed, yet the saved
                    // state is reset either way.
                    if (customMotorStatus && customLoadStatus)
                    {
                        EventAggregator.Instance.Publish(new ProjectOpened(this.globalState.SavedModel, this.notificationsToBeRaised));
                    }
                    this.globalState.ResetSavedState();
                }
                catch (Exception)
                {
                    ShowNotification(NotificationMessage.OpenProjectFailed);
                }
            };

            // Same metric system: apply at once. Otherwise the view receives the delegate and
            // decides whether to invoke it; if it never does, the saved model stays in
            // globalState.
            if (applicationSettings.ActiveMetricSystem.Key == this.globalState.SavedModel.CalculationModel.Metric)
            {
                metricChange();
            }
            else
            {
                this.view.IsMetricSystemChangeOk(metricChange);
            }
        }

        protected void ShowNotification(NotificationMessage msg)
        {
            this.view.ShowNotification(msg);
        }

        /// <summary>
        /// Same version as the application: accepted without further checks. Otherwise a stale soft
        /// starter error is dropped, and any remaining error rejects the model with a notice naming
        /// the minimum required version, worded for an older or newer save. An error-free older
        /// save is accepted and an error-free newer one is rejected as incompatible. False is
        /// returned only after a notification.
        /// </summary>
        protected bool IsModelValidToOpen(SaveModel save)
        {
            if (save.Version == applicationSettings.SaveVersion) { return true; }

            RemoveSoftStarterNotSelectedErrorIfApplicable(ref save);
            if (HasErrors(save))
            {
                if (IsOldVersion(save.Version))
                {
                    ShowNotification(NotificationMessage.OlderSaveVersionWithError(save.MinimumRequiredApplicationVersion));
                }
                else
                {
                    ShowNotification(NotificationMessage.NewerSaveVersionWithError(save.MinimumRequiredApplicationVersion));
                }
                return false;
            }

            if (IsOldVersion(save.Version)) { return true; }

            ShowNotification(NotificationMessage.IncompatibleSaveVersion(save.MinimumRequiredApplicationVersion));
            return false;
        }

        /// <summary>
        /// Old saves with no soft starter selected carry a select-a-soft-starter error. It is
        /// removed in place before HasErrors runs, so that error alone does not block opening.
        /// </summary>
        protected void RemoveSoftStarterNotSelectedErrorIfApplicable(ref SaveModel save)
        {
            if (IsOldVersion(save.Version) &&
              save.Filterer.SelectedSoftStarter == null)
            {
                save.Filterer.RemoveNotification(NotificationMessage.SelectASoftStarterErrorNotificationId);
            }
        }

        /// <summary>
        /// Textual comparison under the invariant culture, not numeric: a save version sorting
        /// before SaveVersion counts as older, e.g. "2.1" against "2.3". Equal strings are not
        /// older.
        /// </summary>
        protected bool IsOldVersion(string saveVersion)
        {
            return string.Compare(saveVersion, applicationSettings.SaveVersion, StringComparison.InvariantCulture) < 0;
        }

        /// <summary>
        /// Event handlers are not followed: they lead back into the model (the filterer listens
        /// to the calculation model it holds) and the search would not end.
        /// </summary>
        protected bool HasErrors(object obj)
        {
            // Reads every instance field of the runtime type, public or not, skipping primitive
            // and delegate values; GetFields does not return private fields declared on base
            // classes. A Notification with messages reports its own errors, and every non-null
            // value is then searched recursively, so the first error anywhere in the graph returns
            // true.
            var fieldsToCheck = from f in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) where !f.GetValue(obj).IsPrimitive() && !(f.GetValue(obj) is Delegate) select f;
            foreach (var field in fieldsToCheck)
            {
                if (field.GetValue(obj) is Notification notification && notification.NotificationMessages != null && notification.HasErrors()) return true;
                if (field.GetValue(obj) != null && HasErrors(field.GetValue(obj))) return true;
            }
            return false;
        }

        /// <summary>
        /// Stock loads need no import and count as success. A user-defined load is re-imported with
        /// the motor's RatedSpeed, and a failed import returns false, which keeps ProjectOpened
        /// from being published. On success the designation is copied back when an item is
        /// returned, and the result's message is always queued.
        /// </summary>
        protected async Task<bool> HandleCustomLoad(SaveModel save)
        {
            if (!save.CalculationModel.Load.IsUserDefined) { return true; }

            var result = await loadImportService.ImportItem(save.CalculationModel.Load, view, save.CalculationModel.Motor.RatedSpeed).ConfigureAwait(false);

            if (!result.IsSuccess) { return false; }

            if (result.ImportedItem != null)
            {
                save.CalculationModel.Load.Designation = result.ImportedItem.Designation;
            }

            notificationsToBeRaised.Add(result.NotificationMessage);

            return true;
        }

        /// <summary>
        /// Follows the same pattern for the motor. The imported order number goes to both the
        /// calculation motor and the view motor, but an Id is taken from the import only where the
        /// saved one is Guid.Empty, so existing Ids stay.
        /// </summary>
        protected async Task<bool> HandleCustomMotor(SaveModel save)
        {
            if (!save.CalculationModel.Motor.IsUserDefined) return true;

            var result = await motorImportService.ImportItem(save.CalculationModel.Motor, view).ConfigureAwait(false);

            if (!result.IsSuccess) return false;

            if (result.ImportedItem != null)
            {
                save.CalculationModel.Motor.OrderNo = result.ImportedItem.OrderNo;
                save.ViewMotor.OrderNo = result.ImportedItem.OrderNo;
                if (save.ViewMotor.Id == Guid.Empty) { save.ViewMotor.Id = result.ImportedItem.Id; }
                if (save.CalculationModel.Motor.Id == Guid.Empty) { save.CalculationModel.Motor.Id = result.ImportedItem.Id; }
            }
            notificationsToBeRaised.Add(result.NotificationMessage);
            return true;
        }

        /// <summary>
        /// The filterer first gets this command's filter list and maximizer, then SaveModelUpdater
        /// applies updateRules to the model and its collected notes are returned.
        /// </summary>
        protected IEnumerable<string> UpdateSaveModel(SaveModel model)
        {
            model.Filterer.UpdateFilterList(filters);
            model.Filterer.UpdateMaximizer(maximizer);

            var updater = new SaveModelUpdater(updateRules);
            updater.UpdateModel(model);

            return updater.UpdateNotes;
        }

        #endregion
    }

    /// <summary>
    /// Carries the view that Execute uses for notifications, the metric prompt and the import
    /// dialogs; null data leaves the view null.
    /// </summary>
    public class LoadSavedStateCommandData
    {
        #region properties
        public IProjectFileForm View { get; private set; }
        #endregion

        #region constructor
        public LoadSavedStateCommandData(IProjectFileForm form)
        {
            View = form;
        }
        #endregion
    }
}
