using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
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
    /// <summary>
    /// Motor catalogue dialog. It lists the motors that fit the supply and the chosen number of
    /// poles on three tabs: the Siemens catalogue motors, the other (Garvotor) catalogue motors
    /// and the custom motors, which it also creates, copies, edits, deletes and imports.
    /// </summary>
    public class MotorSelectionFormPresenter : FormPresenterBase<IMotorSelectionForm, MotorSelectionFormPresenter>, IMotorSelectionService
    {
        /// <summary>
        /// Values of ActiveTab.
        /// </summary>
        public const int SiemensMotorsTab = 0;
        public const int GarvotorMotorsTab = 1;
        public const int CustomMotorsTab = 2;

        /// <summary>
        /// Catalogue motors of any other manufacturer are the Garvotor motors, as in
        /// SelectMotorAutomaticCommand.
        /// </summary>
        const string SiemensManufacturer = "Siemens";

        readonly ISiemensMotorRepository siemensMotorRepository;
        readonly ICustomMotorRepository customMotorRepository;
        readonly IMotorImportErrorContainer importErrorContainer;
        Supply supplyData;
        Motor inputMotor;
        Expression<Func<Motor, double>> selector;
        double numberOfPoles;
        Motor[] catalogueMotors;
        Motor[] customMotors;
        Motor[] shownMotors;
        FormResult<Motor> result;

        public MotorSelectionFormPresenter(IMotorSelectionForm view, ISiemensMotorRepository siemensRepository, ICustomMotorRepository customRepository, IApplicationController appController, IMotorImportErrorContainer motorImportErrorContainer)
            : base(view, appController)
        {
            siemensMotorRepository = siemensRepository;
            customMotorRepository = customRepository;
            importErrorContainer = motorImportErrorContainer;
            view.Presenter = this;
            // These subscriptions refresh and highlight the list whenever a custom motor is
            // created or updated through the motor data form opened by CreateNew, Edit or
            // CreateCopy, or by an import.
            EventAggregator.Instance.Subscribe<ItemCreated<Motor>>(HandleMotorCreation);
            EventAggregator.Instance.Subscribe<ItemUpdated<Motor>>(HandleMotorUpdate);
        }

        public void HandleMotorCreation(ItemCreated<Motor> eventData)
        {
            ShowChangedCustomMotor(eventData.CreatedItem);
        }

        public void HandleMotorUpdate(ItemUpdated<Motor> eventData)
        {
            ShowChangedCustomMotor(eventData.Item);
        }

        /// <summary>
        /// A motor saved for another frequency, voltage or number of poles is not listed; the motor
        /// data form has already told the user that those values differ from the dialog's.
        /// </summary>
        void ShowChangedCustomMotor(Motor motor)
        {
            // Until GetMotor has run there is no supply to filter by and no list to refresh.
            if (supplyData == null)
            {
                return;
            }

            LoadMotors();
            view.ActiveTab = CustomMotorsTab;
            ShowActiveTab();
            HighlightMotor(motor);
        }

        public async Task<FormResult<Motor>> GetMotor(Supply supply, Motor motor, Expression<Func<Motor, double>> selectorExpression)
        {
            supplyData = supply;
            inputMotor = motor;
            selector = selectorExpression;
            numberOfPoles = motor.NumberOfPoles;

            view.InitFrequency(supply.GetScaledValueAsString(s => s.Frequency), supply.GetUnit(s => s.Frequency));
            view.InitVoltage(supply.GetScaledValueAsString(s => s.Voltage), supply.GetUnit(s => s.Voltage));
            view.InitNumberOfPoles(numberOfPoles.ToStringCultureSpecific(), motor.GetValueDictionary(m => m.NumberOfPoles));
            view.SetUnits(motor.GetUnit(m => m.RatedPower),
                          motor.GetUnit(m => m.RatedCurrent),
                          motor.GetUnit(m => m.MomentOfInertia),
                          motor.GetUnit(m => m.RatedSpeed),
                          motor.GetUnit(m => m.RatedTorque));
            view.SetMotorImportErrorList(Array.Empty<MotorImportError>());
            // The result defaults to Cancel, so closing the dialog without OK returns Cancel.
            result = new FormResult<Motor>(ResultState.Cancel);

            // Tells the user when another instance holds the custom motor file, which is why the
            // buttons that change it are disabled.
            applicationController.Execute(new CheckCustomMotorRepositoryStateCommandData());
            // A read-only repository without any motor stays empty, so its tab would never list
            // anything.
            if (customMotorRepository.IsReadOnly && !customMotorRepository.GetMotors(motor.Metric).Any())
            {
                view.HideCustomMotors();
            }

            LoadMotors();
            view.ActiveTab = TabOf(motor);
            ShowActiveTab();
            HighlightMotor(motor);

            // The call waits until the view closes; OkButtonClicked and CancelButtonClicked set
            // result before closing.
            await view.Run();
            return result;
        }

        /// <summary>
        /// Reads the motors that fit the supply and the number of poles, in the metric of the
        /// input motor; the Garvotor tab is offered only when the catalogue has such motors.
        /// </summary>
        void LoadMotors()
        {
            catalogueMotors = siemensMotorRepository.GetMotors(inputMotor.Metric, supplyData.Voltage, supplyData.Frequency, numberOfPoles).ToArray();
            customMotors = customMotorRepository.GetMotors(inputMotor.Metric, supplyData.Voltage, supplyData.Frequency, numberOfPoles).ToArray();

            if (catalogueMotors.Any(IsGarvotorMotor))
            {
                view.ShowGarvotorMotors();
            }
            else
            {
                view.HideGarvotorMotors();
                if (view.ActiveTab == GarvotorMotorsTab)
                {
                    view.ActiveTab = SiemensMotorsTab;
                }
            }
        }

        /// <summary>
        /// Lists the motors of the active tab, ordered by the value the data tab selects motors
        /// by (rated power or rated current).
        /// </summary>
        void ShowActiveTab()
        {
            shownMotors = MotorsOfTab(view.ActiveTab).OrderBy(m => m.GetScaledValue(selector)).ToArray();
            var viewMotors = shownMotors.Select(ViewMotor.Create).ToArray();
            view.SetMotors(viewMotors);

            // In hp, catalogue motors without a catalogue hp value show the value converted from
            // kW.
            if (viewMotors.Any(m => !m.IsHpValueFromCatalog))
            {
                view.ShowCalculatedFromKWNotice();
            }
            else
            {
                view.HideCalculatedFromKWNotice();
            }

            UpdateButtons();
        }

        IEnumerable<Motor> MotorsOfTab(int tab)
        {
            switch (tab)
            {
                case GarvotorMotorsTab:
                    return catalogueMotors.Where(IsGarvotorMotor);
                case CustomMotorsTab:
                    return customMotors;
                default:
                    return catalogueMotors.Where(m => !IsGarvotorMotor(m));
            }
        }

        static bool IsGarvotorMotor(Motor motor)
        {
            return motor.Manufacturer != SiemensManufacturer;
        }

        /// <summary>
        /// The tab that lists the given motor; a motor listed nowhere, such as one entered by its
        /// ratings, opens the Siemens tab.
        /// </summary>
        int TabOf(Motor motor)
        {
            if (motor.IsUserDefined)
            {
                return customMotors.Any(m => m.OrderNo == motor.OrderNo) ? CustomMotorsTab : SiemensMotorsTab;
            }

            return catalogueMotors.Any(m => m.OrderNo == motor.OrderNo && IsGarvotorMotor(m)) ? GarvotorMotorsTab : SiemensMotorsTab;
        }

        /// <summary>
        /// The highlight is applied only when the motor is in the shown list; otherwise the
        /// selection is cleared instead of pointing at a key the list does not show.
        /// </summary>
        void HighlightMotor(Motor toBeHighlighted)
        {
            if (shownMotors.Any(s => s.OrderNo == toBeHighlighted.OrderNo))
            {
                view.SelectedMotors = Helper.GetSingleValueAsEnumerable(toBeHighlighted.PrimaryKey);
            }
            else
            {
                view.SelectedMotors = Array.Empty<string>();
            }
        }

        /// <summary>
        /// A read-only repository disables every button that would change the custom motors;
        /// catalogue motors can only be copied into a custom motor.
        /// </summary>
        void UpdateButtons()
        {
            var isReadOnly = customMotorRepository.IsReadOnly;
            var isCustomTab = view.ActiveTab == CustomMotorsTab;
            view.EditEnabled = !isReadOnly && isCustomTab;
            view.DeleteEnabled = !isReadOnly && isCustomTab;
            view.CreateCopyEnabled = !isReadOnly;
            view.CreateNewEnabled = !isReadOnly;
            view.ImportEnabled = !isReadOnly;
        }

        public void NumberOfPolesChanged()
        {
            // The options are the keys of the number of poles value dictionary, written in the
            // culture of DoubleExtensions.
            numberOfPoles = double.Parse(view.NumberOfPoles, DoubleExtensions.Culture);
            LoadMotors();
            ShowActiveTab();
            HighlightMotor(inputMotor);
        }

        public void ActiveTabChanged()
        {
            ShowActiveTab();
            HighlightMotor(inputMotor);
        }

        public void DeleteButtonClicked()
        {
            if (!view.SelectedMotors.Any())
            {
                RaiseNotificationMessage(NotificationMessage.SelectAtLeastOneCustomMotor);
                return;
            }

            ConfirmDeleteOperation(() =>
                                   {
                                       var deleteCurrentMotor = false;
                                       foreach (var orderNo in view.SelectedMotors.ToList())
                                       {
                                           // Order numbers that are free are no longer in the
                                           // repository, so they are skipped.
                                           if (customMotorRepository.OrderNoAvailable(orderNo))
                                           {
                                               continue;
                                           }

                                           // The motor is taken before Delete so the ItemDeleted
                                           // event can still name it once it has left the
                                           // repository.
                                           var motor = customMotors.Single(s => s.OrderNo == orderNo);
                                           customMotorRepository.Delete(orderNo);
                                           EventAggregator.Instance.Publish(new ItemDeleted<Motor>(motor.Id.ToString()));
                                           deleteCurrentMotor |= IsInputMotor(motor);
                                       }

                                       LoadMotors();
                                       ShowActiveTab();
                                       view.SelectedMotors = Array.Empty<string>();

                                       if (deleteCurrentMotor)
                                       {
                                           RaiseNotificationMessage(NotificationMessage.MotorWillNotBeAvailable);
                                       }
                                   }, () =>
                                      {
                                          // Nothing to do.
                                      });
        }

        private void ConfirmDeleteOperation(Action okAction, Action cancelAction)
        {
            var caption = LocalizationHelper.GetString("Report_Warning_Header");
            var text = LocalizationHelper.GetString("MotorSelection_IsDeleteOk_Question");
            view.AskYesOrNo(caption, text, okAction, cancelAction);
        }

        public void EditButtonClicked()
        {
            if (view.SelectedMotors.Count() != 1)
            {
                RaiseNotificationMessage(NotificationMessage.SelectOnlyOneCustomMotor);
                return;
            }
            RunMotorDataForm(FormType.Edit);
        }

        public void CreateCopyButtonClicked()
        {
            if (view.SelectedMotors.Count() != 1)
            {
                RaiseNotificationMessage(NotificationMessage.NotASingleMotorSelected);
                return;
            }
            RunMotorDataForm(FormType.CreateCopy);
        }

        public void CreateNewButtonClicked()
        {
            applicationController.Execute(new CreateItemCommandData<Motor>(FormType.CreateNew, NewMotorTemplate()));
        }

        /// <summary>
        /// The import error list is filled while the command runs: it awaits nothing, so it has
        /// finished when Execute returns.
        /// </summary>
        public void ImportButtonClicked()
        {
            RaiseNotificationMessage(NotificationMessage.Empty);
            importErrorContainer.ClearErrors();
            applicationController.Execute(new ImportMotorTemplateCommandData(NewMotorTemplate(), view));
            view.SetMotorImportErrorList(importErrorContainer.GetAllErrors());
        }

        /// <summary>
        /// A new or imported motor starts from the frequency, voltage and number of poles the
        /// dialog lists, so it shows up in the list once created.
        /// </summary>
        Motor NewMotorTemplate()
        {
            return new Motor(inputMotor.Metric)
            {
                Frequency = supplyData.Frequency,
                SupplyVoltage = supplyData.Voltage,
                NumberOfPoles = numberOfPoles
            };
        }

        public void OkButtonClicked()
        {
            // OK accepts at most one motor; with none selected it returns Ok with a null motor.
            if (view.SelectedMotors.Count() > 1)
            {
                notification.AddNotification(NotificationMessage.CanNotMultiselectMotors);
                RaiseNotifyEvent();
                return;
            }

            Motor resultingMotor = view.SelectedMotors.Any()
                ? shownMotors.First(x => x.OrderNo == view.SelectedMotors.First())
                : null;

            result = new FormResult<Motor>(ResultState.Ok, resultingMotor);

            view.CloseForm();
        }

        public void CancelButtonClicked()
        {
            result = new FormResult<Motor>(ResultState.Cancel);
            view.CloseForm();
        }

        public void MotorSelectionChanged()
        {
            // A new selection may resolve the multiselect warning, so it is cleared.
            notification.RemoveNotification(NotificationMessage.CanNotMultiSelectMotorsNotificationId);
            RaiseNotifyEvent();
        }

        void RaiseNotificationMessage(NotificationMessage message)
        {
            // A fresh Notification object is raised here, separate from the shared notification
            // that the OK handler adds to.
            var noti = new Notification();
            noti.AddNotification(message);
            RaiseNotifyEvent(noti);
        }

        bool IsInputMotor(Motor motor)
        {
            return inputMotor.IsUserDefined == motor.IsUserDefined && inputMotor.OrderNo == motor.OrderNo;
        }

        void RunMotorDataForm(FormType type)
        {
            // Callers check for exactly one selection first; the repositories hand out copies, so
            // the form works on its own motor.
            var motor = shownMotors.First(x => x.OrderNo == view.SelectedMotors.First());
            // The final flag tells the data form whether the edited or copied motor is the one
            // this dialog was opened with.
            applicationController.Execute(new CreateItemCommandData<Motor>(type, motor, double.NaN, IsInputMotor(motor)));
        }
    }
}
