/*
 * View contract for the additional functions dialog. A presenter reads and writes one bool per
 * option, plus typed values for the HMI type and stopping mode and text for the communication
 * module, safety level and ramp-down time. Choice lists are filled by Init or Update methods
 * taking key/value pairs, and a string or typed property carries the selection. Many options have
 * Enable/Disable pairs or a Set...Enability method taking a flag, which lets the presenter change
 * which controls accept input. Run returns a Task, so the presenter awaits the dialog.
 */
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IAdditionalFunctionsForm : IViewBase<IAdditionalFunctionsForm, AdditionalFunctionsFormPresenter>, IUserInteractionService
    {
        Task Run();
        public void CloseForm();

        bool SideBySideMounting { get; set; }
        bool HorizontalMounting { get; set; }
        
        bool MotorOverloadProtection { get; set; }
        void DisableMotorOverloadProtection();
        void EnableMotorOverloadProtection();
        /// <summary>
        /// Enability here is driven by the isSimulationBasedOnLoadType flag rather than by the
        /// separate Enable/Disable calls above.
        /// </summary>
        void SetMotorOverloadProtectionEnability(bool isSimulationBasedOnLoadType);
        void SetAtexCertWithMotorOverLoadProtectionEnability(bool isSimulationBasedOnLoadType);
        
        bool ThermistorMotorProtection { get; set; }
        
        bool DeviceOverloadProtection { get; set; }
        bool MotorHeating { get; set; }
        bool SlowSpeedMode { get; set; }
        bool Autoparameterization { get; set; }
        bool PumpCleaning { get; set; }
        bool AnalogOutput { get; set; }
        bool ConditionMonitoring { get; set; }
        bool FullSpeedReverse { get; set; }

        bool IntegratedDisplay { get; set; }
        bool ExternalDisplay { get; set; }
        HMIType HMIType { get; set; }
        string DisplayConnectionCable { get; set; }
        void InitDisplayConnectionCable(IEnumerable<KeyValuePair<string, string>> values);

        bool IP65DoorMountingKit { get; set; }

        void InitStoppingMode(IEnumerable<KeyValuePair<string, string>> values);
        /// <summary>
        /// isDcBrakingDisabled is optional and defaults to false.
        /// </summary>
        void UpdateStoppingModeItems(IEnumerable<KeyValuePair<string, string>> values, bool isDcBrakingDisabled = false);
        void InitCommunicationModule(IEnumerable<KeyValuePair<string, string>> values);

        bool ATEXCertification { get; set; }

        bool TorqueControl { get; set; }
        void EnableTorqueControl();
        void DisableTorqueControl();

        bool BreakawayTorque { get; set; }
        void EnableBreakawayTorque();
        void DisableBreakawayTorque();

        bool SoftTorque { get; set; }
        bool ExternalBypassOperation { get; set; }
        void EnableSoftTorque();
        void DisableSoftTorque();

        StoppingMode StoppingMode { get; set; }
        void EnableStoppingMode();
        void DisableStoppingMode();

        bool AlternativeStoppingFunction { get; set; }

        /// <summary>
        /// Ramp-down time is carried as text; its unit label is set separately through
        /// SetRampDownUnit.
        /// </summary>
        string RampDownTime { get; set; }
        void SetRampDownUnit(string unitString);
        void DisableRampDownTimeInput();
        void EnableRampDownTimeInput();

        string CommunicationModule { get; set; }
        
        bool SafetyFunctionality { get; set; }
        /// <summary>
        /// SafetyLevel is text matched by InitSafetyLevel's key/value pairs; its display is toggled
        /// by EnableSafetyLevelDisplay and DisableSafetyLevelDisplay.
        /// </summary>
        string SafetyLevel { get; set; }

        bool WebServer { get; set; }
        bool OpcUaServer { get; set; }

        /// <summary>
        /// The three ATEX variants are separate bools beside ATEXCertification, and nothing in
        /// their types prevents more than one from being true at once.
        /// </summary>
        bool AtexCertificationWithMotorOverloadProtection { get; set; }
        bool AtexCertificationWithThermistorMotorProtection { get; set; }
        bool AtexCertificationWithCompleteMotorProtection { get; set; }

        /// <summary>
        /// selector is an expression over the form returning string, which names the text property
        /// to configure. sign and scale describe the accepted number, and action is handed over as
        /// a callback. calculatorFunction defaults to null and, when given, maps a value to an int
        /// scale.
        /// </summary>
        void SetTextBoxProperties(Expression<Func<IAdditionalFunctionsForm, string>> selector, bool sign, int scale, Action action, DecimalScaleNumberCalculator calculatorFunction = null);
        void InitSafetyLevel(IEnumerable<KeyValuePair<string, string>> values);
        void EnableSafetyLevelDisplay();
        void DisableSafetyLevelDisplay();
        
        void EnableMotorHeating();
        void DisableMotorHeating();
        
        void EnableSlowSpeedMode();
        void DisableSlowSpeedMode();
    }
}
