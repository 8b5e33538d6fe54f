/*
 * Describes one soft starter for side-by-side comparison as eight category objects, each a flat
 * set of PropertyDetail entries. SoftStarterCompareModel only groups the categories, and each
 * category class only groups its entries, with no logic in any of them. Every entry pairs an
 * untyped value with a field-name string, so a reader must know or test each value's runtime type.
 * All properties have public setters and no initializers, so any category or entry stays null
 * until the code that fills the model assigns it.
 */
using System;

namespace RALRANOR_3RW.Model
{
    [Serializable]
    public class SoftStarterCompareModel
    {
        public GeneralFunctions general { get; set; }
        public StartingModeFunctions startingMode { get; set; }
        public StoppingModeFunctions stoppingMode { get; set; }
        public CommunicationFunctions communication { get; set; }
        public HMIFunctions hmi { get; set; }
        public SpecialFunctions specialFunctions { get; set; }
        public CertificationFunctions certification { get; set; }
        public MiscFunctions miscellanious { get; set; }
    }
    /// <summary>
    /// Mixes descriptive entries such as model and size with numeric ratings and limits. The class
    /// does not fix any value's type, so a consumer has to match whatever the filling code stores.
    /// </summary>
    public class GeneralFunctions
    {
        /// <summary>
        /// A null entry and an entry whose value is null are different states, so a consumer
        /// handling missing data must check both.
        /// </summary>
        public PropertyDetail model { get; set; }
        public PropertyDetail size { get; set; }
        public PropertyDetail isInsideDelta { get; set; }
        public PropertyDetail hasAdditionalFan { get; set; }
        public PropertyDetail maxSupportedAltitude { get; set; }
        public PropertyDetail maxCurrentValue { get; set; }
        public PropertyDetail minimumSupportedCurrent { get; set; }
        public PropertyDetail minimumSupportedRelStartingCurrent { get; set; }
        public PropertyDetail supportedVoltages { get; set; }
        public PropertyDetail minimumSupportedRelVoltage { get; set; }
        public PropertyDetail controlSupplyVoltageOptions { get; set; }
        public PropertyDetail maxNumStartsPerHour { get; set; }
        public PropertyDetail maxNumStartsPerHourAtAnyOnPeriod { get; set; }
        public PropertyDetail maxSupportedStartingTime { get; set; }
        public PropertyDetail terminalOptions { get; set; }
        public PropertyDetail ratedCurrent { get; set; }
        public PropertyDetail ambientTemperature { get; set; }
        public PropertyDetail rampDownTimeUpperLimit { get; set; }
    }
    /// <summary>
    /// Each entry here states whether one starting mode is available. The class does not force the
    /// value to be a bool.
    /// </summary>
    public class StartingModeFunctions
    {
        public PropertyDetail supportsTorqueControlStarting { get; set; }
        public PropertyDetail supportsBreakawayTorqueStarting { get; set; }
        public PropertyDetail supportsSoftTorqueStarting { get; set; }
    }
    /// <summary>
    /// Each entry states whether one stopping mode is available. The same untyped-value caution
    /// applies.
    /// </summary>
    public class StoppingModeFunctions
    {
        public PropertyDetail supportsCoastDownStopping { get; set; }
        public PropertyDetail supportsSoftStopping { get; set; }
        public PropertyDetail supportsPumpStopping { get; set; }
        public PropertyDetail supportsTorqueControlStopping { get; set; }
        public PropertyDetail supportsDCBrakingStopping { get; set; }
        public PropertyDetail supportsDynamicBrakingStopping { get; set; }
        public PropertyDetail supportsReverseBraking { get; set; }
        public PropertyDetail supportsAlternativeStoppingFunction { get; set; }
    }
    public class HMIFunctions
    {
        public PropertyDetail supportsExternalDisplay { get; set; }
        public PropertyDetail supportsIntegratedDisplay { get; set; }
        public PropertyDetail supportsStandardHMI { get; set; }
        public PropertyDetail supportsHighFeatureHMI { get; set; }
        public PropertyDetail supportsIP65Kit { get; set; }
    }
    /// <summary>
    /// The entries follow the same supports-flag pattern as the other categories, with the value
    /// left untyped.
    /// </summary>
    public class SpecialFunctions
    {
        public PropertyDetail supportsMotorHeating { get; set; }
        public PropertyDetail supportsSlowSpeedMode { get; set; }
        public PropertyDetail supportsAutoparameterization { get; set; }
        public PropertyDetail supportsPumpCleaning { get; set; }
        public PropertyDetail supportsAnalogOutput { get; set; }
        public PropertyDetail supportsConditionMonitoring { get; set; }
        public PropertyDetail supportsFullSpeedReverse { get; set; }
        public PropertyDetail supportsExternalBypassOperation { get; set; }

    }
    public class CommunicationFunctions
    {
        public PropertyDetail supportsProfibusDp { get; set; }
        public PropertyDetail supportsProfinet { get; set; }
        public PropertyDetail supportsProfinetStandard { get; set; }
        public PropertyDetail supportsModbusTcp { get; set; }
        public PropertyDetail supportsModbusRtu { get; set; }
        public PropertyDetail supportsEthernetIP { get; set; }
    }
    public class CertificationFunctions
    {
        public PropertyDetail supportsATEXCertification { get; set; }
        public PropertyDetail supportsMotorOverloadProtection { get; set; }
        public PropertyDetail supportsThermistorMotorProtection { get; set; }
        public PropertyDetail supportsDeviceOverloadProtection { get; set; }
    }
    /// <summary>
    /// Unlike most categories, this one mixes supports flags with counts (numberOfParameterSets,
    /// numberOfControlledPhases), so value types differ within a single class.
    /// </summary>
    public class MiscFunctions
    {
        public PropertyDetail supportsOperatingMeasuredValueDisplay { get; set; }
        public PropertyDetail supportsLogBooks { get; set; }
        public PropertyDetail supportsStatDataSlavePointer { get; set; }
        public PropertyDetail supportsTraceFunction { get; set; }
        public PropertyDetail supportsProgrammableControlIpOp { get; set; }
        public PropertyDetail numberOfParameterSets { get; set; }
        public PropertyDetail isParameterizableViaSoftware { get; set; }
        public PropertyDetail numberOfControlledPhases { get; set; }
        public PropertyDetail supportsHeavyStartingClass { get; set; }
    }
    /// <summary>
    /// Holds an object-typed value together with a field-name string. A value-type argument such as
    /// a number or bool is boxed when stored, so reading it back needs a cast or a type test. The
    /// two-argument constructor is the only one declared, so no parameterless construction exists,
    /// and both members stay writable after construction.
    /// </summary>
    public class PropertyDetail
    {
        public PropertyDetail(object value, string fieldName)
        {
            this.value = value;
            this.fieldName = fieldName;
        }
        /// <summary>
        /// May hold null. Nothing here checks the value against the fieldName it travels with.
        /// </summary>
        public object value { get; set; }
        public string fieldName { get; set; }
    }
}
