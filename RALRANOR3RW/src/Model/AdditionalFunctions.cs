/*
 * Holds the chosen set of optional functions as a serializable value type, with value equality
 * that ignores settings that have no effect in the current configuration. Equals and GetHashCode
 * skip the display cable and the IP65 kit unless ExternalDisplay is set. They also skip
 * RampDownTime when StoppingMode is CoastDown or ReverseBraking. As a result, two selections that
 * differ only in such inactive values compare equal and hash alike. CountModifiedItems sums the
 * options that are switched on. The deprecated Boolean flags take no part in equality, hashing or
 * counting.
 */
using System;

namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// <para>Contains all the additional input parameters.</para>
    /// </summary>
    [Serializable]
    public struct AdditionalFunctions : IEquatable< AdditionalFunctions >
    {

        public Boolean SideBySideMounting { get; set; }

        public Boolean HorizontalMounting { get; set; }

        public Boolean MotorOverloadProtection { get; set; }

        public Boolean ThermistorMotorProtection { get; set; }

        public Boolean DeviceOverloadProtection { get; set; }

        public Boolean MotorHeating { get; set; }

        public Boolean SlowSpeedMode { get; set; }

        public Boolean Autoparameterization { get; set; }

        public Boolean PumpCleaning { get; set; }

        public Boolean AnalogOutput { get; set; }

        public Boolean ConditionMonitoring { get; set; }

        public Boolean ExternalBypassOperation { get; set; }

        public SafetyLevel SafetyLevel { get; set; }

        public Boolean IsSafetyFunctionalityActive { get; set; }

        /// <summary>
        /// Any code that reads or writes this flag fails to compile, because the Obsolete attribute
        /// is set to error; it is left out of Equals, GetHashCode and CountModifiedItems.
        /// </summary>
        [Obsolete( "Please use CommunicationModule enumeration for communicationModule choices this property is deprecated", true )]
        public Boolean ProfibusDp { get; set; }

        [Obsolete( "Please use CommunicationModule enumeration for communicationModule choices this property is deprecated", true )]
        public Boolean Profinet { get; set; }

        public Boolean IntegratedDisplay { get; set; }

        public Boolean ExternalDisplay { get; set; }

        public HMIType HMIType { get; set; }

        public DisplayConnectionCable DisplayConnectionCable { get; set; }

        public Boolean IP65DoorMountingKit { get; set; }

        public Boolean ATEXCertification { get; set; }

        public Boolean TorqueControl { get; set; }

        public Boolean BreakawayTorque { get; set; }

        public Boolean SoftTorque { get; set; }

        /// <summary>
        /// Each of the three stopping flags below is a compile error on use; StoppingMode holds the
        /// stopping choice that Equals, GetHashCode and CountModifiedItems look at.
        /// </summary>
        [Obsolete( "Please use StoppingMode enumeration for stopping mode choices this property is deprecated", true )]
        public Boolean SoftStopping { get; set; }

        [Obsolete( "Please use StoppingMode enumeration for stopping mode choices this property is deprecated", true )]
        public Boolean PumpStopping { get; set; }

        [Obsolete( "Please use StoppingMode enumeration for stopping mode choices this property is deprecated", true )]
        public Boolean DCBraking { get; set; }

        /// <summary>
        /// Besides being compared itself, this value decides whether RampDownTime takes part in
        /// equality and hashing, and any value other than CoastDown counts as one modified item.
        /// </summary>
        public StoppingMode StoppingMode { get; set; }

        public Boolean AlternativeStoppingFunction { get; set; }

        public CommunicationModule CommunicationModule { get; set; }

        /// <summary>
        /// Significant only when StoppingMode is neither CoastDown nor ReverseBraking; in those two
        /// modes any value, NaN included, is ignored by Equals and GetHashCode.
        /// </summary>
        public Double RampDownTime { get; set; }

        public Boolean FullSpeedReverse { get; set; }

        public Boolean WebServer { get; set; }

        public Boolean OpcUaServer { get; set; }

        public Boolean AtexCertificationWithMotorOverloadProtection { get; set; }

        public Boolean AtexCertificationWithThermistorMotorProtection { get; set; }

        public Boolean AtexCertificationWithCompleteMotorProtection { get; set; }

        /// <summary>
        /// Compares field by field with short-circuit AND, so the first mismatch ends the check.
        /// RampDownTime uses Double.Equals rather than ==, so two NaN ramp times count as equal.
        /// Example: two values that are both CoastDown, with RampDownTime 5 and 12 and everything
        /// else alike, are equal.
        /// </summary>
        public Boolean Equals( AdditionalFunctions other )
        {
            // The conditional terms test only this instance's ExternalDisplay and StoppingMode,
            // but both fields are also compared directly, so a true result means both sides share
            // the same display flag and mode and the comparison stays symmetric.
            return this.SideBySideMounting == other.SideBySideMounting
                && this.HorizontalMounting == other.HorizontalMounting
                && this.MotorOverloadProtection == other.MotorOverloadProtection
                && this.ThermistorMotorProtection == other.ThermistorMotorProtection
                && this.DeviceOverloadProtection == other.DeviceOverloadProtection
                && this.MotorHeating == other.MotorHeating
                && this.SlowSpeedMode == other.SlowSpeedMode
                && this.Autoparameterization == other.Autoparameterization
                && this.PumpCleaning == other.PumpCleaning
                && this.AnalogOutput == other.AnalogOutput
                && this.ConditionMonitoring == other.ConditionMonitoring
                && this.FullSpeedReverse == other.FullSpeedReverse
                && this.TorqueControl == other.TorqueControl
                && this.BreakawayTorque == other.BreakawayTorque
                && this.SoftTorque == other.SoftTorque
                && this.IntegratedDisplay == other.IntegratedDisplay
                && this.ExternalDisplay == other.ExternalDisplay
                && this.HMIType == other.HMIType
                && this.ATEXCertification == other.ATEXCertification
                && (!this.ExternalDisplay || this.DisplayConnectionCable == other.DisplayConnectionCable)
                && ( !this.ExternalDisplay || this.IP65DoorMountingKit == other.IP65DoorMountingKit )
                && this.CommunicationModule == other.CommunicationModule
                && this.StoppingMode == other.StoppingMode
                && this.SafetyLevel == other.SafetyLevel
                && this.IsSafetyFunctionalityActive == other.IsSafetyFunctionalityActive
                && this.AlternativeStoppingFunction == other.AlternativeStoppingFunction
                && this.ExternalBypassOperation == other.ExternalBypassOperation
                && ( this.StoppingMode == StoppingMode.CoastDown || this.StoppingMode == StoppingMode.ReverseBraking || this.RampDownTime.Equals( other.RampDownTime ) )
                && this.WebServer == other.WebServer
                && this.OpcUaServer == other.OpcUaServer
                && this.AtexCertificationWithMotorOverloadProtection == other.AtexCertificationWithMotorOverloadProtection
                && this.AtexCertificationWithCompleteMotorProtection == other.AtexCertificationWithCompleteMotorProtection
                && this.AtexCertificationWithThermistorMotorProtection == other.AtexCertificationWithThermistorMotorProtection;
        }

        /// <summary>
        /// Object overload used by non-generic comparisons; null or any object that is not an
        /// AdditionalFunctions yields false before the typed Equals runs.
        /// </summary>
        public override Boolean Equals( Object obj )
        {
            if ( ReferenceEquals( null, obj ) )
                return false;

            // The type test comes first so the unboxing cast cannot throw for other types.
            return obj is AdditionalFunctions && this.Equals( (AdditionalFunctions)obj );
        }

        /// <summary>
        /// Counts each of the 24 Boolean options that is true, plus one for a StoppingMode other
        /// than CoastDown and one for a CommunicationModule other than None, so the result ranges
        /// from 0 to 26. HMIType, SafetyLevel, DisplayConnectionCable, RampDownTime and the three
        /// AtexCertificationWith flags are not counted, and IP65DoorMountingKit counts even when
        /// ExternalDisplay is off. Example: WebServer and SoftTorque on, StoppingMode PumpStop and
        /// CommunicationModule None gives 1 + 1 + 1 = 3.
        /// </summary>
        public Int32 CountModifiedItems()
        {
            Int32 count = 0;

            count += this.IsItemChanged( this.SideBySideMounting )
                + this.IsItemChanged( this.HorizontalMounting )
                + this.IsItemChanged( this.MotorOverloadProtection )
                + this.IsItemChanged( this.ThermistorMotorProtection )
                + this.IsItemChanged( this.DeviceOverloadProtection )
                + this.IsItemChanged( this.MotorHeating )
                + this.IsItemChanged( this.SlowSpeedMode )
                + this.IsItemChanged( this.Autoparameterization )
                + this.IsItemChanged( this.PumpCleaning )
                + this.IsItemChanged( this.AnalogOutput )
                + this.IsItemChanged( this.ConditionMonitoring )
                + this.IsItemChanged( this.FullSpeedReverse )
                + this.IsItemChanged( this.ExternalDisplay )
                + this.IsItemChanged( this.IntegratedDisplay )
                + this.IsItemChanged( this.IP65DoorMountingKit )
                + this.IsItemChanged( this.ATEXCertification )
                + this.IsItemChanged( this.TorqueControl )
                + this.IsItemChanged( this.BreakawayTorque )
                + this.IsItemChanged( this.SoftTorque )
                + this.IsItemChanged( this.ExternalBypassOperation )
                + this.IsItemChanged( this.StoppingMode != StoppingMode.CoastDown )
                + this.IsItemChanged( this.IsSafetyFunctionalityActive )
                + this.IsItemChanged( this.AlternativeStoppingFunction )
                + this.IsItemChanged( this.CommunicationModule != CommunicationModule.None )
                + this.IsItemChanged( this.WebServer )
                + this.IsItemChanged( this.OpcUaServer );

            return count;
        }

        /// <summary>
        /// Maps a flag to 1 or 0 so the terms in CountModifiedItems can be summed.
        /// </summary>
        private Int32 IsItemChanged( Boolean item )
        {
            return item ? 1 : 0;
        }

        /// <summary>
        /// Mixes in every field that Equals compares using multiply-by-397 then XOR. It applies the
        /// same conditions as Equals so that equal values always produce equal hashes: the cable
        /// and door-mounting kit are mixed in only when ExternalDisplay is set, and RampDownTime
        /// only outside the two ignored stopping modes. Adding a field to Equals without adding it
        /// here, or changing a condition in one method but not the other, breaks that rule for
        /// dictionary and set lookups.
        /// </summary>
        public override Int32 GetHashCode()
        {
            // unchecked lets the repeated multiplications wrap around instead of throwing when the
            // project is built with overflow checking on.
            unchecked
            {
                var hashCode = this.SideBySideMounting.GetHashCode();

                hashCode = ( hashCode * 397 ) ^ this.HorizontalMounting.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.MotorOverloadProtection.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.ThermistorMotorProtection.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.DeviceOverloadProtection.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.MotorHeating.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.SlowSpeedMode.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.Autoparameterization.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.PumpCleaning.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.AnalogOutput.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.ConditionMonitoring.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.FullSpeedReverse.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.ExternalDisplay.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.IntegratedDisplay.GetHashCode();
                // Enum fields are mixed in through their integer value.
                hashCode = ( hashCode * 397 ) ^ ( int )this.HMIType;
                hashCode = ( hashCode * 397 ) ^ this.ATEXCertification.GetHashCode();

                if ( this.ExternalDisplay )
                {
                    hashCode = ( hashCode * 397 ) ^ ( int )this.DisplayConnectionCable;
                    hashCode = ( hashCode * 397 ) ^ this.IP65DoorMountingKit.GetHashCode();
                }

                hashCode = ( hashCode * 397 ) ^ this.TorqueControl.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.BreakawayTorque.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.SoftTorque.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ ( int )this.StoppingMode;
                hashCode = ( hashCode * 397 ) ^ this.AlternativeStoppingFunction.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ ( int )this.CommunicationModule;
                hashCode = ( hashCode * 397 ) ^ ( int )this.SafetyLevel;
                hashCode = ( hashCode * 397 ) ^ this.IsSafetyFunctionalityActive.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.ExternalBypassOperation.GetHashCode();

                // Ramp-down time is mixed in for every mode except coast-down and reverse braking.
                if ( this.StoppingMode != StoppingMode.CoastDown && this.StoppingMode != StoppingMode.ReverseBraking )
                {
                    hashCode = ( hashCode * 397 ) ^ this.RampDownTime.GetHashCode();
                }

                hashCode = ( hashCode * 397 ) ^ this.WebServer.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.OpcUaServer.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.AtexCertificationWithMotorOverloadProtection.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.AtexCertificationWithCompleteMotorProtection.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ this.AtexCertificationWithThermistorMotorProtection.GetHashCode();

                return hashCode;
            }
        }

        /// <summary>
        /// Struct operands can never be null, so the operator goes straight to the typed Equals; !=
        /// is its exact negation.
        /// </summary>
        public static Boolean operator ==( AdditionalFunctions left, AdditionalFunctions right )
        {
            return left.Equals( right );
        }

        public static Boolean operator !=( AdditionalFunctions left, AdditionalFunctions right )
        {
            return !left.Equals( right );
        }
    }
}
