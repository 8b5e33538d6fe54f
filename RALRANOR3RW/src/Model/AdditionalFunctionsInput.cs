/*
 * Holds the editable state behind the additional-functions input and converts to and from the
 * AdditionalFunctions value. The constructor copies a value in and, when no ramp-down time is
 * given, derives one from an estimated ramp-up time. AsAdditionalFunction copies the state back
 * out. Several setters keep fields consistent with each other. The two display flags exclude each
 * other and drive HMIType, and enabling SoftTorque forces PumpStop. Changing StoppingMode clears
 * or re-checks the RampDownTime notifications kept by the ModelBase base class.
 */
using System;
using System.Linq.Expressions;

namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// <para>Contains all the additional input parameters.</para>
    /// </summary>
    public class AdditionalFunctionsInput : ModelBase< AdditionalFunctionsInput >
    {
        /// <summary>
        /// Assignment order matters because several setters have side effects. IntegratedDisplay
        /// and ExternalDisplay are set before DisplayConnectionCable, HMIType and
        /// IP65DoorMountingKit, so the plain copies that follow overwrite whatever the display
        /// setters reset. SoftTorque is set before StoppingMode, so an initial value with
        /// SoftTorque on and a mode other than PumpStop makes the StoppingMode setter throw
        /// ArgumentException here.
        /// </summary>
        public AdditionalFunctionsInput(AdditionalFunctions initial, Double estimatedRampUpTime)
        {
            this.SideBySideMounting = initial.SideBySideMounting;
            this.HorizontalMounting = initial.HorizontalMounting;
            this.MotorOverloadProtection = initial.MotorOverloadProtection;
            this.ThermistorMotorProtection = initial.ThermistorMotorProtection;
            this.DeviceOverloadProtection = initial.DeviceOverloadProtection;
            this.MotorHeating = initial.MotorHeating;
            this.SlowSpeedMode = initial.SlowSpeedMode;
            this.Autoparameterization = initial.Autoparameterization;
            this.PumpCleaning = initial.PumpCleaning;
            this.AnalogOutput = initial.AnalogOutput;
            this.ConditionMonitoring = initial.ConditionMonitoring;
            this.FullSpeedReverse = initial.FullSpeedReverse;
            // If both display flags arrive true, the later ExternalDisplay assignment switches
            // IntegratedDisplay back off, leaving only the external display set.
            this.IntegratedDisplay = initial.IntegratedDisplay;
            this.ExternalDisplay = initial.ExternalDisplay;
            // A stored None cable is replaced with Round2Point5, the same value ExternalDisplay
            // resets to when it is switched off.
            this.DisplayConnectionCable = ( initial.DisplayConnectionCable == DisplayConnectionCable.None ) ? DisplayConnectionCable.Round2Point5 : initial.DisplayConnectionCable;
            this.HMIType = initial.HMIType;
            this.IP65DoorMountingKit = initial.IP65DoorMountingKit;
            this.ATEXCertification = initial.ATEXCertification;
            this.TorqueControl = initial.TorqueControl;
            this.BreakawayTorque = initial.BreakawayTorque;
            this.SoftTorque = initial.SoftTorque;
            // The StoppingMode setter checks RampDownTime, which at this point still holds 0; the
            // ramp time itself is set just below.
            this.StoppingMode = initial.StoppingMode;
            this.AlternativeStoppingFunction = initial.AlternativeStoppingFunction;
            this.CommunicationModule = initial.CommunicationModule;
            this.SafetyLevel = initial.SafetyLevel;
            this.IsSafetyFunctionalityActive = initial.IsSafetyFunctionalityActive;
            this.ExternalBypassOperation = initial.ExternalBypassOperation;

            // A ramp-down time of exactly 0 means none was given, so one is derived from the
            // estimate. AsAdditionalFunction writes 0 for CoastDown, and for ReverseBraking with
            // NaN, so such values get a fresh default when they are loaded back.
            if ( initial.RampDownTime.Equals( 0 ) )
            {
                this.DefaultRampDownTime( estimatedRampUpTime );
            }
            else
            {
                UpdateProperty( s => s.RampDownTime, initial.RampDownTime );
            }
            
            this.WebServer = initial.WebServer;
            this.OpcUaServer = initial.OpcUaServer;
            this.AtexCertificationWithCompleteMotorProtection = initial.AtexCertificationWithCompleteMotorProtection;
            this.AtexCertificationWithMotorOverloadProtection = initial.AtexCertificationWithMotorOverloadProtection;
            this.AtexCertificationWithThermistorMotorProtection = initial.AtexCertificationWithThermistorMotorProtection;
        }

        /// <summary>
        /// Doubles the estimated ramp-up time and reduces it to the displayed precision. Above 20
        /// it becomes 20, from 10 to 20 it is rounded to a whole number, and below 10 it is rounded
        /// to one decimal, with halves always rounded away from zero. Examples: 3.14 doubles to
        /// 6.28, stored as 6.3; 7.3 doubles to 14.6, stored as 15; 12 doubles to 24, stored as 20.
        /// A NaN estimate fails all three tests and stays NaN; for any other estimate one branch
        /// replaces the 0 start value.
        /// </summary>
        private void DefaultRampDownTime(Double estimatedRampUpTime)
        {
            var defaultRampDownTime = Double.IsNaN( estimatedRampUpTime ) ? Double.NaN : 0d;
            var doubleRampUpTime = 2d * estimatedRampUpTime;

            if (doubleRampUpTime > 20)
            {
                defaultRampDownTime = 20;
            }

            if ( doubleRampUpTime <= 20 && doubleRampUpTime >= 10 )
            {
                defaultRampDownTime = Math.Round( doubleRampUpTime, 0, MidpointRounding.AwayFromZero );
            }

            if ( doubleRampUpTime < 10 )
            {
                defaultRampDownTime = Math.Round( doubleRampUpTime, 1, MidpointRounding.AwayFromZero );
            }

            this.UpdateProperty( s => s.RampDownTime, defaultRampDownTime );

            // In the two modes whose ramp time AdditionalFunctions equality ignores, any required
            // or out-of-range notification for RampDownTime is removed.
            if ( this.StoppingMode == StoppingMode.CoastDown || this.StoppingMode == StoppingMode.ReverseBraking )
            {
                ClearNotification( s => s.RampDownTime );
            }
        }

        /// <summary>
        /// Rounds RampDownTime with the same thresholds as DefaultRampDownTime: whole numbers at 10
        /// or more, one decimal below. Example: 12.46 returns 12, and 9.96 returns 10.0. Every
        /// other selector goes to the base implementation.
        /// </summary>
        public override Double GetScaledValue( Expression<System.Func<AdditionalFunctionsInput, Double>> propertySelector )
        {
            if ( GetPropertyInfo( propertySelector ).Name == nameof( this.RampDownTime ) )
            {
                var scale = this.GetScaleForRampDownTime( this.RampDownTime );
                return Math.Round( this.RampDownTime, scale, MidpointRounding.AwayFromZero );
            }

            return base.GetScaledValue( propertySelector );
        }

        /// <summary>
        /// NaN fails the comparison and gets scale 1.
        /// </summary>
        public Int32 GetScaleForRampDownTime(Double value)
        {
            return value >= 10.0 ? 0 : 1;
        }

        /// <summary>
        /// RampDownTime text is NotApplicable only in CoastDown; in every other mode,
        /// ReverseBraking included, the base formatting is used.
        /// </summary>
        public override String GetScaledValueAsString( Expression<System.Func<AdditionalFunctionsInput, Double>> propertySelector )
        {
            if ( GetPropertyInfo( propertySelector ).Name == nameof( this.RampDownTime ) )
            {
                return this.StoppingMode == StoppingMode.CoastDown ? NotApplicable : base.GetScaledValueAsString( propertySelector );
            }

            return base.GetScaledValueAsString( propertySelector );
        }

        /// <summary>
        /// IP65DoorMountingKit is written as true only when ExternalDisplay is on, matching the
        /// struct's equality, which ignores the kit without an external display.
        /// </summary>
        public AdditionalFunctions AsAdditionalFunction()
        {
            var input = this;
            // RampDownTime is written as 0 for CoastDown, and for ReverseBraking when it is NaN;
            // in every other case the current value is kept, NaN included.
            return new AdditionalFunctions
            {
                SideBySideMounting = input.SideBySideMounting,
                HorizontalMounting = input.HorizontalMounting,
                MotorOverloadProtection = input.MotorOverloadProtection,
                ThermistorMotorProtection = input.ThermistorMotorProtection,
                DeviceOverloadProtection = input.DeviceOverloadProtection,
                MotorHeating = input.MotorHeating,
                SlowSpeedMode = input.SlowSpeedMode,
                Autoparameterization = input.Autoparameterization,
                PumpCleaning = input.PumpCleaning,
                AnalogOutput = input.AnalogOutput,
                ConditionMonitoring = input.ConditionMonitoring,
                FullSpeedReverse = input.FullSpeedReverse,
                ExternalDisplay = input.ExternalDisplay,
                IntegratedDisplay = input.IntegratedDisplay,
                HMIType = input.HMIType,
                DisplayConnectionCable = input.DisplayConnectionCable,
                IP65DoorMountingKit = input.ExternalDisplay && input.IP65DoorMountingKit,
                ATEXCertification = input.ATEXCertification,
                TorqueControl = input.TorqueControl,
                BreakawayTorque = input.BreakawayTorque,
                SoftTorque = input.SoftTorque,
                StoppingMode = input.StoppingMode,
                AlternativeStoppingFunction = input.AlternativeStoppingFunction,
                CommunicationModule = input.CommunicationModule,
                SafetyLevel = input.SafetyLevel,
                IsSafetyFunctionalityActive = input.IsSafetyFunctionalityActive,
                ExternalBypassOperation = input.ExternalBypassOperation,
                RampDownTime =
                    input.StoppingMode == StoppingMode.CoastDown || (input.StoppingMode == StoppingMode.ReverseBraking && Double.IsNaN(input.RampDownTime)) ? 0.0 : input.RampDownTime,
                WebServer = input.WebServer,
                OpcUaServer = input.OpcUaServer,
                AtexCertificationWithMotorOverloadProtection = input.AtexCertificationWithMotorOverloadProtection,
                AtexCertificationWithThermistorMotorProtection = input.AtexCertificationWithThermistorMotorProtection,
                AtexCertificationWithCompleteMotorProtection = input.AtexCertificationWithCompleteMotorProtection
            };
        }

        /// <summary>
        /// Removes both the required-value and the out-of-range notification for the property; each
        /// is identified by the notification id together with the property's description text.
        /// </summary>
        private void ClearNotification( Expression<System.Func<AdditionalFunctionsInput, Double>> selector )
        {
            this.RemoveNotification(      NotificationMessage.ValueIsRequiredNotificationId, this.GetDescription( selector ) );
            this.RemoveNotification( NotificationMessage.ValueOutOfRangeNotificationId, this.GetDescription( selector ) );
        }

        /// <summary>
        /// Reads the property through GetValueInMetric. A NaN value adds a ValueIsRequired
        /// notification and leaves the property untouched; any other value is written back through
        /// UpdateProperty.
        /// </summary>
        private void EvaluateProperty( Expression<Func<AdditionalFunctionsInput, Double>> selector )
        {
            var val = this.GetValueInMetric( selector );

            if ( Double.IsNaN( val ) )
            {
                this.AddNotification( NotificationMessage.ValueIsRequired( this.GetDescription( selector ) ) );
                return;
            }

            this.UpdateProperty( selector, val );
        }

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

        public Boolean FullSpeedReverse { get; set; }

        private Boolean integratedDisplay;
        /// <summary>
        /// Turning this on turns ExternalDisplay off and sets HMIType to HighFeature; turning it
        /// off clears HMIType only when no external display is set. The field is written last, so
        /// the nested ExternalDisplay setter still sees the old value. Example: with both displays
        /// off, setting true calls ExternalDisplay = false, which sees integratedDisplay still
        /// false and sets HMIType to None while resetting the cable and the kit. Control then
        /// returns here and sets HMIType to HighFeature.
        /// </summary>
        public Boolean IntegratedDisplay
        {
            get { return this.integratedDisplay; }
            set
            {
                if ( value )
                {
                    this.ExternalDisplay = false;
                    this.HMIType = HMIType.HighFeature;
                }
                else if ( !this.externalDisplay )
                {
                    this.HMIType = HMIType.None;
                }

                this.integratedDisplay = value;
            }
        }

        private Boolean externalDisplay;
        /// <summary>
        /// Mirror of IntegratedDisplay. Switching it off also resets DisplayConnectionCable to
        /// Round2Point5 and IP65DoorMountingKit to false; the struct's equality compares these two
        /// only while an external display is set.
        /// </summary>
        public Boolean ExternalDisplay
        {
            get { return this.externalDisplay; }
            set
            {
                if ( value )
                {
                    this.IntegratedDisplay = false;
                    this.HMIType = HMIType.HighFeature;
                }
                else
                {
                    if ( !this.integratedDisplay )
                    {
                        this.HMIType = HMIType.None;
                    }

                    this.DisplayConnectionCable = DisplayConnectionCable.Round2Point5;
                    this.IP65DoorMountingKit = false;
                }

                this.externalDisplay = value;
            }
        }

        public HMIType HMIType { get; set; }

        public DisplayConnectionCable DisplayConnectionCable { get; set; }

        public Boolean IP65DoorMountingKit { get; set; }

        public Boolean ATEXCertification { get; set; }

        public Boolean TorqueControl { get; set; }

        public Boolean BreakawayTorque { get; set; }

        private Boolean softTorque;
        /// <summary>
        /// Enabling soft torque forces StoppingMode to PumpStop, and while it stays on, the
        /// StoppingMode setter rejects any other mode; turning it off leaves the mode as it was.
        /// </summary>
        public Boolean SoftTorque
        {
            get
            {
                return this.softTorque;
            }
            set
            {
                this.softTorque = value;
                if ( this.softTorque )
                {
                    this.StoppingMode = StoppingMode.PumpStop;
                }
            }
        }

        public CommunicationModule CommunicationModule { get; set; }

        public SafetyLevel SafetyLevel { get; set; }

        public Boolean IsSafetyFunctionalityActive { get; set; }

        public Boolean AlternativeStoppingFunction { get; set; }

        public Boolean ExternalBypassOperation { get; set; }

        public Boolean WebServer { get; set; }

        public Boolean OpcUaServer { get; set; }

        public Boolean AtexCertificationWithMotorOverloadProtection { get; set; }

        public Boolean AtexCertificationWithThermistorMotorProtection { get; set; }

        public Boolean AtexCertificationWithCompleteMotorProtection { get; set; }

        private StoppingMode stoppingMode;

        /// <summary>
        /// The soft-torque check and the notification update both run before the field changes, so
        /// a rejected value throws and leaves the old mode in place. Modes that ignore the ramp
        /// time clear its notifications; the others re-check it and flag it as required when it is
        /// NaN. Any enum value not listed throws ArgumentOutOfRangeException.
        /// </summary>
        public StoppingMode StoppingMode
        {
            get => this.stoppingMode;
            set
            {
                if ( this.SoftTorque && ( value != StoppingMode.PumpStop ) )
                {
                    throw new ArgumentException( $"When soft torque is enabled only pump stop stopping mode is supported", nameof( value ) );
                }

                switch ( value )
                {
                    case StoppingMode.CoastDown:
                    case StoppingMode.ReverseBraking:
                        this.ClearNotification( s => s.RampDownTime );
                        break;
                    case StoppingMode.VoltageRamp:
                    case StoppingMode.PumpStop:
                    case StoppingMode.TorqueControl:
                    case StoppingMode.DCBraking:
                    case StoppingMode.DynamicBraking:
                        this.EvaluateProperty( s => s.RampDownTime );
                        break;
                    default:
                        throw new ArgumentOutOfRangeException( nameof( value ), value, null );
                }

                this.stoppingMode = value;
            }
        }

        /// <summary>
        /// The setter is private; within this class the value changes only through UpdateProperty,
        /// called in the constructor, in DefaultRampDownTime and when StoppingMode re-checks it.
        /// </summary>
        [MetricDefinition( MetricSystem.SI, "s", 1.0, 360, 0.1, 1.0 )]
        [MetricDefinition( MetricSystem.ASMS, "s", 1.0, 360, 0.1, 1.0 )]
        [Localization( "RampDownTime_Description" )]
        [Precision( 1, ValueSign.Unsigned )]
        public Double RampDownTime { get; private set; }

    }
}
