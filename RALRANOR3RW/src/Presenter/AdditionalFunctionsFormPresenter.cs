/*
 * Drives the additional-functions dialog. GetAdditionalFunctions wraps the given
 * AdditionalFunctions in an AdditionalFunctionsInput model, fills the combo boxes and the view,
 * then awaits the form and returns the result that the OK or Cancel handler left behind. Most
 * change handlers copy one view value into the model, call PopulateView to push the whole model
 * back out, and in validate mode finish through OkButtonClicked. The ATEX, protection and torque
 * handlers instead change view checkboxes directly and queue notices, and ConfigurationChanged
 * later copies the full view state into the model. The simulation type arrives through the event
 * aggregator and, under load-class simulation, makes several handlers hold motor overload
 * protection on.
 */
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace RALRANOR_3RW.Presenter
{
    public class AdditionalFunctionsFormPresenter : FormPresenterBase<IAdditionalFunctionsForm, AdditionalFunctionsFormPresenter>, IAdditionalFunctionsSelectionService
    {
        /// <summary>
        /// Working model, built for each dialog session in GetAdditionalFunctions. The handlers
        /// dereference it, so they depend on that method having run first.
        /// </summary>
        private AdditionalFunctionsInput inputModel;
        /// <summary>
        /// Value returned once the form closes. GetAdditionalFunctions resets it to Cancel on each
        /// call, and the OK or Cancel handler overwrites it.
        /// </summary>
        private FormResult<AdditionalFunctions> result;
        /// <summary>
        /// When true, each model-changing handler ends through OkButtonClicked, so a single change
        /// closes the form with a Wait result. It is set only when isFirstInLoop is true.
        /// </summary>
        private bool shouldValidate;

        #region ctor
        public AdditionalFunctionsFormPresenter(IAdditionalFunctionsForm view, IApplicationController appController)
            : base(view, appController)
        {
            view.Presenter = this;
            // This throwaway model has empty functions and a ramp-up time of 1. It exists only to
            // ask for the ramp-down time unit before any real input arrives.
            var model = new AdditionalFunctionsInput(new AdditionalFunctions{ }, 1);
            view.SetRampDownUnit(model.GetUnit(f => f.RampDownTime));
            // Load-type simulation is assumed until a SimulationTypeChanged event says otherwise.
            SimulationType = SimulationType.BasedOnLoadType;
            // The handler keeps SimulationType and the enabled state of the two motor-overload
            // checkboxes in step with later simulation changes.
            EventAggregator.Instance.Subscribe<SimulationTypeChanged>(SimulationTypeChangeHandler);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Pushes the whole model into the view. HandleSpecialFunctions runs before
        /// HandleStoppingMode, so if it forces the stopping mode to CoastDown, that is the mode
        /// HandleStoppingMode then shows.
        /// </summary>
        private void PopulateView()
        {
            view.SideBySideMounting = inputModel.SideBySideMounting;
            view.HorizontalMounting = inputModel.HorizontalMounting;

            HandleSpecialFunctions();
            HandleCommunication();
            HandleSafetyLevel();
            HandleHmi();
            HandleAtexCertification();
            HandleStoppingMode();
            HandleStartingMode();
        }

        /// <summary>
        /// BasedOnLoadClass makes several handlers treat both plain and ATEX motor overload
        /// protection as on, whatever the checkbox says.
        /// </summary>
        private SimulationType SimulationType { get; set; }

        private void HandleSafetyLevel()
        {
            view.SafetyFunctionality = inputModel.IsSafetyFunctionalityActive;
            view.SafetyLevel = inputModel.SafetyLevel.ToString();
            // Reads the view value written just above, so the display's enabled state follows the
            // model flag.
            if (view.SafetyFunctionality)
            {
                view.EnableSafetyLevelDisplay();
            }
            else
            {
                view.DisableSafetyLevelDisplay();
            }
        }

        /// <summary>
        /// Copies the checkbox into the model and re-renders the view. The other model-changing
        /// handlers below repeat this pattern of copy, then PopulateView, then validate.
        /// </summary>
        public void SafetyFunctionalityActivated()
        {
            inputModel.IsSafetyFunctionalityActive = view.SafetyFunctionality;
            PopulateView();
            if (shouldValidate)
            {
                OkButtonClicked();
            }
        }

        public void SafetyLevelChanged()
        {
            // AsEnum turns the combo text back into a SafetyLevel, the reverse of the ToString
            // used when the view is populated.
            inputModel.SafetyLevel = view.SafetyLevel.AsEnum<SafetyLevel>();
            PopulateView();
            if (shouldValidate)
            {
                OkButtonClicked();
            }
        }

        private void HandleSpecialFunctions()
        {
            view.MotorOverloadProtection = inputModel.MotorOverloadProtection;
            view.ThermistorMotorProtection = inputModel.ThermistorMotorProtection;
            view.DeviceOverloadProtection = inputModel.DeviceOverloadProtection;
            view.MotorHeating = inputModel.MotorHeating;
            view.SlowSpeedMode = inputModel.SlowSpeedMode;
            view.Autoparameterization = inputModel.Autoparameterization;
            view.PumpCleaning = inputModel.PumpCleaning;
            view.AnalogOutput = inputModel.AnalogOutput;
            view.ConditionMonitoring = inputModel.ConditionMonitoring;
            view.FullSpeedReverse = inputModel.FullSpeedReverse;
            view.ExternalBypassOperation = inputModel.ExternalBypassOperation;
            view.ATEXCertification = inputModel.ATEXCertification;
            // Under load-class simulation the ATEX-with-motor-overload box is shown checked even
            // when the model flag is false.
            view.AtexCertificationWithMotorOverloadProtection = inputModel.AtexCertificationWithMotorOverloadProtection || SimulationType == SimulationType.BasedOnLoadClass;
            view.AtexCertificationWithThermistorMotorProtection = inputModel.AtexCertificationWithThermistorMotorProtection;
            view.AtexCertificationWithCompleteMotorProtection = inputModel.AtexCertificationWithCompleteMotorProtection;
            view.StoppingMode = inputModel.StoppingMode;
            // ATEX with motor overload protection but without thermistor protection rules out slow
            // speed mode, motor heating and the three braking stopping modes.
            if (view.ATEXCertification && view.MotorOverloadProtection && !view.ThermistorMotorProtection)
            {
                view.DisableSlowSpeedMode();
                view.DisableMotorHeating();
                // A braking mode is replaced with CoastDown and StoppingModeChanged is called.
                // That re-enters PopulateView with the model now at CoastDown, so the nested pass
                // skips this branch and the recursion stops after one level. In validate mode the
                // call also closes the form through OkButtonClicked.
                if (view.StoppingMode == StoppingMode.DCBraking
                    || view.StoppingMode == StoppingMode.ReverseBraking
                    || view.StoppingMode == StoppingMode.DynamicBraking)
                {
                    view.StoppingMode = StoppingMode.CoastDown;
                    StoppingModeChanged();
                }

                view.UpdateStoppingModeItems(Options.Of<StoppingMode>().ToList(), true);
            }
            else
            {
                view.EnableSlowSpeedMode();
                view.EnableMotorHeating();
                view.UpdateStoppingModeItems(Options.Of<StoppingMode>().ToList());
            }
        }

        private void HandleHmi()
        {
            view.IntegratedDisplay = inputModel.IntegratedDisplay;
            view.ExternalDisplay = inputModel.ExternalDisplay;
            // The cable enum is shown by its name, and ConfigurationChanged parses that name back
            // with Enum.Parse.
            view.DisplayConnectionCable = inputModel.DisplayConnectionCable.ToString();
            view.IP65DoorMountingKit = inputModel.IP65DoorMountingKit;
            view.HMIType = inputModel.HMIType;
        }

        private void HandleAtexCertification()
        {
            view.ATEXCertification = inputModel.ATEXCertification;

            // Turning ATEX off clears the ATEX-with-motor-overload flag in both the model and the
            // view, but only under load-type simulation. Under load-class simulation the flag is
            // left as it is.
            if (!inputModel.ATEXCertification
                && SimulationType == SimulationType.BasedOnLoadType)
            {
                inputModel.AtexCertificationWithMotorOverloadProtection = inputModel.ATEXCertification;
                view.AtexCertificationWithMotorOverloadProtection = inputModel.ATEXCertification;
            }
        }

        private void HandleStartingMode()
        {
            view.TorqueControl = inputModel.TorqueControl;
            view.BreakawayTorque = inputModel.BreakawayTorque;
            view.SoftTorque = inputModel.SoftTorque;
            // Soft torque excludes torque control and breakaway torque in both directions. The two
            // checks are independent, so if the model has soft torque together with either of the
            // others, all of those controls and the stopping mode selector end up disabled.
            if (inputModel.TorqueControl || inputModel.BreakawayTorque)
            {
                view.DisableSoftTorque();
            }
            else
            {
                view.EnableSoftTorque();
            }
            if (inputModel.SoftTorque)
            {
                view.DisableStoppingMode();
                view.DisableBreakawayTorque();
                view.DisableTorqueControl();
            }
            else
            {
                view.EnableStoppingMode();
                view.EnableBreakawayTorque();
                view.EnableTorqueControl();
            }
        }

        private void HandleStoppingMode()
        {
            view.StoppingMode = inputModel.StoppingMode;
            // A null from the not-applicable localisation becomes an empty text box value.
            view.RampDownTime = HandleNotApplicableStringLocalization(inputModel.GetScaledValueAsString(s => s.RampDownTime)) ?? "";
            // Coast down and reverse braking take no ramp-down time, so the input is disabled for
            // them.
            if (inputModel.StoppingMode == StoppingMode.CoastDown || inputModel.StoppingMode == StoppingMode.ReverseBraking)
            {
                view.DisableRampDownTimeInput();
            }
            else
            {
                view.EnableRampDownTimeInput();
            }
            view.AlternativeStoppingFunction = inputModel.AlternativeStoppingFunction;
        }
        #endregion

        /// <summary>
        /// Opens the dialog and completes when the form closes. When isFirstInLoop is false, af,
        /// rampUpTime and shouldValidateChange are ignored and the existing model and validate flag
        /// carry over. A repeated call therefore keeps the user's edits, and only the result is
        /// reset.
        /// </summary>
        public async Task<FormResult<AdditionalFunctions>> GetAdditionalFunctions(AdditionalFunctions af, double rampUpTime, bool shouldValidateChange = false, bool isFirstInLoop = true)
        {
            if (isFirstInLoop)
            {
                shouldValidate = shouldValidateChange;
                inputModel = new AdditionalFunctionsInput(af, rampUpTime);
                InitComboBoxes();
                PopulateView();
                RaiseNotifyEvent(inputModel);
                // Wires the ramp-down text box to the model's sign and scale, and sets
                // RampDownTimeValueChanged as its change callback.
                view.SetTextBoxProperties(v => v.RampDownTime, inputModel.GetSign(v => v.RampDownTime),
                    inputModel.GetScale(v => v.RampDownTime), RampDownTimeValueChanged, new DecimalScaleNumberCalculator(inputModel.GetScaleForRampDownTime));
            }
            // Starts as Cancel, so closing the form without OK or Cancel returns Cancel.
            result = new FormResult<AdditionalFunctions>(ResultState.Cancel);
            // Only a handler that runs before the form closes can change the result read below.
            await view.Run();
            return result;
        }

        private void InitComboBoxes()
        {
            // The None entry is filtered out by comparing each option key with the enum name.
            var displayConnCableList = Options.Of<DisplayConnectionCable>().Where(o => o.Key != DisplayConnectionCable.None.ToString()).ToList();
            view.InitDisplayConnectionCable(displayConnCableList);
            view.InitStoppingMode(Options.Of<StoppingMode>().ToList());
            view.InitCommunicationModule(Options.Of<CommunicationModule>().ToList());
            view.InitSafetyLevel(Options.Of<SafetyLevel>().ToList());
        }

        public void OkButtonClicked()
        {
            // Outside validate mode, pending notices are shown first and the dialog stays open. In
            // validate mode the result is Wait rather than Ok: SelectAdditionalFunctionsCommand
            // publishes the change and opens the dialog again, so each change applies at once.
            if (inputModel.HasNotifications && !shouldValidate)
            {
                OnNotificationRaised(new NotificationRaisedEventArgs { Notification = inputModel });
            }
            else
            {
                // AsAdditionalFunction turns the current model into the returned
                // AdditionalFunctions.
                result = new FormResult<AdditionalFunctions>(shouldValidate ? ResultState.Wait : ResultState.Ok,
                    inputModel.AsAdditionalFunction());
                view.CloseForm();
            }
        }

        public void CancelButtonClicked()
        {
            // Replaces any result left by an earlier handler. Cancel carries no
            // AdditionalFunctions.
            result = new FormResult<AdditionalFunctions>(ResultState.Cancel);
            view.CloseForm();
        }

        /// <summary>
        /// Updates only SimulationType and the enabled state of the two motor-overload checkboxes.
        /// Neither the model nor the rest of the view is refreshed here.
        /// </summary>
        private void SimulationTypeChangeHandler(SimulationTypeChanged eventData)
        {
            SimulationType = eventData.IsSimulationBasedOnLoadClass ? SimulationType.BasedOnLoadClass : SimulationType.BasedOnLoadType;
            view.SetMotorOverloadProtectionEnability(!eventData.IsSimulationBasedOnLoadClass);
            view.SetAtexCertWithMotorOverLoadProtectionEnability(!eventData.IsSimulationBasedOnLoadClass);
        }

        /// <summary>
        /// Turning torque control on queues a notice on the shared notification field. This handler
        /// neither raises that notice nor updates the model, and turning the option off adds
        /// nothing.
        /// </summary>
        public void TorqueControlConfigurationChanged()
        {
            if (view.TorqueControl)
            {
                notification.AddNotification(NotificationMessage.WillNotEffectDisplayedCurves(LocalizationHelper.GetString("AdditionalForm_TorqueControl_Description")));
            }
        }

        /// <summary>
        /// Same as torque control: it only queues a notice when the option is turned on.
        /// </summary>
        public void BreakawayTorqueConfigurationChanged()
        {
            if (view.BreakawayTorque)
            {
                notification.AddNotification(NotificationMessage.WillNotEffectDisplayedCurves(LocalizationHelper.GetString("AdditionalForm_BreakawayTorque_Description")));
            }
        }

        /// <summary>
        /// Queues the soft-torque notice only when the option is turned on, and leaves the model
        /// alone.
        /// </summary>
        public void SoftTorqueConfigurationChanged()
        {
            if (view.SoftTorque)
            {
                notification.AddNotification(NotificationMessage.SoftTorqueEnabled(LocalizationHelper.GetString("AdditionalForm_SoftTorque_Description")));
            }
        }

        /// <summary>
        /// Also runs from HandleSpecialFunctions when a braking mode is forced to CoastDown.
        /// </summary>
        public void StoppingModeChanged()
        {
            inputModel.StoppingMode = view.StoppingMode;
            PopulateView();

            // A new Notification is built here instead of using the shared field, so only
            // stopping-mode notices are raised. For example, choosing DCBraking raises the
            // DC-braking over-dimensioning notice plus any model message tied to the ramp-down
            // field.
            Notification notificationToSend = new Notification();
            if (inputModel.StoppingMode == StoppingMode.DCBraking)
            {
                notificationToSend.AddNotification(NotificationMessage.ConsiderOverDimensioningForDCBreaking);
            }
            if (inputModel.StoppingMode == StoppingMode.DynamicBraking)
            {
                notificationToSend.AddNotification(NotificationMessage.ConsiderOverDimensioningForDynamicDCBreaking);
            }

            // Model messages are matched to the ramp-down field by its description string.
            var notificationParams = inputModel.NotificationMessages.Where(n => n.FieldId == inputModel.GetDescription(s => s.RampDownTime));
            foreach (var notificationParam in notificationParams)
            {
                notificationToSend.AddNotification(notificationParam);
            }

            RaiseNotifyEvent(notificationToSend);
            if (shouldValidate)
            {
                OkButtonClicked();
            }
        }

        public void CommunicationModuleChanged()
        {
            inputModel.CommunicationModule = view.CommunicationModule.AsEnum<CommunicationModule>();

            // The web server and OPC UA server are kept only with ProfinetHighFeature. Choosing
            // any other module clears both.
            if (view.CommunicationModule.AsEnum<CommunicationModule>() != CommunicationModule.ProfinetHighFeature)
            {
                inputModel.WebServer = false;
                inputModel.OpcUaServer = false;
            }

            PopulateView();
            if (shouldValidate)
            {
                OkButtonClicked();
            }
        }

        /// <summary>
        /// The model is updated first so that UpdateCommunicationModule sees the new value.
        /// PopulateView then shows any module it switched to.
        /// </summary>
        public void WebServerChanged()
        {
            inputModel.WebServer = view.WebServer;
            UpdateCommunicationModule(inputModel.WebServer, "AdditionalForm_WebServer_Description");
            PopulateView();
            if (shouldValidate)
            {
                OkButtonClicked();
            }
        }

        public void OpcUaServerChanged()
        {
            inputModel.OpcUaServer = view.OpcUaServer;
            UpdateCommunicationModule(inputModel.OpcUaServer, "AdditionalForm_OpcUaServer_Description");
            PopulateView();
            if (shouldValidate)
            {
                OkButtonClicked();
            }
        }

        public void RampDownTimeValueChanged()
        {
            // UpdateModel writes the ramp-down text into the model. The view is not repopulated
            // here.
            UpdateModel(inputModel, s => s.RampDownTime, view.RampDownTime);
            if (shouldValidate)
            {
                OkButtonClicked();
            }
        }

        /// <summary>
        /// Works on view checkboxes only; ConfigurationChanged later copies them into the model.
        /// For example, ticking ATEX while neither protection is ticked turns on motor overload
        /// protection and its ATEX variant, and queues a notice.
        /// </summary>
        public void ATEXOptionChanged()
        {
            if (view.ATEXCertification)
            {
                if (!view.MotorOverloadProtection && !view.ThermistorMotorProtection)
                {
                    view.MotorOverloadProtection = view.ATEXCertification;
                    view.AtexCertificationWithMotorOverloadProtection = view.ATEXCertification || SimulationType == SimulationType.BasedOnLoadClass;
                    notification.AddNotification(NotificationMessage.ATEXCertificationRequiresMotorOverloadProtection);
                }
                else
                {
                    view.AtexCertificationWithMotorOverloadProtection = view.MotorOverloadProtection || SimulationType == SimulationType.BasedOnLoadClass;
                    view.AtexCertificationWithThermistorMotorProtection = view.ThermistorMotorProtection;
                }
            }
            else
            {
                // Unticking ATEX clears every protection box, except that motor overload
                // protection and its ATEX variant stay on under load-class simulation.
                view.MotorOverloadProtection = view.ATEXCertification || SimulationType == SimulationType.BasedOnLoadClass;
                view.AtexCertificationWithMotorOverloadProtection = view.ATEXCertification || SimulationType == SimulationType.BasedOnLoadClass;
                view.ThermistorMotorProtection = view.ATEXCertification;
                view.AtexCertificationWithThermistorMotorProtection = view.ATEXCertification;
            }
            // Complete protection is on only when both plain protections are on.
            view.AtexCertificationWithCompleteMotorProtection = view.MotorOverloadProtection && view.ThermistorMotorProtection;
        }

        public void PumpCleaningOptionChanged()
        {
            // Pump cleaning needs full speed reverse. Full speed reverse is ticked automatically
            // with a notice and is never unticked here.
            if (view.PumpCleaning && !view.FullSpeedReverse)
            {
                view.FullSpeedReverse = true;
                notification.AddNotification(NotificationMessage.FullSpeedReverseAutomaticallySelected);
            }
        }

        public void ExternalDisplayOptionChanged()
        {
            inputModel.ExternalDisplay = view.ExternalDisplay;
            PopulateView();
            if (shouldValidate)
            {
                OkButtonClicked();
            }
        }

        public void IntegratedDisplayOptionChanged()
        {
            inputModel.IntegratedDisplay = view.IntegratedDisplay;
            PopulateView();
            if (shouldValidate)
            {
                OkButtonClicked();
            }
        }

        /// <summary>
        /// Copies every listed view option into the model. Enum.Parse throws if the cable text is
        /// not a DisplayConnectionCable name.
        /// </summary>
        public void ConfigurationChanged()
        {
            inputModel.SideBySideMounting = view.SideBySideMounting;
            inputModel.HorizontalMounting = view.HorizontalMounting;
            inputModel.MotorOverloadProtection = view.MotorOverloadProtection;
            inputModel.ThermistorMotorProtection = view.ThermistorMotorProtection;
            inputModel.DeviceOverloadProtection = view.DeviceOverloadProtection;
            inputModel.MotorHeating = view.MotorHeating;
            inputModel.SlowSpeedMode = view.SlowSpeedMode;
            inputModel.Autoparameterization = view.Autoparameterization;
            inputModel.PumpCleaning = view.PumpCleaning;
            inputModel.AnalogOutput = view.AnalogOutput;
            inputModel.ConditionMonitoring = view.ConditionMonitoring;
            inputModel.FullSpeedReverse = view.FullSpeedReverse;
            inputModel.ExternalBypassOperation = view.ExternalBypassOperation;
            inputModel.AlternativeStoppingFunction = view.AlternativeStoppingFunction;
            inputModel.IntegratedDisplay = view.IntegratedDisplay;
            inputModel.ExternalDisplay = view.ExternalDisplay;
            inputModel.HMIType = view.HMIType;
            inputModel.DisplayConnectionCable = (DisplayConnectionCable)Enum.Parse(typeof(DisplayConnectionCable), view.DisplayConnectionCable);
            inputModel.IP65DoorMountingKit = view.IP65DoorMountingKit;
            inputModel.ATEXCertification = view.ATEXCertification;
            inputModel.TorqueControl = view.TorqueControl;
            inputModel.BreakawayTorque = view.BreakawayTorque;
            inputModel.SoftTorque = view.SoftTorque;
            inputModel.AtexCertificationWithThermistorMotorProtection = view.AtexCertificationWithThermistorMotorProtection;
            inputModel.AtexCertificationWithMotorOverloadProtection = view.AtexCertificationWithMotorOverloadProtection;
            // Complete protection is derived from the two ATEX sub-flags rather than read from its
            // own checkbox.
            inputModel.AtexCertificationWithCompleteMotorProtection = view.AtexCertificationWithThermistorMotorProtection
                                                                 && view.AtexCertificationWithMotorOverloadProtection;
            // Applies to the model the same ATEX-with-overload-only rule that
            // HandleSpecialFunctions applies to the view.
            if (inputModel.ATEXCertification && inputModel.MotorOverloadProtection && !inputModel.ThermistorMotorProtection)
            {
                inputModel.SlowSpeedMode = false;
                inputModel.MotorHeating = false;
            }

            // PopulateView then shows the adjusted model, including any stopping mode forced back
            // to CoastDown.
            PopulateView();
            RaiseNotifyEvent();
            if (shouldValidate)
            {
                OkButtonClicked();
            }
        }

        public void AtexCertificationWithMotorOverloadProtectionChanged()
        {
            // Ticking this turns ATEX on, but unticking it does not turn ATEX off.
            if (view.AtexCertificationWithMotorOverloadProtection)
            {
                view.ATEXCertification = view.AtexCertificationWithMotorOverloadProtection;
            }
            // Plain motor overload protection follows its ATEX variant, but stays on under
            // load-class simulation.
            view.MotorOverloadProtection = SimulationType == SimulationType.BasedOnLoadClass || view.AtexCertificationWithMotorOverloadProtection;
            view.AtexCertificationWithThermistorMotorProtection = view.ThermistorMotorProtection;
            view.AtexCertificationWithCompleteMotorProtection = view.AtexCertificationWithMotorOverloadProtection
                                                             && view.AtexCertificationWithThermistorMotorProtection;
            // Queues a notice when neither ATEX protection is left.
            if (!view.AtexCertificationWithThermistorMotorProtection && !view.AtexCertificationWithMotorOverloadProtection)
            {
                notification.AddNotification(NotificationMessage.ATEXCerticationRequiresAtLeastOneMotorOverloadProtection);
            }
        }

        public void AtexCertificationWithThermistorMotorProtectionChanged()
        {
            if (view.AtexCertificationWithThermistorMotorProtection)
            {
                view.ATEXCertification = view.AtexCertificationWithThermistorMotorProtection;
            }
            view.ThermistorMotorProtection = view.AtexCertificationWithThermistorMotorProtection;
            view.AtexCertificationWithMotorOverloadProtection = view.MotorOverloadProtection;
            view.AtexCertificationWithCompleteMotorProtection = view.AtexCertificationWithMotorOverloadProtection
                                                             && view.AtexCertificationWithThermistorMotorProtection;
            if (!view.AtexCertificationWithThermistorMotorProtection && !view.AtexCertificationWithMotorOverloadProtection)
            {
                notification.AddNotification(NotificationMessage.ATEXCerticationRequiresAtLeastOneMotorOverloadProtection);
            }
        }

        public void AtexCertificationWithCompleteMotorProtectionChanged()
        {
            // Sets both ATEX sub-flags and both plain protections from the complete box, then runs
            // both sub-flag handlers to re-derive ATEX and the complete box. For example,
            // unticking it under load-class simulation leaves motor overload and its ATEX variant
            // on, so the first handler turns ATEX on.
            view.AtexCertificationWithMotorOverloadProtection = view.AtexCertificationWithCompleteMotorProtection || SimulationType == SimulationType.BasedOnLoadClass;
            view.AtexCertificationWithThermistorMotorProtection = view.AtexCertificationWithCompleteMotorProtection;
            view.MotorOverloadProtection = view.AtexCertificationWithMotorOverloadProtection;
            view.ThermistorMotorProtection = view.AtexCertificationWithThermistorMotorProtection;
            AtexCertificationWithMotorOverloadProtectionChanged();
            AtexCertificationWithThermistorMotorProtectionChanged();
        }

        public void MotorOverloadProtectionChanged()
        {
            // Without ATEX the plain checkbox has nothing to keep in step.
            if(!view.ATEXCertification)
                return;

            // Mirrors the plain box into its ATEX variant and reuses that handler. Unticking it
            // with ATEX on and thermistor protection off therefore queues the
            // at-least-one-protection notice.
            view.AtexCertificationWithMotorOverloadProtection = view.MotorOverloadProtection;
            AtexCertificationWithMotorOverloadProtectionChanged();
        }

        public void ThermistorMotorProtectionChanged()
        {
            if (!view.ATEXCertification)
                return;

            view.AtexCertificationWithThermistorMotorProtection = view.ThermistorMotorProtection;
            AtexCertificationWithThermistorMotorProtectionChanged();
        }

        #region Private methods
        private void HandleCommunication()
        {
            view.CommunicationModule = inputModel.CommunicationModule.ToString();
            view.WebServer = inputModel.WebServer;
            view.OpcUaServer = inputModel.OpcUaServer;
        }
        #endregion

        /// <summary>
        /// Enabling a server option while another module is selected switches the model to
        /// ProfinetHighFeature and raises a notice naming the option by its localisation id.
        /// Turning an option off changes nothing.
        /// </summary>
        private void UpdateCommunicationModule(bool value, string propertyLocalizationId)
        {
            if (value && inputModel.CommunicationModule != CommunicationModule.ProfinetHighFeature)
            {
                inputModel.CommunicationModule = CommunicationModule.ProfinetHighFeature;
                notification.AddNotification(NotificationMessage.CommunicationModuleIsChangedToProfinetHighFeature(propertyLocalizationId));
                RaiseNotifyEvent();
            }
        }

    }
}
