/*
 * Shows the stored custom loads for the metric system of a given load and returns the user's pick
 * as a FormResult. GetLoad stores the input load, metric and motor speed, then sets up the column
 * units and button states. It fills and highlights the list and awaits the view's Run; the OK and
 * Cancel handlers set result before closing the view. Creating, editing, copying and importing are
 * handed to the application controller. ItemCreated and ItemUpdated events from the event
 * aggregator reload the list, and each deletion publishes ItemDeleted.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Commands;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;


namespace RALRANOR_3RW.Presenter
{
    public class LoadSelectionFormPresenter : FormPresenterBase<ILoadSelectionForm, LoadSelectionFormPresenter>, ILoadSelectionService
    {
        readonly ICustomLoadRepository customLoadRepository;
        /// <summary>
        /// Snapshot of the list last sent to the view; the delete, OK, edit and copy handlers look
        /// up selected designations here, so it must be refreshed whenever the view's list changes.
        /// It stays null until UpdateLoadList first runs.
        /// </summary>
        Load[] availableLoads;
        MetricSystem metricSystem;
        FormResult<Load> result;
        double motorSpeed;

        /// <summary>
        /// Until GetLoad replaces it, this predefined None-type load supplies the metric used by
        /// event-driven list refreshes.
        /// </summary>
        Load inputLoad = Load.PredefinedLoadTypes.Single(s => s.LoadType == LoadType.None);

        public LoadSelectionFormPresenter(ILoadSelectionForm view, ICustomLoadRepository repository, IApplicationController appController)
            : base(view, appController)
        {
            customLoadRepository = repository;
            view.Presenter = this;
            // These handlers are subscribed once per presenter, so events arriving before GetLoad
            // reload the list using the default inputLoad's metric.
            EventAggregator.Instance.Subscribe<ItemCreated<Load>>(HandleLoadCreation);
            EventAggregator.Instance.Subscribe<ItemUpdated<Load>>(HandleLoadUpdate);
                
        }

        public void HandleLoadCreation(ItemCreated<Load> eventData)
        {
            UpdateLoadList();
            HighlightLoad(eventData.CreatedItem);
        }

        public void HandleLoadUpdate(ItemUpdated<Load> eventData)
        {
            UpdateLoadList();
            HighlightLoad(eventData.Item);
        }

        void UpdateLoadList()
        {
            // Only loads in the input load's metric are fetched, and the result is materialised so
            // later lookups see the same set the view received.
            availableLoads = customLoadRepository.GetCustomLoads(inputLoad.Metric).ToArray();
            view.SetLoads(availableLoads.Select(ViewLoad.Create));
        }

        void HighlightLoad(Load toBeHighlighted)
        {
            // The match is by Id, but the view is selected by PrimaryKey. A load missing from the
            // current list, such as one in another metric, clears the selection instead.
            if (availableLoads.Any(s => s.Id == toBeHighlighted.Id))
            {
                view.SelectedCustomLoads = Helper.GetSingleValueAsEnumerable(toBeHighlighted.PrimaryKey);
            }
            else
            {
                view.SelectedCustomLoads = Array.Empty<string>();
            }
        }

        public async Task<FormResult<Load>> GetLoad(Load load, double speedOfMotor = 0.0)
        {
            metricSystem = load.Metric;
            inputLoad = load;
            motorSpeed = speedOfMotor;

            view.InsertUnitsIntoDataGridViewHeaders(inputLoad.GetUnit(x => x.RatedPower),
                                                    inputLoad.GetUnit(x => x.RatedSpeed),
                                                    inputLoad.GetUnit(x => x.AbsTorqueAtRatedSpeed),
                                                    inputLoad.GetUnit(m => m.MomentOfInertia));
            // Cancel is the default, so closing the view without OK returns Cancel.
            result = new FormResult<Load>(ResultState.Cancel);

            // A read-only repository disables every button that would change loads; OK, Cancel and
            // Help stay as they are.
            UpdateButtons(customLoadRepository.IsReadOnly);

            UpdateLoadList();
            HighlightLoad(load);

            // Control returns here once the view finishes running; result then holds whatever the
            // last OK or Cancel click stored.
            await view.Run();
            return result;
        }

        void UpdateButtons(bool isReadonly)
        {
            view.EditEnabled = !isReadonly;
            view.DeleteEnabled = !isReadonly;
            view.CreateCopyEnabled = !isReadonly;
            view.CreateNewEnabled = !isReadonly;
            view.ImportEnabled = !isReadonly;
        }
        public void DeleteButtonClicked()
        {
            if (!view.SelectedCustomLoads.Any())
            {
                RaiseNotificationMessage(NotificationMessage.SelectAtLeastOneCustomLoad);
                return;
            }

            // Deletion runs only if the user confirms; the cancel action does nothing.
            ConfirmDeleteOperation(() =>
                                   {
                                       var deleteCurrentLoad = false;
                                       foreach (var loadName in view.SelectedCustomLoads)
                                       {
                                           // Names the repository reports as available are
                                           // skipped, so no delete or ItemDeleted event happens
                                           // for them.
                                           if (customLoadRepository.DesignationAvailable(loadName))
                                           {
                                               continue;
                                           }

                                           // The Id is read before Delete so the event can carry
                                           // it; Single throws if no entry, or more than one, in
                                           // availableLoads has this designation.
                                           var id = availableLoads.Single(s => s.Designation == loadName).Id.ToString();
                                           customLoadRepository.Delete(loadName);
                                           EventAggregator.Instance.Publish(new ItemDeleted<Load>(id));
                                           // Records whether any deleted load is the user-defined
                                           // load passed to GetLoad, so the warning below is
                                           // raised once after the loop.
                                           deleteCurrentLoad |= (inputLoad.Designation == loadName) && inputLoad.IsUserDefined;
                                       }

                                       // The list is reloaded once after all deletions, and the
                                       // now-stale selection is cleared.
                                       UpdateLoadList();
                                       view.SelectedCustomLoads = Array.Empty<string>();

                                       if (deleteCurrentLoad)
                                       {
                                           RaiseNotificationMessage(NotificationMessage.LoadWillNotBeAvailable);
                                       }
                                   }, () =>
                                      {
                                          // Nothing to do.
                                      });

        }

        private void ConfirmDeleteOperation(Action okAction, Action cancelAction)
        {
            var caption = LocalizationHelper.GetString("Report_Warning_Header");
            var text = LocalizationHelper.GetString("LoadSelection_IsDeleteOk_Question");
            view.AskYesOrNo(caption, text, okAction, cancelAction);
        }

        public void EditButtonClicked()
        {
            if (view.SelectedCustomLoads.Count() != 1)
            {
                RaiseNotificationMessage(NotificationMessage.SelectOnlyOneCustomLoad);
                return;
            }
            RunLoadDataForm(FormType.Edit);
        }

        public void CreateCopyButtonClicked()
        {
            if (view.SelectedCustomLoads.Count() != 1)
            {
                RaiseNotificationMessage(NotificationMessage.NotASingleLoadSelected);
                return;
            }
            RunLoadDataForm(FormType.CreateCopy);
        }

        public void CreateNewButtonClicked()
        {
            // The new load starts in the metric system of the load passed to GetLoad.
            applicationController.Execute(new CreateItemCommandData<Load>(FormType.CreateNew, new Load(metricSystem), motorSpeed));
        }

        public void ImportButtonClicked()
        {
            RaiseNotificationMessage(NotificationMessage.Empty);
            applicationController.Execute(new ImportLoadTemplateCommandData(view, motorSpeed));
        }

        public void HelpButtonClicked()
        {
            notification.AddNotification(NotificationMessage.NotImplemented);
            RaiseNotifyEvent();
        }

        public void OkButtonClicked()
        {
            // Multiple selections are rejected. With nothing selected, OK still succeeds and
            // returns a null load.
            if (view.SelectedCustomLoads.Count() > 1)
            {
                notification.AddNotification(NotificationMessage.CanNotMultiselectLoads);
                RaiseNotifyEvent();
                return;
            }
                        
            // The first available load whose designation equals the selected entry becomes the
            // result.
            Load resultingLoad = view.SelectedCustomLoads.Any()
                ? new Load(availableLoads.First(x => x.Designation == view.SelectedCustomLoads.First()))
                : null;

            result = new FormResult<Load>(ResultState.Ok, resultingLoad);

            view.CloseForm();
        }

        public void CancelButtonClicked()
        {
            result = new FormResult<Load>(ResultState.Cancel);
            view.CloseForm();
        }

        public void LoadSelectionChanged()
        {
            // Changing the selection withdraws the multiselect and not-implemented notices that OK
            // and Help add to the shared notification.
            notification.RemoveNotification(NotificationMessage.CanNotMultiSelectLoadsNotificationId);
            notification.RemoveNotification(NotificationMessage.NotImplementedNotificationId);
            RaiseNotifyEvent();
        }

        void RaiseNotificationMessage(NotificationMessage message)
        {
            // Unlike the handlers that add to the shared notification, this raises a fresh
            // Notification carrying only this message.
            var noti = new Notification();
            noti.AddNotification(message);
            RaiseNotifyEvent(noti);
        }

        void RunLoadDataForm(FormType type)
        {
            var load = new Load(availableLoads.First(x => x.Designation == view.SelectedCustomLoads.First()));
            // The last argument tells the command whether the chosen load has the same designation
            // as the load passed to GetLoad.
            applicationController.Execute(new CreateItemCommandData<Load>(type, load, motorSpeed, inputLoad.Designation == load.Designation));
        }
    }
}
