/*
 * Carries a soft starter's data as a struct of public fields. These include the model name, an
 * RbId number, the rated current definition, and limits for altitude, starting time and ramp-down
 * time. It also holds thermal details, supported voltage ranges, and Supports flags for
 * protection, communication, starting and stopping modes, HMI and other options. SoftStarterFamily
 * lists the device families.
 */
using System.Collections.Generic;
using Core = RALRANOR_3RW.Core;
using RALRANOR_3RW.Model.SaveProject;
using RALRANOR_3RW.Model.ThermalData;

namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Assigning the struct copies every field, but ThermalDetails and SupportedVoltages stay
    /// shared references. A default value has null references, zero limits and every flag set to
    /// false.
    /// </summary>
    public struct SoftStarterDto
    {
        public string StarterModel;

        public int RbId;

        public bool IsInsideDelta;

        public SoftStarterRatedCurrentDefinition RatedCurrentDefinition;

        public double MaxSupportedAltitude;

        public double MaxSupportedStartingTime;

        /// <summary>
        /// Typed as the base class, so a derived instance keeps its runtime type, and reaching
        /// family-specific members requires a cast.
        /// </summary>
        public RALRANOR_3RW.Model.ThermalData.ThermalDataBase ThermalDetails;

        public IEnumerable<VoltageRange> SupportedVoltages;

        public bool SupportsMotorOverloadProtection;

        public bool SupportsThermistorMotorProtection;

        public bool SupportsDeviceOverloadProtection;

        public bool SupportsMotorHeating;

        public bool SupportsProfibusDp;

        public bool SupportsProfinet;

        public bool SupportsProfinetStandard;

        public bool SupportsModbusTcp;

        public bool SupportsModbusRtu;

        public bool SupportsEthernetIP;

        public bool SupportsTorqueControlStarting;

        public bool SupportsBreakawayTorqueStarting;

        public bool SupportsSoftTorqueStarting;

        public bool SupportsExternalDisplay;

        public bool SupportsIntegratedDisplay;

        public bool SupportsStandardHMI;

        public bool SupportsHighFeatureHMI;

        public bool SupportsIP65Kit;

        public bool SupportsCoastDownStopping;

        public bool SupportsSoftStopping;

        public bool SupportsPumpStopping;

        public bool SupportsTorqueControlStopping;

        public bool SupportsDCBrakingStopping;

        public bool SupportsATEXCertification;

        public double RampDownTimeUpperLimit;

        public bool SupportsSlowSpeedMode;

        public bool SupportsAutoparameterization;

        public bool SupportsPumpCleaning;

        public bool SupportsAnalogOutput;

        public bool SupportsConditionMonitoring;

        public bool SupportsFullSpeedReverse;

        public bool SupportsAlternativeStoppingFunction;

        public bool SupportsExternalBypassOperation;

        public bool SupportsReverseBraking;
    }

    /// <summary>
    /// The names start with an underscore because identifiers cannot begin with a digit. _3RW50 is
    /// declared after _3RW55, so the numeric values do not follow model order.
    /// </summary>
    public enum SoftStarterFamily
    {
        _3RW30,
        _3RW40,
        _3RW44,
        _3RW51,
        _3RW52,
        _3RW55,
        _3RW50,
        _3RW5F
    }
}
