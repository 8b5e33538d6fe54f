using System;

namespace RALRANOR_3RW.View.ViewModel
{
    /// <summary>Soft starter report dto used to display data in report view</summary>
    [Serializable]
    public struct SoftStarterReportDto
    {
        /// <summary>Indicates whether the soft starter is visible</summary>
        public bool IsVisible { get; set; }
        /// <summary>Indicates the soft starters minimum starts per hour</summary>
        public string MinimumStartsPerHour { get; set; }
        /// <summary>Indicates the soft starters on period</summary>
        public string OnPeriod { get; set; }
        /// <summary>Indicates the soft starters on period unit</summary>
        public string OnPeriodUnit { get; set; }
        /// <summary>Indicates the soft starters MLFB type</summary>
        public string MLFB { get; set; }
        /// <summary>Indicates the supply voltage that is used to control the auxiliary circuits</summary>
        public string ControlSupplyVoltage { get; set; }
        /// <summary>Indicates the screw terminal types of the soft starter</summary>
        public string TerminalType { get; set; }
        /// <summary>Indicates the main supply voltage that is used to control the load circuits</summary>
        public string MainSupplyVoltage { get; set; }
        /// <summary>Indicates the overload class that is selected in the detailed view data</summary>
        public string OverloadClass { get; set; }
        /// <summary>Indicates whether there is <see cref="OverloadClass"/> returns overload class 0</summary>
        public bool IsOverloadClassOff { get; set; }
        /// <summary>Indicates the rated current of <see cref="OverloadClass"/></summary>
        public string RatedCurrent { get; set; }
        /// <summary>Indicates the rated current unit of <see cref="OverloadClass"/></summary>
        public string RatedCurrentUnit { get; set; }
        /// <summary>Indicates the soft starter's maximum starts per hour</summary>
        public string MaximumStartsPerHour { get; set; }
        /// <summary>Indicates the percentage of overload class that is thermal load</summary>
        public string ThermalLoadPercentage { get; set; }
        /// <summary>Indicates whether the warning message is required for 3rw30 soft starters</summary>
        public bool IsWarningFor3RW30 { get; set; }
        /// <summary>Indicates whether RALRANOR 3RW4 in isolated network notification is to be displayed</summary>
        public bool Show3RW40IsolatedNetworkNotification { get; set; }
        /// <summary>Gets whether side by side mounting is required</summary>
        public bool SideBySideMounting { get; set; }
        /// <summary>Gets whether horizontal mounting with integrated cooling is required</summary>
        public bool HorizontalMounting { get; set; }
        /// <summary>Gets whether motor overload protection is required</summary>
        public bool MotorOverloadProtection { get; set; }
        /// <summary>Gets whether thermistor motor protection is required</summary>
        public bool ThermistorMotorProtection { get; set; }
        /// <summary>Gets whether device overload protection is required</summary>
        public bool DeviceOverloadProtection { get; set; }
        /// <summary>Gets whether motor heating is required</summary>
        public bool MotorHeating { get; set; }
        /// <summary>Gets whether slow speed mode is required</summary>
        public bool SlowSpeedMode { get; set; }
        /// <summary>Gets whether autoparameterization is required</summary>
        public bool Autoparameterization { get; set; }
        /// <summary>Gets whether pump cleaning is required</summary>
        public bool PumpCleaning { get; set; }
        /// <summary>Gets whether analog output is required</summary>
        public bool AnalogOutput { get; set; }
        /// <summary>Gets whether condition monitoring is required</summary>
        public bool ConditionMonitoring { get; set; }
        /// <summary>Gets whether full speed reverse is required</summary>
        public bool FullSpeedReverse { get; set; }
        /// <summary>Gets whether the soft starter runs with external bypass contactor</summary>
        public bool ExternalBypassOperation { get; set; }
        /// <summary>Gets whether integrated display is required</summary>
        public bool IntegratedDisplay { get; set; }
        /// <summary>Gets whether external display required</summary>
        public bool ExternalDisplay { get; set; }
        /// <summary>Gets the type of external connection cable required</summary>
        public string DisplayConnectionCable { get; set; }
        /// <summary>Gets whether IP65 door mounting kit is required</summary>
        public bool IP65DoorMountingKit { get; set; }
        /// <summary>Gets the human machine interface type</summary>
        public string HMIType { get; set; }
        /// <summary>Gets whether ATEX certification is required</summary>
        public bool ATEXCertification { get; set; }
        /// <summary>Gets whether ATEX certification is required</summary>
        public bool ATEXCertificationRequired { get; set; }
        /// <summary>Gets the required communication module</summary>
        public string CommunicationModule { get; set; }
        /// <summary>Gets whether OPC UA server (not compatible with Profibus)</summary>
        public bool OpcUaServer { get; set; }
        /// <summary>Gets whether web server (not compatible with Profibus)</summary>
        public bool WebServer { get; set; }
        /// <summary>Gets whether torque control is required</summary>
        public bool TorqueControl { get; set; }
        /// <summary>Gets whether breakaway torque is required</summary>
        public bool BreakawayTorque { get; set; }
        /// <summary>Gets whether soft torque is required</summary>
        public bool SoftTorque { get; set; }
        /// <summary>Gets the stopping mode</summary>
        public string StoppingMode { get; set; }
        /// <summary>Gets whether alternative stopping function is required</summary>
        public bool AlternativeStoppingFunction { get; set; }
        /// <summary>Gets the ramp down time</summary>
        public string RampDownTime { get; set; }
        /// <summary>Gets whether a line contactor is required with soft starter</summary>
        public string RequiredLineContactor { get; set; }
        /// <summary>Gets whether a extend soft starter with external bypass contactor</summary>
        public string ExternalBypassContactor { get; set; }
        /// <summary>Gets whether a failsafe contactor is required</summary>
        public bool IsFailsafeContactorRequired { get; set; }
        /// <summary>Gets the error notifications</summary>
        public string ErrorNotifications { get; set; }
        /// <summary>Gets the notification message whether the soft starter does not supported applications with 3kA and below</summary>
        public string MinimumSupportedCurrentNotification { get; set; }
        /// <summary>Gets whether the soft starter uses reverse braking stopping mode</summary>
        public bool IsStoppingModeReverseBraking { get; set; }
        /// <summary>Indicates whether software safety function is required</summary>
        public bool IsSafetyFunctionalityActive { get; set; }
        /// <summary>Gets the software safety level</summary>
        public string SafetyLevel { get; set; }
        /// <summary>Gets the device family name</summary>
        public string Family { get; set; }
        /// <summary>Gets the horizontal mounting description text</summary>
        public string HorizontalMountingDescription { get; set; }

        /// <summary>Gets the reverse operation description</summary>
        public string FullSpeedReverseDescription { get; set; }

        /// <summary>Gets the ATEX certification description</summary>
        public string ATEXCertificationDescription { get; set; }

        /// <summary>Gets the IP65 door mounting kit description</summary>
        public string IP65DoorMountingKitDescription { get; set; }

        /// <summary>Gets the integrated display description</summary>
        public string IntegratedDisplayDescription { get; set; }
        /// <summary>Gets required failsafe contactor</summary>
        public string RequiredFailsafeContactor { get; set; }
    }
}
