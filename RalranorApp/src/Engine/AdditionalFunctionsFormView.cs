/*
 * Binds the dialog's page elements to the properties and enable switches that the presenter drives
 * through IAdditionalFunctionsForm. The constructor creates one element per property, named after
 * that property with nameof, and attaches the presenter method an update runs. Check wraps a
 * handler so that ConfigurationChanged follows it. The properties move values as element text:
 * check boxes through IsChecked and CheckValue, enum selects through member names, and the other
 * selects and the ramp-down time as raw strings. Presenter must be set before any element changes,
 * because every callback dereferences it when it fires.
 */
using System.Linq.Expressions;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The additional functions dialog on elements "AdditionalFunctionsForm.*": mounting, motor
    /// protection, special functions, display, communication, safety, ATEX, starting and stopping
    /// modes. The check boxes the presenter reads all at once run ConfigurationChanged; those with
    /// rules of their own run their handler first (it may change other boxes), the display,
    /// communication, server, safety and stopping choices only their own handler.
    /// </summary>
    public class AdditionalFunctionsFormView : FormViewBase, IAdditionalFunctionsForm
    {
        /// <summary>
        /// One element per form property. Each is created once in the constructor and never
        /// replaced, so the presenter only ever changes values, options and Enabled.
        /// </summary>
        private readonly InputElementBase sideBySideMounting;
        private readonly InputElementBase horizontalMounting;
        private readonly InputElementBase motorOverloadProtection;
        private readonly InputElementBase thermistorMotorProtection;
        private readonly InputElementBase deviceOverloadProtection;
        private readonly InputElementBase motorHeating;
        private readonly InputElementBase slowSpeedMode;
        private readonly InputElementBase autoparameterization;
        private readonly InputElementBase pumpCleaning;
        private readonly InputElementBase analogOutput;
        private readonly InputElementBase conditionMonitoring;
        private readonly InputElementBase fullSpeedReverse;
        private readonly InputElementBase integratedDisplay;
        private readonly InputElementBase externalDisplay;
        private readonly InputElementBase hmiType;
        private readonly InputElementBase displayConnectionCable;
        private readonly InputElementBase ip65DoorMountingKit;
        private readonly InputElementBase atexCertification;
        private readonly InputElementBase torqueControl;
        private readonly InputElementBase breakawayTorque;
        private readonly InputElementBase softTorque;
        private readonly InputElementBase externalBypassOperation;
        private readonly InputElementBase stoppingMode;
        private readonly InputElementBase alternativeStoppingFunction;
        /// <summary>
        /// The only element held as NumericInputElement, because SetRampDownUnit needs its Unit.
        /// </summary>
        private readonly NumericInputElement rampDownTime;
        private readonly InputElementBase communicationModule;
        private readonly InputElementBase safetyFunctionality;
        private readonly InputElementBase safetyLevel;
        private readonly InputElementBase webServer;
        private readonly InputElementBase opcUaServer;
        private readonly InputElementBase atexWithMotorOverloadProtection;
        private readonly InputElementBase atexWithThermistorMotorProtection;
        private readonly InputElementBase atexWithCompleteMotorProtection;

        public AdditionalFunctionsFormView(RalranorEngine engine, UserInteraction userInteraction) : base(engine, "AdditionalFunctionsForm", userInteraction)
        {
            // When Check is given null rules, a change to the box runs only ConfigurationChanged.
            sideBySideMounting = Check(nameof(SideBySideMounting), null, null);
            horizontalMounting = Check(nameof(HorizontalMounting), "AdditionalForm_HorizontalMounting_Description", null);
            motorOverloadProtection = Check(nameof(MotorOverloadProtection), "AdditionalFunctions_WithMotorOverloadProtection_Description", () => Presenter.MotorOverloadProtectionChanged());
            thermistorMotorProtection = Check(nameof(ThermistorMotorProtection), "AdditionalFunctions_WithThermistorMotorProtection_Description", () => Presenter.ThermistorMotorProtectionChanged());
            deviceOverloadProtection = Check(nameof(DeviceOverloadProtection), null, null);
            motorHeating = Check(nameof(MotorHeating), "AdditionalForm_MotorHeating_Description", null);
            slowSpeedMode = Check(nameof(SlowSpeedMode), "Slow_Speed_Mode_Text", null);
            autoparameterization = Check(nameof(Autoparameterization), "AdditionalForm_Autoparameterization_Description", null);
            pumpCleaning = Check(nameof(PumpCleaning), "AdditionalForm_PumpCleaning_Description", () => Presenter.PumpCleaningOptionChanged());
            analogOutput = Check(nameof(AnalogOutput), "AdditionalForm_AnalogOutput_Description", null);
            conditionMonitoring = Check(nameof(ConditionMonitoring), "AdditionalForm_ConditionMonitoring_Description", null);
            fullSpeedReverse = Check(nameof(FullSpeedReverse), "AdditionalForm_FullSpeedReverse_Description", null);
            externalBypassOperation = Check(nameof(ExternalBypassOperation), "AdditionalForm_ExternalBypassOperation_Description", null);

            // Field is called directly here, not through Check, so these elements do not go
            // through ConfigurationChanged unless their own handler does.
            integratedDisplay = Field(nameof(IntegratedDisplay), "check", "AdditionalForm_IntegratedDisplay_Description", () => Presenter.IntegratedDisplayOptionChanged());
            externalDisplay = Field(nameof(ExternalDisplay), "check", "AdditionalForm_ExternalDisplay_Description", () => Presenter.ExternalDisplayOptionChanged());
            // The HMI type and cable selects have no rules of their own, so they call
            // ConfigurationChanged straight away.
            hmiType = Field(nameof(HMIType), "select", "HMI_Description", () => Presenter.ConfigurationChanged());
            // The options are fixed here from the HMIType enum. Their keys are member names, which
            // is what the HMIType getter parses back with Enum.Parse.
            hmiType.Options = Options.Of<HMIType>().ToArray();
            // This select gets its options later, when the presenter calls
            // InitDisplayConnectionCable.
            displayConnectionCable = Field(nameof(DisplayConnectionCable), "select", null, () => Presenter.ConfigurationChanged());
            ip65DoorMountingKit = Check(nameof(IP65DoorMountingKit), "AdditionalForm_IP65DoorMountingKit_Description", null);

            communicationModule = Field(nameof(CommunicationModule), "select", "AdditionalForm_CommunicationModule_Description", () => Presenter.CommunicationModuleChanged());
            webServer = Field(nameof(WebServer), "check", "AdditionalForm_WebServer_Description", () => Presenter.WebServerChanged());
            opcUaServer = Field(nameof(OpcUaServer), "check", "AdditionalForm_OpcUaServer_Description", () => Presenter.OpcUaServerChanged());

            safetyFunctionality = Field(nameof(SafetyFunctionality), "check", null, () => Presenter.SafetyFunctionalityActivated());
            safetyLevel = Field(nameof(SafetyLevel), "select", null, () => Presenter.SafetyLevelChanged());

            // The ATEX box and its three motor protection variants each run their own handler
            // before ConfigurationChanged. The variants reuse the label keys of the plain motor
            // protection boxes, so both sets show the same texts.
            atexCertification = Check(nameof(ATEXCertification), "ATEX_Certification_Text", () => Presenter.ATEXOptionChanged());
            atexWithMotorOverloadProtection = Check(nameof(AtexCertificationWithMotorOverloadProtection), "AdditionalFunctions_WithMotorOverloadProtection_Description", () => Presenter.AtexCertificationWithMotorOverloadProtectionChanged());
            atexWithThermistorMotorProtection = Check(nameof(AtexCertificationWithThermistorMotorProtection), "AdditionalFunctions_WithThermistorMotorProtection_Description", () => Presenter.AtexCertificationWithThermistorMotorProtectionChanged());
            atexWithCompleteMotorProtection = Check(nameof(AtexCertificationWithCompleteMotorProtection), "AdditionalFunctions_WithCompleteMotorProtection_Description", () => Presenter.AtexCertificationWithCompleteMotorProtectionChanged());

            torqueControl = Check(nameof(TorqueControl), "AdditionalForm_TorqueControl_Description", () => Presenter.TorqueControlConfigurationChanged());
            breakawayTorque = Check(nameof(BreakawayTorque), "AdditionalForm_BreakawayTorque_Description", () => Presenter.BreakawayTorqueConfigurationChanged());
            softTorque = Check(nameof(SoftTorque), "AdditionalForm_SoftTorque_Description", () => Presenter.SoftTorqueConfigurationChanged());

            // The options of this select come through InitStoppingMode or UpdateStoppingModeItems,
            // and the StoppingMode getter parses the selected key.
            stoppingMode = Field(nameof(StoppingMode), "select", null, () => Presenter.StoppingModeChanged());
            // Number is passed no change callback, unlike every other element created here.
            rampDownTime = Number(nameof(RampDownTime), "RampDownTime_Description");
            alternativeStoppingFunction = Check(nameof(AlternativeStoppingFunction), "AdditionalForm_AlternativeStoppingFunction_Description", null);

            // Neither button closes the form here; both only forward to the presenter.
            FormButton("Ok", () => Presenter.OkButtonClicked());
            FormButton("Cancel", () => Presenter.CancelButtonClicked());
        }

        /// <summary>
        /// Assigned after construction. The lambdas above read it only when an element fires, not
        /// when they are created.
        /// </summary>
        public AdditionalFunctionsFormPresenter Presenter { get; set; }

        /// <summary>
        /// Every check-box property follows this pattern: IsChecked reads the element's text as a
        /// bool, and CheckValue turns a bool into that text.
        /// </summary>
        public bool SideBySideMounting
        {
            get => IsChecked(sideBySideMounting);
            set => sideBySideMounting.Value = CheckValue(value);
        }

        public bool HorizontalMounting
        {
            get => IsChecked(horizontalMounting);
            set => horizontalMounting.Value = CheckValue(value);
        }

        public bool MotorOverloadProtection
        {
            get => IsChecked(motorOverloadProtection);
            set => motorOverloadProtection.Value = CheckValue(value);
        }

        /// <summary>
        /// The Enable and Disable methods only set Enabled and leave the checked value as it is, so
        /// a disabled box can still read as checked.
        /// </summary>
        public void DisableMotorOverloadProtection()
        {
            motorOverloadProtection.Enabled = false;
        }

        public void EnableMotorOverloadProtection()
        {
            motorOverloadProtection.Enabled = true;
        }

        /// <summary>
        /// The box is enabled exactly when isSimulationBasedOnLoadType is true. This has the same
        /// effect as the Enable/Disable pair, but the caller's value picks the state.
        /// </summary>
        public void SetMotorOverloadProtectionEnability(bool isSimulationBasedOnLoadType)
        {
            motorOverloadProtection.Enabled = isSimulationBasedOnLoadType;
        }

        /// <summary>
        /// The same rule for the ATEX variant; the plain motor overload box is not touched.
        /// </summary>
        public void SetAtexCertWithMotorOverLoadProtectionEnability(bool isSimulationBasedOnLoadType)
        {
            atexWithMotorOverloadProtection.Enabled = isSimulationBasedOnLoadType;
        }

        public bool ThermistorMotorProtection
        {
            get => IsChecked(thermistorMotorProtection);
            set => thermistorMotorProtection.Value = CheckValue(value);
        }

        public bool DeviceOverloadProtection
        {
            get => IsChecked(deviceOverloadProtection);
            set => deviceOverloadProtection.Value = CheckValue(value);
        }

        public bool MotorHeating
        {
            get => IsChecked(motorHeating);
            set => motorHeating.Value = CheckValue(value);
        }

        public bool SlowSpeedMode
        {
            get => IsChecked(slowSpeedMode);
            set => slowSpeedMode.Value = CheckValue(value);
        }

        public bool Autoparameterization
        {
            get => IsChecked(autoparameterization);
            set => autoparameterization.Value = CheckValue(value);
        }

        public bool PumpCleaning
        {
            get => IsChecked(pumpCleaning);
            set => pumpCleaning.Value = CheckValue(value);
        }

        public bool AnalogOutput
        {
            get => IsChecked(analogOutput);
            set => analogOutput.Value = CheckValue(value);
        }

        public bool ConditionMonitoring
        {
            get => IsChecked(conditionMonitoring);
            set => conditionMonitoring.Value = CheckValue(value);
        }

        public bool FullSpeedReverse
        {
            get => IsChecked(fullSpeedReverse);
            set => fullSpeedReverse.Value = CheckValue(value);
        }

        public bool IntegratedDisplay
        {
            get => IsChecked(integratedDisplay);
            set => integratedDisplay.Value = CheckValue(value);
        }

        public bool ExternalDisplay
        {
            get => IsChecked(externalDisplay);
            set => externalDisplay.Value = CheckValue(value);
        }

        public HMIType HMIType
        {
            // Parses the selected key as an HMIType member name. Any other text, including an
            // empty string, makes Enum.Parse throw.
            get => Enum.Parse<HMIType>(hmiType.Value);
            // Writes the member name, which is the same form as the option keys from Options.Of.
            set => hmiType.Value = value.ToString();
        }

        public string DisplayConnectionCable
        {
            get => displayConnectionCable.Value;
            set => displayConnectionCable.Value = value;
        }

        public void InitDisplayConnectionCable(IEnumerable<KeyValuePair<string, string>> values)
        {
            // ToArray enumerates the sequence once and keeps a snapshot, so later changes to the
            // source do not reach the select.
            displayConnectionCable.Options = values.ToArray();
        }

        public bool IP65DoorMountingKit
        {
            get => IsChecked(ip65DoorMountingKit);
            set => ip65DoorMountingKit.Value = CheckValue(value);
        }

        public void InitStoppingMode(IEnumerable<KeyValuePair<string, string>> values)
        {
            stoppingMode.Options = values.ToArray();
        }

        /// <summary>
        /// Without DC braking, none of the braking modes is offered: the presenter sets each of them
        /// back to coast down then.
        /// </summary>
        public void UpdateStoppingModeItems(IEnumerable<KeyValuePair<string, string>> values, bool isDcBrakingDisabled = false)
        {
            // The three braking modes are matched by their member names taken with nameof, so a
            // renamed enum member is still found.
            var braking = new[] { nameof(RALRANOR_3RW.Model.StoppingMode.DCBraking), nameof(RALRANOR_3RW.Model.StoppingMode.ReverseBraking), nameof(RALRANOR_3RW.Model.StoppingMode.DynamicBraking) };
            // When isDcBrakingDisabled is false, the first test lets every entry through. When it
            // is true, an entry is dropped if its key is one of the three names; for example, a
            // list of DCBraking, DynamicBraking and one other mode keeps only the other mode. Only
            // the options are changed; the current selection is left alone.
            stoppingMode.Options = values.Where(v => !isDcBrakingDisabled || !braking.Contains(v.Key)).ToArray();
        }

        public void InitCommunicationModule(IEnumerable<KeyValuePair<string, string>> values)
        {
            communicationModule.Options = values.ToArray();
        }

        public bool ATEXCertification
        {
            get => IsChecked(atexCertification);
            set => atexCertification.Value = CheckValue(value);
        }

        public bool TorqueControl
        {
            get => IsChecked(torqueControl);
            set => torqueControl.Value = CheckValue(value);
        }

        public void EnableTorqueControl()
        {
            torqueControl.Enabled = true;
        }

        public void DisableTorqueControl()
        {
            torqueControl.Enabled = false;
        }

        public bool BreakawayTorque
        {
            get => IsChecked(breakawayTorque);
            set => breakawayTorque.Value = CheckValue(value);
        }

        public void EnableBreakawayTorque()
        {
            breakawayTorque.Enabled = true;
        }

        public void DisableBreakawayTorque()
        {
            breakawayTorque.Enabled = false;
        }

        public bool SoftTorque
        {
            get => IsChecked(softTorque);
            set => softTorque.Value = CheckValue(value);
        }

        public bool ExternalBypassOperation
        {
            get => IsChecked(externalBypassOperation);
            set => externalBypassOperation.Value = CheckValue(value);
        }

        public void EnableSoftTorque()
        {
            softTorque.Enabled = true;
        }

        public void DisableSoftTorque()
        {
            softTorque.Enabled = false;
        }

        public StoppingMode StoppingMode
        {
            // The braking filter and this parse both compare keys against StoppingMode member
            // names, so the values the presenter supplies need those names as keys.
            get => Enum.Parse<StoppingMode>(stoppingMode.Value);
            set => stoppingMode.Value = value.ToString();
        }

        public void EnableStoppingMode()
        {
            stoppingMode.Enabled = true;
        }

        public void DisableStoppingMode()
        {
            stoppingMode.Enabled = false;
        }

        public bool AlternativeStoppingFunction
        {
            get => IsChecked(alternativeStoppingFunction);
            set => alternativeStoppingFunction.Value = CheckValue(value);
        }

        public string RampDownTime
        {
            // Returned as typed, with no parsing.
            get => rampDownTime.Value;
            set => rampDownTime.Value = value;
        }

        public void SetRampDownUnit(string unitString)
        {
            // Only the unit label changes; the stored value is not converted.
            rampDownTime.Unit = unitString;
        }

        public void DisableRampDownTimeInput()
        {
            rampDownTime.Enabled = false;
        }

        public void EnableRampDownTimeInput()
        {
            rampDownTime.Enabled = true;
        }

        public string CommunicationModule
        {
            // The communication module and safety level are plain strings: the selected key, taken
            // from whatever the presenter passed to InitCommunicationModule or InitSafetyLevel.
            get => communicationModule.Value;
            set => communicationModule.Value = value;
        }

        public bool SafetyFunctionality
        {
            get => IsChecked(safetyFunctionality);
            set => safetyFunctionality.Value = CheckValue(value);
        }

        public string SafetyLevel
        {
            get => safetyLevel.Value;
            set => safetyLevel.Value = value;
        }

        public bool WebServer
        {
            get => IsChecked(webServer);
            set => webServer.Value = CheckValue(value);
        }

        public bool OpcUaServer
        {
            get => IsChecked(opcUaServer);
            set => opcUaServer.Value = CheckValue(value);
        }

        public bool AtexCertificationWithMotorOverloadProtection
        {
            get => IsChecked(atexWithMotorOverloadProtection);
            set => atexWithMotorOverloadProtection.Value = CheckValue(value);
        }

        public bool AtexCertificationWithThermistorMotorProtection
        {
            get => IsChecked(atexWithThermistorMotorProtection);
            set => atexWithThermistorMotorProtection.Value = CheckValue(value);
        }

        public bool AtexCertificationWithCompleteMotorProtection
        {
            get => IsChecked(atexWithCompleteMotorProtection);
            set => atexWithCompleteMotorProtection.Value = CheckValue(value);
        }

        public void SetTextBoxProperties(Expression<Func<IAdditionalFunctionsForm, string>> selector, bool sign, int scale, Action action, DecimalScaleNumberCalculator calculatorFunction = null)
        {
            // Only forwards to the base class; this form keeps no text box state of its own.
            StoreTextBoxProperties(selector, sign, scale, action, calculatorFunction);
        }

        public void InitSafetyLevel(IEnumerable<KeyValuePair<string, string>> values)
        {
            safetyLevel.Options = values.ToArray();
        }

        /// <summary>
        /// Despite Display in its name, this switches the safety level select's Enabled state.
        /// </summary>
        public void EnableSafetyLevelDisplay()
        {
            safetyLevel.Enabled = true;
        }

        public void DisableSafetyLevelDisplay()
        {
            safetyLevel.Enabled = false;
        }

        public void EnableMotorHeating()
        {
            motorHeating.Enabled = true;
        }

        public void DisableMotorHeating()
        {
            motorHeating.Enabled = false;
        }

        public void EnableSlowSpeedMode()
        {
            slowSpeedMode.Enabled = true;
        }

        public void DisableSlowSpeedMode()
        {
            slowSpeedMode.Enabled = false;
        }

        /// <summary>
        /// A check box whose value the presenter takes in with ConfigurationChanged, after the
        /// handler of its own rules, if any.
        /// </summary>
        private InputElementBase Check(string member, string labelKey, Action rules)
        {
            // Every check box built here goes through this wrapper, so ConfigurationChanged
            // follows each box change, including the boxes that have no rules.
            return Field(member, "check", labelKey, () =>
            {
                // The rules run first, so that when ConfigurationChanged reads all boxes at once,
                // any box the rules handler changed already holds its new value. A null handler is
                // skipped.
                rules?.Invoke();
                Presenter.ConfigurationChanged();
            });
        }
    }
}
