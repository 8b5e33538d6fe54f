/*
 * Keeps an editable motor description: the six direct-on-line (DOL) values are stored here and
 * stay NaN until entered. Each value's limits are worked out from the current curve design and
 * from the other values. Setting a value goes through SetValueInConfiguredMetric, which stores the
 * field, adds or removes an inconsistent-range notification, and rebuilds the curves when the
 * value changed. RecalculateCurves checks the needed properties, builds milestone points, samples
 * a speed grid and fills the torque and current curves using cosine, exponential or arc
 * interpolation. AsMotor returns a plain Motor only when no notifications remain and both curves
 * have the same number of points.
 */
namespace RALRANOR_3RW.Model
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Linq.Expressions;
    using Helpers;

    public sealed class MotorInput : Motor
    {
        /// <summary>
        /// GetValueInMetric and SetValueInConfiguredMetric route the six DOL properties to these
        /// fields instead of the base class; NaN means the user has not entered the value yet.
        /// </summary>
        private double dolRelStartingTorque;
        private double dolStartingCurrentFactor;
        private double dolRelBreakdownTorque;
        private double dolRelPullUpTorque;
        private double dolRelPullUpSpeed;
        private double dolRelBreakdownSpeed;
        /// <summary>
        /// Decides which milestone points the curves get: Design A adds a breakdown point, Design
        /// BCE adds pull-up and breakdown points, and Design D adds neither.
        /// </summary>
        private CurveDesignType curveDesign;
        private double supplyVoltage;

        /// <summary>
        /// In rpm, rated speed must stay at least this far below synchronous speed, so a
        /// synchronous speed of 1500 gives a rated speed upper limit of 1499.
        /// </summary>
        private const double RatedSpeedRangeThreshold = 1.0;
        private const double BaseUpperLimitDOLRelBreakdownSpeed = 99.9;      
        /// <summary>
        /// Gap in percent that the limits keep between pull-up, breakdown and rated speed;
        /// InterpolateByExponential also uses it as its offset.
        /// </summary>
        private const double DOLRelBreakdownSpeedRangeThreshold = 0.1;
        private const double BaseUpperLimitDOLRelPullUpSpeed = 99.8;
        private const double BaseUpperLimitDOLRelPullUpTorque = 9.99;
        /// <summary>
        /// Floor of the pull-up torque upper limit whenever breakdown torque, alone or together
        /// with a starting torque above 1.0, sets the cap.
        /// </summary>
        private const double BaseLowerLimitBreakdownTorqueRelated = 1.0;
        private const double BaseUpperLimitDOLRelStartingTorque = 9.99;
        /// <summary>
        /// Floor of the starting torque lower limit for Design BCE; Design D uses the higher floor
        /// on the next line.
        /// </summary>
        private const double BaseLowerLimitForMinDOLRelStartingTorqueForBCEType = 0.51;
        private const double BaseLowerLimitForMinDOLRelStartingTorqueForDType = 1.01;
        /// <summary>
        /// Floor of the Design A starting torque upper limit, and the threshold that decides which
        /// branch DOLRelPullUpTorqueUpperLimit takes.
        /// </summary>
        private const double BaseLowerLimitForMaxDOLRelStartingTorque = 1.0;

        public CurveDesignType CurveDesign { get => this.curveDesign;
            // Switching design changes which properties apply. Properties that no longer apply
            // lose their notifications. For BCE all four speed and torque values are pushed
            // through UpdateProperty again, so their notifications are recomputed.
            set
            {
                this.curveDesign = value;

                switch (value)
                {
                    case CurveDesignType.DesignA:
                        this.ClearNotification(s => s.DOLRelPullUpTorque);
                        this.ClearNotification(s => s.DOLRelPullUpSpeed);
                        break;
                    case CurveDesignType.DesignBCE:
                        this.EvaluateProperty(s => s.DOLRelPullUpTorque);
                        this.EvaluateProperty(s => s.DOLRelPullUpSpeed);
                        this.EvaluateProperty(s => s.DOLRelBreakdownSpeed);
                        this.EvaluateProperty(s => s.DOLRelBreakdownTorque);
                        break;
                    case CurveDesignType.DesignD:
                        this.ClearNotification(s => s.DOLRelPullUpTorque);
                        this.ClearNotification(s => s.DOLRelPullUpSpeed);
                        this.ClearNotification(s => s.DOLRelBreakdownSpeed);
                        this.ClearNotification(s => s.DOLRelBreakdownTorque);
                        break;
                    default: throw new ArgumentOutOfRangeException(nameof(value));
                }

                // Runs after the notifications are adjusted, because CanCalculateTorqueCurve and
                // CanCalculateCurrentCurve decide from those notifications.
                this.RecalculateCurves();
            }
        }
              
        public override double SupplyVoltage { get => this.supplyVoltage;
            set
            {
                this.supplyVoltage = value;
                // RatedCurrentUpperLimit depends on supply voltage, so the current value is
                // applied again to update its range notification.
                this.UpdateProperty(m => m.RatedCurrent, this.RatedCurrent);
            }
        }

        public string MotorName { get ; set ; }

        /// <summary>
        /// Removes all three notification kinds tied to one property; used when the chosen design
        /// makes that property not applicable.
        /// </summary>
        private void ClearNotification( Expression<Func<Motor, double>> selector)
        {
            this.RemoveNotification(NotificationMessage.ValueIsRequiredNotificationId, this.GetDescription(selector));
            this.RemoveNotification(NotificationMessage.ValueOutOfRangeNotificationId, this.GetDescription(selector));
            this.RemoveNotification(NotificationMessage.MotorInputInconsistentRangeNotificationId, this.GetDescription(selector));
        }

        /// <summary>
        /// GetValueInMetric returns the stored field unchanged, so this pushes the current value
        /// back through UpdateProperty and lets its notifications be rebuilt.
        /// </summary>
        private void EvaluateProperty(Expression<Func<Motor, double>> selector)
        { 
            this.UpdateProperty(selector, this.GetValueInMetric(selector));
        }

        public MotorInput(MetricSystem metric)
            : base(metric)
        {
            // Every DOL input starts as NaN, so the curve checks fail and both curves stay at
            // CurveType.None until values are entered.
            this.VoltageRange = new Collection<double>();

            this.dolRelStartingTorque = double.NaN;
            this.dolStartingCurrentFactor = double.NaN;
            this.dolRelBreakdownTorque = double.NaN;
            this.dolRelPullUpTorque = double.NaN;
            this.dolRelPullUpSpeed = double.NaN;
            this.dolRelBreakdownSpeed = double.NaN;

            // Goes through the CurveDesign setter, which evaluates the BCE properties and
            // recalculates the curves while the values are still NaN.
            this.CurveDesign = CurveDesignType.DesignBCE;

            this.Id = Guid.NewGuid();

            // Eleven required-value notifications are added here; AsMotor refuses to convert while
            // any of them remain.
            this.AddNotification(NotificationMessage.ValueIsRequired(this.GetDescription(s => s.Manufacturer)));
            this.AddNotification(NotificationMessage.ValueIsRequired(this.GetDescription(s => s.OrderNo)));
            this.AddNotification(NotificationMessage.ValueIsRequired(this.GetDescription(s => s.RatedTorque)));
            this.AddNotification(NotificationMessage.ValueIsRequired(this.GetDescription(s => s.RatedCurrent)));
            this.AddNotification(NotificationMessage.ValueIsRequired(this.GetDescription(s => s.DOLStartingCurrentFactor)));
            this.AddNotification(NotificationMessage.ValueIsRequired(this.GetDescription(s => s.DOLRelStartingTorque)));
            this.AddNotification(NotificationMessage.ValueIsRequired(this.GetDescription(s => s.DOLRelBreakdownTorque)));
            this.AddNotification(NotificationMessage.ValueIsRequired(this.GetDescription(s => s.DOLRelBreakdownSpeed)));
            this.AddNotification(NotificationMessage.ValueIsRequired(this.GetDescription(s => s.RatedPower)));
            this.AddNotification(NotificationMessage.ValueIsRequired(this.GetDescription(s => s.RatedSpeed)));
            this.AddNotification(NotificationMessage.ValueIsRequired(this.GetDescription(s => s.MomentOfInertia)));     
        }

        public MotorInput(Motor initialMotor, bool generateNewGuid = true)
            : base(initialMotor.Metric)
        {
            // CopyFrom fills the base state; the six DOL values are then copied into this class's
            // own fields, which the base does not hold.
            this.CopyFrom(initialMotor);

            this.dolRelStartingTorque = initialMotor.DOLRelStartingTorque;
            this.dolStartingCurrentFactor = initialMotor.DOLStartingCurrentFactor;
            this.dolRelBreakdownTorque = initialMotor.DOLRelBreakdownTorque;
            this.dolRelPullUpTorque = initialMotor.DOLRelPullUpTorque;
            this.dolRelPullUpSpeed = initialMotor.DOLRelPullUpSpeed;
            this.dolRelBreakdownSpeed = initialMotor.DOLRelBreakdownSpeed;

            // Calls the base implementation on purpose: this class's override only returns the
            // curveDesign field, which has not been set yet at this point.
            this.CurveDesign = base.GetCurveDesignType();

            if (generateNewGuid)
            {
                this.Id = Guid.NewGuid();
            }

            // A copy starts with an empty order number and a matching required notification, so it
            // cannot be turned into a Motor until a new order number is entered.
            this.OrderNo = string.Empty;
            this.AddNotification(NotificationMessage.ValueIsRequired(this.GetDescription(s => s.OrderNo)));

            // Fills whichever power unit the source metric did not set, converting kW to hp for SI
            // and hp to kW otherwise.
            if (initialMotor.Metric == MetricSystem.SI)
            {
                this.RatedPowerInHp = this.RatedPowerInKW * MetricConversionConstants.KwToHp;
            }
            else
            {
                this.RatedPowerInKW = this.RatedPowerInHp * MetricConversionConstants.HpToKw;
            }
        }

        public override CurveDesignType GetCurveDesignType()
        {
            return this.CurveDesign;
        }

        #region Upper and lower limit Methods and Recalculate motor input curves
        
        /// <summary>
        /// Fractions of synchronous speed used as the sampling grid for both curves. It has 50
        /// entries from 0 to 1.0, and the spacing narrows near 1.0, where the curves change
        /// fastest.
        /// </summary>
        private readonly double[] xValues = {
            0,
            0.0504,
            0.1007,
            0.1511,
            0.2014,
            0.2518,
            0.3022,
            0.3525,
            0.4029,
            0.4532,
            0.5036,
            0.554,
            0.6043,
            0.6547,
            0.6691,
            0.6835,
            0.6978,
            0.7122,
            0.7266,
            0.741,
            0.7554,
            0.7698,
            0.7842,
            0.7986,
            0.8129,
            0.8273,
            0.8345,
            0.8417,
            0.8489,
            0.8561,
            0.8633,
            0.8705,
            0.8777,
            0.8849,
            0.8921,
            0.8993,
            0.9065,
            0.9137,
            0.9209,
            0.9281,
            0.9353,
            0.9424,
            0.9496,
            0.9568,
            0.964,
            0.9712,
            0.9784,
            0.9856,
            0.9928,
            1.0000
        };

        // return upper limit
        public override double GetUpperLimit<TValue>(Expression<Func<Motor, TValue>> selector)
        {
            // The property name picks the limit. Properties with design-dependent limits are
            // answered here, and all others fall through to the base.
            string propertyName = GetPropertyInfo(selector).Name;

            switch (propertyName)
            {
                case nameof(this.RatedSpeed):
                    return this.RatedSpeedUpperLimit;
                
                case nameof(this.RatedCurrent):
                    return this.RatedCurrentUpperLimit;
                
                case nameof(this.DOLRelBreakdownSpeed):
                    return this.DOLRelBreakdownSpeedUpperLimit;
                
                case nameof(this.DOLRelPullUpSpeed):
                    return this.DOLRelPullUpSpeedUpperLimit;
                
                case nameof(this.DOLRelPullUpTorque):
                    return this.DOLRelPullUpTorqueUpperLimit;
                
                case nameof(this.DOLRelStartingTorque):
                    return this.DOLRelStartingTorqueUpperLimit;
                
                case nameof(this.DOLRelBreakdownTorque):
                    return this.DOLRelBreakdownTorqueUpperLimit;
                
                default:
                    return base.GetUpperLimit(selector);
            }
        }        

        /// <summary>
        /// Above 600 V the cap becomes SupportedMaxCurrentOver600V; otherwise the base limit for
        /// RatedCurrent applies.
        /// </summary>
        private double RatedCurrentUpperLimit => (this.SupplyVoltage > 600) ? MotorInput.SupportedMaxCurrentOver600V : base.GetUpperLimit(m => m.RatedCurrent);
        
        // return lower limit
        public override double GetLowerLimit<TValue>(Expression<Func<Motor, TValue>> selector)
        {
            // Several of these getters throw ArgumentOutOfRangeException under designs where the
            // property does not apply, so callers must ask only for properties the current design
            // uses.
            string propertyName = GetPropertyInfo(selector).Name;

            switch (propertyName)
            {
                case nameof(this.RatedSpeed):
                    return this.RatedSpeedLowerLimit;
                case nameof(this.DOLRelBreakdownSpeed):
                    return this.DOLRelBreakdownSpeedLowerLimit;
                case nameof(this.DOLRelPullUpSpeed):
                    return this.DOLRelPullUpSpeedLowerLimit;
                case nameof(this.DOLRelPullUpTorque):
                    return this.DOLRelPullUpTorqueLowerLimit;
                case nameof(this.DOLRelStartingTorque):
                    return this.DOLRelStartingTorqueLowerLimit;
                case nameof(this.DOLRelBreakdownTorque):
                    return this.DOLRelBreakdownTorqueLowerLimit;

                default:
                    return base.GetLowerLimit(selector);
            }
        }

        // 3RW44_System_Design_Guide; 3.1.4.5 RatedSpeed; page 59
        private double BaseLowerLimitRatedSpeed => (this.SynchronousSpeed * 0.85).RoundAwayFromZero(this.GetScale(s => s.RatedSpeed));
        /// <summary>
        /// With a synchronous speed of 1500, the base range for rated speed is 1275 (85 %) to 1499,
        /// each rounded to the RatedSpeed scale.
        /// </summary>
        private double BaseUpperLimitRatedSpeed => (this.SynchronousSpeed - RatedSpeedRangeThreshold).RoundAwayFromZero(this.GetScale(s => s.RatedSpeed));

        private double RatedSpeedLowerLimit
        {
            get
            {
                // Design D has no breakdown or pull-up speed, so only the base range applies.
                if (this.CurveDesign == Model.CurveDesignType.DesignD)
                {
                    return this.BaseLowerLimitRatedSpeed;
                }

                bool isRelBreakdownSpeedNaN = double.IsNaN(this.dolRelBreakdownSpeed);
                bool isRelPullUpSpeedNaN = double.IsNaN(this.dolRelPullUpSpeed);

                // Design A has no pull-up speed, so a missing breakdown speed falls back to the
                // base lower limit even if a pull-up speed is stored.
                if ((this.CurveDesign == Model.CurveDesignType.DesignA) && isRelBreakdownSpeedNaN)
                {
                    return this.BaseLowerLimitRatedSpeed;
                }

                if (isRelBreakdownSpeedNaN && isRelPullUpSpeedNaN)
                {
                    return this.BaseLowerLimitRatedSpeed;
                }

                // When breakdown speed is missing, the highest relative speed already entered,
                // here pull-up, pushes the lower limit up; a breakdown speed takes precedence over
                // pull-up.
                if (isRelBreakdownSpeedNaN)
                {
                    return this.GetLowerRatedSpeedLimitFromRelSpeedValue(this.dolRelPullUpSpeed);
                }

                return this.GetLowerRatedSpeedLimitFromRelSpeedValue(this.dolRelBreakdownSpeed);
            }
        }

        private double GetLowerRatedSpeedLimitFromRelSpeedValue(double relValue)
        {
            // Converts the percentage to rpm, adds 1 rpm, rounds, and clamps into the base range.
            // With synchronous speed 1500, a value of 90 % gives 1351, while 80 % gives 1201 and
            // is raised to 1275.
            return Math.Max(Math.Min(((relValue * this.SynchronousSpeed / 100.0 + RatedSpeedRangeThreshold).RoundAwayFromZero(this.GetScale(s => s.RatedSpeed))), this.BaseUpperLimitRatedSpeed), this.BaseLowerLimitRatedSpeed);
        }

        private double RatedSpeedUpperLimit => this.BaseUpperLimitRatedSpeed;

        private void EvaluateLimits(double lowerLimit, double upperLimit, Expression<Func<Motor, double>> propSelectorFirst, Expression<Func<Motor, double>> propSelectorSecond, Expression<Func<Motor, double>> propSelectorThird)
        {
            // Only checks whether the computed range is empty. The notification names all three
            // related properties, because any of them may have pushed the limits past each other;
            // a non-empty range clears the notification for the first property.
            if (lowerLimit > upperLimit)
            {
                this.AddNotification(NotificationMessage.MotorInputInconsistentRange(this.GetDescription(propSelectorFirst), this.GetDescription(propSelectorSecond), this.GetDescription(propSelectorThird)));
            }
            else
            {
                this.RemoveNotification(NotificationMessage.MotorInputInconsistentRangeNotificationId, this.GetDescription(propSelectorFirst));
            }
        }

        // Design D Not Applicable 
        private double DOLRelBreakdownSpeedLowerLimit
        {
            get
            {
                // Design A has no pull-up speed, so only the base lower limit applies.
                if (this.CurveDesign == CurveDesignType.DesignA)
                {
                    return base.GetLowerLimit(s => s.DOLRelBreakdownSpeed);
                }
                else if (this.CurveDesign == CurveDesignType.DesignD)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // Without a pull-up speed, breakdown speed must be at least 0.2 %.
                if (double.IsNaN(this.dolRelPullUpSpeed))
                {
                    return 0.2;
                }
                
                // Breakdown speed must lie above pull-up speed, so a pull-up of 20 % gives a lower
                // limit of 20.1 %.
                return Math.Max((this.GetScaledValue(s => s.DOLRelPullUpSpeed) + DOLRelBreakdownSpeedRangeThreshold).RoundAwayFromZero(this.GetScale(s => s.DOLRelBreakdownSpeed)), 0.2); // Relative Pull Up Speed(%) + 0.1 %
            }
        }

        private double DOLRelBreakdownSpeedUpperLimit
        {
            get
            {
                // Not Applied for Design D
                if (this.CurveDesign == CurveDesignType.DesignD)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // A NaN rated speed makes relSpeed NaN, and NaN fails the comparison below, which
                // is why the explicit IsNaN test is needed. For example, 1450 / 1500 × 100 − 0.1 ≈
                // 96.57 %.
                var relSpeed = this.RatedSpeed / this.SynchronousSpeed * 100.0 - DOLRelBreakdownSpeedRangeThreshold;

                if (double.IsNaN(this.RatedSpeed) || relSpeed >= BaseUpperLimitDOLRelBreakdownSpeed)
                {
                    // 99.9 ;
                    return BaseUpperLimitDOLRelBreakdownSpeed.RoundAwayFromZero(this.GetScale(s => s.DOLRelBreakdownSpeed));
                }

                return relSpeed.RoundAwayFromZero(this.GetScale(s => s.DOLRelBreakdownSpeed)); // [Rated Speed (rpm) / synch Speed (rpm)]* 100 - 0.1 %;
            }
        }

        // Design A, D Not Applicable 
        private double DOLRelPullUpSpeedLowerLimit
        {
            get
            {
                if (this.CurveDesign == CurveDesignType.DesignD || this.CurveDesign == CurveDesignType.DesignA)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // For BCE, pull-up speed has only the base lower limit; the ordering against
                // breakdown speed is enforced from the upper side.
                return base.GetLowerLimit(s => s.DOLRelPullUpSpeed);
            }
        }

        private double DOLRelPullUpSpeedUpperLimit
        {
            get
            {
                // Design A, D Not Applicable 
                if (this.CurveDesign == CurveDesignType.DesignD || this.CurveDesign == CurveDesignType.DesignA)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // Without a breakdown speed, pull-up speed must stay 0.2 % below rated speed,
                // leaving room for a breakdown speed between the two. For example, 1450 of 1500
                // rpm gives about 96.47 %, never below 0.1 % or above 99.8 %.
                if (double.IsNaN(this.dolRelBreakdownSpeed))
                {
                    if (double.IsNaN(this.RatedSpeed))
                    {
                        // 99.8 ;
                        return BaseUpperLimitDOLRelPullUpSpeed;
                    }

                    var relValueForPullUpSpeed = this.GetScaledValue(s => s.RatedSpeed) * 100 / this.SynchronousSpeed - DOLRelBreakdownSpeedRangeThreshold * 2.0;
                    relValueForPullUpSpeed = Math.Max(DOLRelBreakdownSpeedRangeThreshold, relValueForPullUpSpeed).RoundAwayFromZero(this.GetScale(s => s.DOLRelPullUpSpeed));

                    return Math.Min(relValueForPullUpSpeed, BaseUpperLimitDOLRelPullUpSpeed);
                }

                // With a breakdown speed of 80 %, pull-up speed is capped at 79.9 %; the result is
                // kept between 0.1 % and 99.8 %.
                var relBreakdownSpeedValue = this.GetScaledValue(s => s.DOLRelBreakdownSpeed) - DOLRelBreakdownSpeedRangeThreshold;
                relBreakdownSpeedValue = Math.Max(DOLRelBreakdownSpeedRangeThreshold, relBreakdownSpeedValue).RoundAwayFromZero(this.GetScale(s => s.DOLRelPullUpSpeed));

                return Math.Min(relBreakdownSpeedValue, BaseUpperLimitDOLRelPullUpSpeed);
            }
        }

        // Design A, D Not Applicable 
        private double DOLRelPullUpTorqueLowerLimit
        {
            get
            {
                if (this.CurveDesign == CurveDesignType.DesignA || this.CurveDesign == CurveDesignType.DesignD)
                {
                    throw new ArgumentOutOfRangeException();
                }

                return base.GetLowerLimit(s => s.DOLRelPullUpTorque);
            }
        }

        private double DOLRelPullUpTorqueUpperLimit
        {
            get
            {
                // Design A, D Not Applicable 
                if (this.CurveDesign == CurveDesignType.DesignA || this.CurveDesign == CurveDesignType.DesignD)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // Pull-up torque must lie below both starting and breakdown torque. Each branch
                // picks a cap value and a floor; the result is the cap minus 0.01, limited to
                // 9.99, and never below the floor.
                if (double.IsNaN(this.dolRelBreakdownTorque) && double.IsNaN(this.dolRelStartingTorque))
                {
                    return BaseUpperLimitDOLRelPullUpTorque;
                }

                double relBreakdownTorq;
                double relStartingTorq;

                // Only starting torque is known, so it is the cap and the base lower limit is the
                // floor.
                if (double.IsNaN(this.dolRelBreakdownTorque))
                {
                    relBreakdownTorq = this.GetScaledValue(s => s.DOLRelStartingTorque);
                    relStartingTorq = base.GetLowerLimit(s => s.DOLRelPullUpTorque);
                }
                else if (double.IsNaN(this.dolRelStartingTorque))
                {
                    relBreakdownTorq = this.GetScaledValue(s => s.DOLRelBreakdownTorque);
                    relStartingTorq = BaseLowerLimitBreakdownTorqueRelated;
                }
                else if (this.GetScaledValue(s => s.DOLRelStartingTorque) > base.GetUpperLimit(s => s.DOLRelPullUpTorque))
                {
                    relBreakdownTorq = this.GetScaledValue(s => s.DOLRelBreakdownTorque);
                    relStartingTorq = BaseLowerLimitBreakdownTorqueRelated;
                }
                else if (this.GetScaledValue(s => s.DOLRelStartingTorque) > BaseLowerLimitForMaxDOLRelStartingTorque)
                {
                    relBreakdownTorq = Math.Min(this.GetScaledValue(s => s.DOLRelBreakdownTorque), this.GetScaledValue(s => s.DOLRelStartingTorque));
                    relStartingTorq = BaseLowerLimitBreakdownTorqueRelated;
                }
                else
                {
                    relBreakdownTorq = this.GetScaledValue(s => s.DOLRelStartingTorque);
                    relStartingTorq = base.GetLowerLimit(s => s.DOLRelPullUpTorque);
                }

                // The outer Max wins over the cap, so the result never falls below the floor even
                // when the cap minus 0.01 would be lower.
                return Math.Max(Math.Min((relBreakdownTorq - 0.01).RoundAwayFromZero(this.GetScale(s => s.DOLRelPullUpTorque)), BaseUpperLimitDOLRelPullUpTorque), relStartingTorq);
            }
        }
        
        // Design A Not Applicable
        private double DOLRelStartingTorqueLowerLimit
        {
            get
            {
                if (this.CurveDesign == CurveDesignType.DesignD)
                {
                    return BaseLowerLimitForMinDOLRelStartingTorqueForDType;
                }
                else if (this.CurveDesign == CurveDesignType.DesignA)
                {
                    return base.GetLowerLimit(s => s.DOLRelStartingTorque);
                }

                // Without a pull-up torque, Design BCE only needs starting torque above 0.51.
                if (double.IsNaN(this.dolRelPullUpTorque))
                {                   
                    return BaseLowerLimitForMinDOLRelStartingTorqueForBCEType;
                }

                // Starting torque must exceed pull-up torque by 0.01, so a pull-up of 1.5 gives
                // 1.51, but it never exceeds the base upper limit of starting torque and never
                // drops below 0.51.
                var valueOfSelfControlByPullupTorque = this.GetScaledValue(s => s.DOLRelPullUpTorque) + 0.01; //Product Guide Restriction

                // Starting Torque should be set to avoid conflicting on breakdown torque setting
                double valueOfSelfControlByBreakdownTorque = base.GetUpperLimit(s => s.DOLRelStartingTorque);

                return Math.Max((Math.Min(valueOfSelfControlByPullupTorque, valueOfSelfControlByBreakdownTorque)).RoundAwayFromZero(this.GetScale(s => s.DOLRelStartingTorque)), BaseLowerLimitForMinDOLRelStartingTorqueForBCEType);
            }
        }
     
        
        private double DOLRelStartingTorqueUpperLimit
        {
            get
            {
                switch (this.CurveDesign)
                {
                    case CurveDesignType.DesignA:
                        // Under Design A, starting torque has to stay below breakdown torque. A
                        // breakdown torque of 2.8 gives 2.79, with the result kept between 1.0 and
                        // 9.99.
                        if (double.IsNaN(this.dolRelBreakdownTorque))
                        {
                            // base upper limit
                            return BaseUpperLimitDOLRelStartingTorque;
                        }

                        // dolRelBreakdownTorque - 0.01 & < 9.99(BaseUpperLimit)
                        return Math.Max((Math.Min(this.GetScaledValue(s => s.DOLRelBreakdownTorque) - 0.01, BaseUpperLimitDOLRelStartingTorque)).RoundAwayFromZero(this.GetScale(s => s.DOLRelStartingTorque)), BaseLowerLimitForMaxDOLRelStartingTorque);
                       
                    case CurveDesignType.DesignBCE:
                    case CurveDesignType.DesignD:
                        return base.GetUpperLimit(s => s.DOLRelStartingTorque);
                    
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private double BaseUpperLimitDOLRelBreakdownTorque => base.GetUpperLimit(s => s.DOLRelBreakdownTorque);
        
        private double BaseLowerLimitDOLRelBreakdownTorque => base.GetLowerLimit(s => s.DOLRelBreakdownTorque);

        private double DOLRelBreakdownTorqueLowerLimit
        {
            get
            {
                switch (this.CurveDesign)
                {
                    // The lower limit follows whichever torque lies just before breakdown on the
                    // curve: starting torque for A, pull-up torque for BCE.
                    case CurveDesignType.DesignA:
                        return this.GetLowerDOLRelBreakdownTorqueLimitFromRelTorqueValue(this.GetScaledValue(s => s.DOLRelStartingTorque));

                    case CurveDesignType.DesignD:
                        throw new ArgumentOutOfRangeException();

                    case CurveDesignType.DesignBCE:
                        return this.GetLowerDOLRelBreakdownTorqueLimitFromRelTorqueValue(this.GetScaledValue(s => s.DOLRelPullUpTorque));

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        // [Design A] Relative Starting Torque(%) or [Design BCE] Rel Pull-up Torque(%) or 1.00%
        private double GetLowerDOLRelBreakdownTorqueLimitFromRelTorqueValue(double relValue)
        {
            // A missing reference torque leaves only the base lower limit.
            if (double.IsNaN(relValue))
            {
                return this.BaseLowerLimitDOLRelBreakdownTorque;
            }

            // Adds 0.01 and rounds, then clamps between the base limits. Min is applied before
            // Max, so if the base limits cross, the base lower limit is returned. For example, a
            // pull-up of 1.8 gives 1.81.
            relValue = (relValue + 0.01).RoundAwayFromZero(this.GetScale(s => s.DOLRelBreakdownTorque));
            return Math.Max(Math.Min(relValue, this.BaseUpperLimitDOLRelBreakdownTorque), this.BaseLowerLimitDOLRelBreakdownTorque);
        }

        private double DOLRelBreakdownTorqueUpperLimit
        {
            get
            {
                if (this.CurveDesign == CurveDesignType.DesignD)
                {
                    throw new ArgumentOutOfRangeException();
                }

                return base.GetUpperLimit(s => s.DOLRelBreakdownTorque);
            }
        }
        #endregion

        protected override void SetValueInConfiguredMetric(Expression<Func<Motor, double>> propertySelector, double value)
        {
            // Read before the switch so that the comparison at the end can tell whether the curves
            // need rebuilding.
            double previousValue = this.GetScaledValue(propertySelector);
            var name = ModelBase<Motor>.GetPropertyInfo(propertySelector).Name;

            switch (name)
            {
                // The limits for a property do not depend on that property's own field, so
                // computing them before or after storing the value gives the same result.
                case nameof(this.DOLRelStartingTorque):
                    this.EvaluateLimits(this.DOLRelStartingTorqueLowerLimit, this.DOLRelStartingTorqueUpperLimit, s => s.DOLRelStartingTorque, s => s.DOLRelPullUpTorque, s => s.DOLRelBreakdownTorque);
                    this.dolRelStartingTorque = value;
                    break;

                case nameof(this.DOLStartingCurrentFactor):
                    this.dolStartingCurrentFactor = value;
                    break;

                case nameof(this.DOLRelBreakdownTorque):
                    this.EvaluateLimits(this.DOLRelBreakdownTorqueLowerLimit, this.DOLRelBreakdownTorqueUpperLimit, s => s.DOLRelBreakdownTorque, s => s.DOLRelStartingTorque, s => s.DOLRelPullUpTorque);
                    this.dolRelBreakdownTorque = value;
                    break;
                    
                case nameof(this.DOLRelPullUpTorque):
                    this.dolRelPullUpTorque = value;
                    this.EvaluateLimits(this.DOLRelPullUpTorqueLowerLimit, this.DOLRelPullUpTorqueUpperLimit, s => s.DOLRelPullUpTorque, s => s.DOLRelStartingTorque, s => s.DOLRelBreakdownTorque);
                    break;

                case nameof(this.DOLRelPullUpSpeed):
                    this.dolRelPullUpSpeed = value;
                    this.EvaluateLimits(this.DOLRelPullUpSpeedLowerLimit, this.DOLRelPullUpSpeedUpperLimit, s => s.DOLRelPullUpSpeed, s => s.DOLRelBreakdownSpeed, s => s.RatedSpeed);
                    break;

                case nameof(this.DOLRelBreakdownSpeed): // Product Guide Restriction
                    this.dolRelBreakdownSpeed = value;
                    this.EvaluateLimits(this.DOLRelBreakdownSpeedLowerLimit, this.DOLRelBreakdownSpeedUpperLimit, s => s.DOLRelBreakdownSpeed, s => s.DOLRelPullUpSpeed, s => s.RatedSpeed);
                    break;

                default:
                    base.SetValueInConfiguredMetric(propertySelector, value);
                    break;
            }

            // double.Equals treats NaN as equal to NaN, so writing NaN over NaN does not rebuild
            // the curves.
            if (!value.Equals(previousValue))
            {
                this.RecalculateCurves();
            }
        }

        public override double GetValueInMetric(Expression<Func<Motor, double>> propertySelector)
        {
            // The six DOL values are read from this class's fields without conversion; every other
            // property comes from the base.
            var name = ModelBase<Motor>.GetPropertyInfo(propertySelector).Name;

            switch (name)
            {
                case nameof(this.DOLRelStartingTorque):
                    return this.dolRelStartingTorque;

                case nameof(this.DOLStartingCurrentFactor):
                    return this.dolStartingCurrentFactor;

                case nameof(this.DOLRelBreakdownTorque):
                    return this.dolRelBreakdownTorque;

                case nameof(this.DOLRelPullUpTorque):
                    return this.dolRelPullUpTorque;

                case nameof(this.DOLRelPullUpSpeed):
                    return this.dolRelPullUpSpeed;

                case nameof(this.DOLRelBreakdownSpeed):
                    return this.dolRelBreakdownSpeed;

                default:
                    return base.GetValueInMetric(propertySelector);
            }
        }

        #region As motor 
        public Motor AsMotor()
        {
            // Conversion has three preconditions: no open notifications, both curves present, and
            // matching point counts. Each failure throws ArgumentException.
            if (this.HasNotifications)
            {
                throw new ArgumentException("can not create a motor when notifications exist");
            }

            if (this.DOLTorqueOverSpeedCurve == null || this.DOLCurrentOverSpeedCurve == null)
            {
                throw new ArgumentException();
            }

            if (!this.HasEqualNumberOfPointsInTorqueAndCurrentCurves())
            {
                throw new ArgumentException("Inconsistent curve data have occurred!");
            }

            var motor = new Motor(this.Metric);

            // CopyFrom copies this instance, including the two curves, into a new base Motor.
            motor.CopyFrom(this);
            
            return motor;
        }
        #endregion

        #region Torque and Current Curves for Motor 
        private void RecalculateCurves()
        {
            // Torque comes first, but both curves read the same inputs and neither reads the
            // other.
            this.RecalculateTorqueCurve();
            this.RecalculateCurrentCurve();
        }
        
        private void RecalculateCurrentCurve()
        {
            if (this.CanCalculateCurrentCurve())
            {
                this.SetCurrentCurveData();
            }
            else
            {
                // A curve that cannot be built is replaced by the CurveType.None curve rather than
                // kept from an earlier state.
                this.DOLCurrentOverSpeedCurve = Curve.GetCurve(CurveType.None);
            }
        }

        /// <summary>
        /// The current curve needs only rated current, starting current factor, breakdown speed and
        /// rated speed; each check can also refresh that property's notifications.
        /// </summary>
        private bool CanCalculateCurrentCurve()
        {
            if (!this.IsPropertyValidAfterReevaluation(m => m.RatedCurrent))
            {
                return false;
            }

            if (!this.IsPropertyValidAfterReevaluation(m => m.DOLStartingCurrentFactor))
            {
                return false;
            }

            if (!this.IsPropertyValidAfterReevaluation(m => m.DOLRelBreakdownSpeed))
            {
                return false;
            }

            if (!this.IsPropertyValidAfterReevaluation(m => m.RatedSpeed))
            {
                return false;
            }

            return true;
        }

        private void RecalculateTorqueCurve()
        {
            if (this.CanCalculateTorqueCurve())
            {
                this.SetTorqueCurveData();
            }
            else
            {
                this.DOLTorqueOverSpeedCurve = Curve.GetCurve(CurveType.None);
            }
        }

        /// <summary>
        /// The checks stop at the first invalid property, so properties later in the list are not
        /// re-evaluated on that call.
        /// </summary>
        private bool CanCalculateTorqueCurve()
        {
            if (!this.IsPropertyValidAfterReevaluation(m => m.RatedTorque))
            {
                return false;
            }

            if (!this.IsPropertyValidAfterReevaluation(m => m.DOLRelStartingTorque))
            {
                return false;
            }

            if (!this.IsPropertyValidAfterReevaluation(m => m.DOLRelBreakdownTorque))
            {
                return false;
            }

            if (!this.IsPropertyValidAfterReevaluation(m => m.DOLRelBreakdownSpeed))
            {
                return false;
            }

            if (!this.IsPropertyValidAfterReevaluation(m => m.RatedSpeed))
            {
                return false;
            }
            
            if (!this.IsPropertyValidAfterReevaluation(m => m.DOLRelPullUpTorque))
            {
                return false;
            }

            if (!this.IsPropertyValidAfterReevaluation(m => m.DOLRelPullUpSpeed))
            {
                return false;
            }

            return true;
        }

        private bool IsPropertyValid<TValue>(Expression<Func<Motor, TValue>> selector)
        {
            // A property counts as valid when no notification carries its description as FieldId,
            // whatever kind of notification it is.
            return !this.NotificationMessages.Any(s => s.FieldId == this.GetDescription(selector));
        }

        private bool IsPropertyValidAfterReevaluation(Expression<Func<Motor, double>> selector)
        {
            // try re-evaluate the value and remove error if there is
            if (this.GetScaledValueAsString(selector) != NotApplicable)
            {
                this.UpdateProperty(selector, this.GetScaledValue(selector));
            }

            return this.IsPropertyValid(selector);
        }

        private void SetTorqueCurveData()
        {
            Curve curveData = new Curve();

            // NaN marks a speed the design does not have. GetSpeedValues turns NaN into 0, which
            // merges with the grid's first point.
            double pullUpSpeed = double.NaN;
            double breakdownSpeed = double.NaN;

            this.CalculatePullupAndBreakdownSpeeds(ref pullUpSpeed, ref breakdownSpeed);

            var curvePoints = this.SetMileStonePointsOfTorqueGraph(pullUpSpeed, breakdownSpeed);

            var speedValues = this.GetSpeedValues(pullUpSpeed, breakdownSpeed, this.RatedSpeed);
            foreach (var item in speedValues)
            {
                double relativeTorque = this.EstimatePointForTorque(curvePoints, item);
                // Milestones hold multiples of rated torque, so each estimate is scaled by
                // RatedTorque into an absolute value.
                curveData.AddPoint(new CurvePoint(item, relativeTorque * this.RatedTorque));
            }

            this.DOLTorqueOverSpeedCurve = curveData;
        }

        private void CalculatePullupAndBreakdownSpeeds(ref double pullUpSpeed, ref double breakdownSpeed)
        {
            // Converts percentages of synchronous speed to rpm, for example 80 % of 1500 gives
            // 1200. Design D leaves both speeds NaN, and Design A leaves pull-up speed NaN.
            if (this.CurveDesign == Model.CurveDesignType.DesignA)
            {
                breakdownSpeed = this.dolRelBreakdownSpeed / 100 * this.SynchronousSpeed;
            }

            if (this.CurveDesign == Model.CurveDesignType.DesignBCE)
            {
                pullUpSpeed = this.dolRelPullUpSpeed / 100 * this.SynchronousSpeed;
                breakdownSpeed = this.dolRelBreakdownSpeed / 100 * this.SynchronousSpeed;
            }
        }

        private System.Collections.Generic.List<CurvePoint> SetMileStonePointsOfTorqueGraph(double pullUpSpeed, double breakdownSpeed)
        {
            // Base points are standstill at starting torque, rated speed at 1.0, and synchronous
            // speed at zero. This gives 3 points for D, 4 for A and 5 for BCE. The limits keep
            // pull-up below breakdown below rated speed, so the list stays sorted by speed.
            var mileStonePoints = new System.Collections.Generic.List<CurvePoint>
                {
                    new CurvePoint(0, this.dolRelStartingTorque),
                    new CurvePoint(this.RatedSpeed, 1.0),                   
                    new CurvePoint(this.SynchronousSpeed, 0)
                };

            // speedY1, torqueY2, speedY3 - this point doesn't need estimation
            if (this.CurveDesign == CurveDesignType.DesignA)
            {
                mileStonePoints.Insert(1, new CurvePoint(breakdownSpeed, this.dolRelBreakdownTorque));
            }
            else if (CurveDesign == CurveDesignType.DesignBCE)
            {
                mileStonePoints.Insert(1, new CurvePoint(pullUpSpeed, this.dolRelPullUpTorque));
                mileStonePoints.Insert(2, new CurvePoint(breakdownSpeed, this.dolRelBreakdownTorque));
            }

            return mileStonePoints;
        }
        
        private double EstimateRelBreakDownCurrentByLinearFormula(double breakdownSpeedPercentage)
        {
            // Takes breakdown speed in percent. For example, 50 % gives (1 − 0.18564) × factor,
            // which is about 4.886 when the starting current factor is 6.
            var dolRelBreakdownCurr = ((-0.0037127171 * breakdownSpeedPercentage) + 1) * this.dolStartingCurrentFactor;
            return dolRelBreakdownCurr;
        }

        private double EstimateRelBreakDownCurrentByPolynomialFormula(double breakdownSpeedPercentage)
        {
            // Cubic in breakdown speed percent, scaled by the starting current factor;
            // SetMileStonePointsOfCurrentGraph uses it from 55 % upward.
            var dolRelBreakdownCurr = ((-7.1E-06 * Math.Pow(breakdownSpeedPercentage, 3)) + (0.0014984437 * Math.Pow(breakdownSpeedPercentage, 2)) + (-0.109214913 * breakdownSpeedPercentage) + 3.4516653303) * this.dolStartingCurrentFactor;
            return dolRelBreakdownCurr;
        }

        private void SetCurrentCurveData()
        {
            var curveData = new Curve();

            double pullUpSpeed = double.NaN;
            double breakdownSpeed = double.NaN;

            // Uses the same speeds and grid as the torque curve, so both curves get the same
            // number of points, which AsMotor checks.
            this.CalculatePullupAndBreakdownSpeeds(ref pullUpSpeed, ref breakdownSpeed);

            var curvePoints = this.SetMileStonePointsOfCurrentGraph(breakdownSpeed);

            var speedValues = this.GetSpeedValues(pullUpSpeed, breakdownSpeed, this.RatedSpeed);
            foreach (var item in speedValues)
            {
                double relativeCurrent = this.EstimatePointForCurrent(curvePoints, item);

                // If any point would be higher than the one before it, the arc version is dropped
                // and the whole curve is rebuilt with the simpler two-point arc on the last
                // segment; the rebuilt curve is not checked again.
                if (curveData.Points.Any() && relativeCurrent * RatedCurrent > curveData.Points.Last().YValue)
                {
                    curveData = new Curve();
                    foreach (var it in speedValues)
                    {
                        relativeCurrent = this.EstimatePointForCurrent(curvePoints, it, useInterpolateThreePointsAsArc: false);
                        curveData.AddPoint(new CurvePoint(it, relativeCurrent * this.RatedCurrent));
                    }

                    break;
                }

                curveData.AddPoint(new CurvePoint(item, relativeCurrent * this.RatedCurrent));
            }

            this.DOLCurrentOverSpeedCurve = curveData;
        }
        
        private System.Collections.Generic.List<CurvePoint> SetMileStonePointsOfCurrentGraph(double breakdownSpeed)
        {
            // The 55 % switch compares a fraction, while both formulas receive the percentage. For
            // Design D breakdown speed is NaN, so the estimate is NaN, and that only reaches
            // EstimateFinalCurrent, which ignores it for D.
            double estBreakdownCurrent = this.dolRelBreakdownSpeed / 100 < 0.55 ? EstimateRelBreakDownCurrentByLinearFormula(this.dolRelBreakdownSpeed) : EstimateRelBreakDownCurrentByPolynomialFormula(this.dolRelBreakdownSpeed);
            var mileStonePoints = new System.Collections.Generic.List<CurvePoint>
                {
                    new CurvePoint(0, this.dolStartingCurrentFactor),
                    new CurvePoint(this.RatedSpeed, 1.0),
                    new CurvePoint(this.SynchronousSpeed, EstimateFinalCurrent(breakdownSpeed, estBreakdownCurrent))
                };

            // The breakdown point is inserted only when its estimated current lies strictly
            // between rated current (1.0) and starting current; otherwise the current curve uses
            // just three points.
            if (this.CurveDesign == CurveDesignType.DesignA || this.CurveDesign == CurveDesignType.DesignBCE)
            {
                if (this.IsEstBreakdownCurrBtwnRatedCurrAndStartingCurr(estBreakdownCurrent))
                {
                    mileStonePoints.Insert(1, new CurvePoint(breakdownSpeed, estBreakdownCurrent));
                }     
            }                      

            return mileStonePoints;
        }

        private bool IsEstBreakdownCurrBtwnRatedCurrAndStartingCurr(double estimatedCurrent)
        {
            return estimatedCurrent > 1.0 && estimatedCurrent < this.dolStartingCurrentFactor;
        }

        private double EstimateFinalCurrent(double breakdownSpeed, double relBreakdownCurrent)
        {
            double relFinalCurr;
            if (this.CurveDesign == Model.CurveDesignType.DesignD) // case one
            {
                // For Design D, the exponential through (0, factor) and (rated speed, 1.0) is
                // extended to synchronous speed; a negative result becomes 0.
                relFinalCurr = this.InterpolateByExponential(0, this.dolStartingCurrentFactor, this.RatedSpeed, 1.0, this.SynchronousSpeed);
                if (!(relFinalCurr < 0))
                {
                    return relFinalCurr;
                }

                return 0.0;
            }

            if (this.IsEstBreakdownCurrBtwnRatedCurrAndStartingCurr(relBreakdownCurrent)) // case two
            {
                // Continues the straight line from the breakdown point through (rated speed, 1.0)
                // to synchronous speed. For example, 4.0 at 1200 rpm, rated 1450 and synchronous
                // 1500 give 1 − 3 / 250 × 50 = 0.4.
                relFinalCurr = 1.0 - ((relBreakdownCurrent - 1.0) / (this.RatedSpeed - breakdownSpeed) * (this.SynchronousSpeed - this.RatedSpeed));
            }
            else // case three
            {
                // Without a usable breakdown current, the current at synchronous speed is set to
                // 0.4.
                relFinalCurr = 0.4;
            }

            if (!(relFinalCurr < 0))
            {
                return relFinalCurr;
            }

            return 0.0;
        }

        private System.Collections.Generic.List<double> GetSpeedValues(double pullUpSpeed, double breakdownSpeed, double ratedSpeed)
        {
            // Grid fractions become rpm; then pull-up, breakdown and rated speed are added so the
            // curves pass exactly through the milestone speeds.
            var speedValues = this.xValues.Select(x => x * this.SynchronousSpeed).ToList();
            speedValues.Add(double.IsNaN(pullUpSpeed) ? 0 : pullUpSpeed);
            speedValues.Add(double.IsNaN(breakdownSpeed) ? 0 : breakdownSpeed);
            speedValues.Add(double.IsNaN(ratedSpeed) ? 0 : ratedSpeed);
            // Removes duplicates as judged by DecimalDigitPrecision.Nine and sorts ascending, so
            // zeros from missing speeds and milestones that hit a grid value appear only once.
            var afterRemovalDuplicate = speedValues.Distinct(DecimalDigitPrecision.Nine).ToList();
            afterRemovalDuplicate.Sort();

            return afterRemovalDuplicate;
        }

        private bool HasEqualNumberOfPointsInTorqueAndCurrentCurves()
        {
            if (this.DOLCurrentOverSpeedCurve.Points.Count() != this.DOLTorqueOverSpeedCurve.Points.Count())
            {
                return false;
            }

            return true;
        }

        private double EstimatePointForTorque(System.Collections.Generic.List<CurvePoint> list, double speed)
        {
            // Defaults to the last milestone's value; a speed at or above the last X falls through
            // with speedRatio 0 and returns that value.
            var yValueA = list.Last().YValue;
            var yValueB = list.Last().YValue;
            var speedRatio = 0.0;
            for (int i = 0; i < list.Count - 1; i++)
            {
                // Finds the first segment whose right end lies above the speed, so a speed exactly
                // on a milestone is treated as the start of the next segment.
                if (speed < list[i + 1].XValue)
                {
                    speedRatio = (speed - list[i].XValue) / (list[i + 1].XValue - list[i].XValue);
                    yValueA = list[i].YValue;
                    yValueB = list[i + 1].YValue;
                    
                    // First In, Exponential Formula
                    if (i == 0 && this.CurveDesign == CurveDesignType.DesignD)
                    {
                        return this.InterpolateByExponential(list[i].XValue, yValueA, list[i + 1].XValue, yValueB, speed);
                    }

                    // Last In, Exponential Formula
                    if (i == list.Count - 3 && this.CurveDesign != CurveDesignType.DesignD)
                    {
                        return this.InterpolateByExponential(list[i].XValue, yValueA, list[i + 1].XValue, yValueB, speed);
                    }
                    
                    // Any other segment breaks out with yValueA, yValueB and speedRatio set and uses
                    // the cosine blend below. A speed at or above the last X keeps both Y values
                    // at the last point, so the result is that Y value.
                    break;
                }
            }

            return this.InterpolateByCosine(yValueA, yValueB, speedRatio);
        }

        private double EstimatePointForCurrent(System.Collections.Generic.List<CurvePoint> list, double speed, bool useInterpolateThreePointsAsArc = true)
        {
            var yValueA = list.Last().YValue;
            var yValueB = list.Last().YValue;
            var speedRatio = 0.0;

            // Three points for the segment from breakdown to rated speed. The middle one sits
            // halfway in speed, with 1.3 times the mean current; a breakdown current of 4 gives
            // 1.3 × 2.5 = 3.25. They are used only when list[1] is the breakdown point, which is
            // the case whenever that segment is reached.
            var mileStonePointsCurveDesignBAndE = new System.Collections.Generic.List<CurvePoint>
            {
                new CurvePoint(list[1].XValue, list[1].YValue), // (speedY1, currY2)
                new CurvePoint((list[1].XValue + this.RatedSpeed) / 2, 1.3 * (list[1].YValue + 1) / 2),
                new CurvePoint(this.RatedSpeed, 1)
            };

            for (int i = 0; i < list.Count - 1; i++)
            {
                if (speed < list[i + 1].XValue)
                {
                    speedRatio = (speed - list[i].XValue) / (list[i + 1].XValue - list[i].XValue);
                    yValueA = list[i].YValue;
                    yValueB = list[i + 1].YValue;

                    // First Segment
                    if (i == 0)
                    {
                        // The first segment runs from standstill to the breakdown point, or to
                        // rated speed when no breakdown point was inserted; for Design D it uses
                        // the exponential form.
                        if (this.CurveDesign == CurveDesignType.DesignD)
                        {
                            return this.InterpolateByExponential(list[i].XValue, yValueA, list[i + 1].XValue, yValueB, speed);
                        }

                        return this.InterpolateAsArc(list[i].XValue, yValueA, list[i + 1].XValue, yValueB, speed);
                    }

                    // Last Segment
                    if (i == list.Count - 3)
                    {
                        if (this.CurveDesign == CurveDesignType.DesignD)
                        {
                            return this.InterpolateByExponential(list[i].XValue, yValueA, list[i + 1].XValue, yValueB, speed);
                        }
                        
                        // The three-point arc is the first choice; SetCurrentCurveData switches to
                        // the two-point arc if the result rises with speed.
                        if (useInterpolateThreePointsAsArc)
                        {
                            return this.InterpolateThreePointsAsArc(list[i].XValue, list[i].YValue, list[i + 1].XValue, list[i + 1].YValue, speed, mileStonePointsCurveDesignBAndE);
                        }

                        return this.InterpolateAsArc(list[i].XValue, yValueA, list[i + 1].XValue, yValueB, speed);
                    }     
                    
                    // Other segments, including rated to synchronous speed, use the cosine blend.
                    break;
                }
            }

            return this.InterpolateByCosine(yValueA, yValueB, speedRatio);
        }

        /// <summary>
        /// Eases between the two values: a ratio of 0 gives the first value, 0.5 their mean and 1
        /// the second, with a flat slope at both ends.
        /// </summary>
        private double InterpolateByCosine(double firstPointYValue, double secondPointYValue, double xValue)
        {
            // value interpolated between 0 and Pi 
            var relativePointDistanceInRadians = xValue * Math.PI;

            // Getting Normalized value between 0 and 1
            var normalizedPointDistance = (1 - Math.Cos(relativePointDistanceInRadians)) * 0.5;

            // Estimating YValue
            var estimatedPointYValue = (firstPointYValue * (1 - normalizedPointDistance)) + (secondPointYValue * normalizedPointDistance);
  
            return estimatedPointYValue;
        }

        private double InterpolateByExponential(double firstPointXValue, double firstPointYValue, double secondPointXValue, double secondPointYValue, double speed)
        {
            // Fits y = y1 + 0.1 − 0.1 · r^(x − x1), which passes through both points: at x1 the
            // power is 1, and at x2 it equals (y1 + 0.1 − y2) / 0.1. It needs y1 + 0.1 > y2,
            // otherwise Math.Pow of a negative base gives NaN. Speeds past x2 extend the curve
            // further down.
            var threshold = DOLRelBreakdownSpeedRangeThreshold;
            var newFirstPointYValue = firstPointYValue + threshold;
            var newYValueInRation = (newFirstPointYValue - secondPointYValue) / threshold;

            // Explanation: https://en.wikipedia.org/wiki/Exponential_interpolation
            var newSecondPointYRation = (1 / (secondPointXValue - firstPointXValue));
            var ratio = Math.Pow(newYValueInRation, newSecondPointYRation);
            var interpolatedPoint = (-threshold * Math.Pow(ratio, speed - firstPointXValue)) + newFirstPointYValue;
            return interpolatedPoint;
        }

        private double InterpolateAsArc(double firstPointXValue, double firstPointYValue, double secondPointXValue, double secondPointYValue, double speed)
        {
            // Blends the two end values with a bend value m as a quadratic Bézier: (1 − t)²·y1 +
            // 2t(1 − t)·m + t²·y2. It returns y1 at t = 0 and y2 at t = 1, and needs y1 ≠ y2
            // because it divides by their difference.
            var relSpeedBwFirstAndSecond = (speed - firstPointXValue) / (secondPointXValue - firstPointXValue);
            var firstAndSecondMiddlePoint = new CurvePoint((firstPointXValue + secondPointXValue) / 2, (firstPointYValue + secondPointYValue) / 2);
            var halfBase = firstAndSecondMiddlePoint.DistanceFrom(new CurvePoint(firstPointXValue, firstPointYValue));
            var hypotenuseAngle = -System.Math.Atan((secondPointYValue - firstPointYValue) / (secondPointXValue - firstPointXValue));
            // The bend value m is y1 − longLine · sin(θ / 10), where θ is the negated chord angle;
            // for a falling chord, θ is positive and m lies below y1.
            var longLine = halfBase / System.Math.Cos(9 * hypotenuseAngle / 10);
            hypotenuseAngle = hypotenuseAngle / 10;
            var xDist = longLine * Math.Cos(hypotenuseAngle);
            var yDist = longLine * Math.Cos((Math.PI / 2) - hypotenuseAngle);
            var arcMiddlePointVector = new CurvePoint(1000 * firstPointXValue + xDist, firstPointYValue - yDist);
            var pointOnLineV = new CurvePoint(speed, ((firstPointYValue * (1 - relSpeedBwFirstAndSecond)) + (secondPointYValue * relSpeedBwFirstAndSecond)));
            // These two partial blends are the first step of the Bézier construction; the last
            // line combines them into the curve value.
            var firstPointOnArcV = firstPointYValue - ((firstPointYValue - pointOnLineV.YValue) / (firstPointYValue - secondPointYValue) * (firstPointYValue - arcMiddlePointVector.YValue));
            var secondPointOnArcV = secondPointYValue + (1 - ((firstPointYValue - pointOnLineV.YValue) / (firstPointYValue - secondPointYValue)) * (arcMiddlePointVector.YValue - secondPointYValue));
            var interpolatedPoint = (firstPointOnArcV * (1 - relSpeedBwFirstAndSecond)) + (secondPointOnArcV * relSpeedBwFirstAndSecond);
            return interpolatedPoint;
        }

        private double InterpolateThreePointsAsArc(double firstPointXValue, double firstPointYValue, double secondPointXValue, double secondPointYValue, double speed, System.Collections.Generic.List<CurvePoint> listCurvePoints)
        {

            // relAB is where the middle point lies between the outer points by speed. The middle
            // point EstimatePointForCurrent builds always sits halfway, so relAB and relBC are
            // both 0.5.
            var relAB = (listCurvePoints[1].XValue - listCurvePoints[0].XValue) / (listCurvePoints[2].XValue - listCurvePoints[0].XValue);
            var relBC = relAB;
            // Builds the control value in three steps. With currents 4, 3.25 and 1 and ratios of
            // 0.5, pnt1Y is 4.75, pnt2Y is 2.75 and pnt3Y is about 3.33.
            var pnt1X = listCurvePoints[0].XValue + ((listCurvePoints[2].XValue - listCurvePoints[0].XValue) * (relBC * relAB));
            var pnt1Y = listCurvePoints[0].YValue - ((listCurvePoints[2].YValue - listCurvePoints[0].YValue) * (relBC * relAB));
            var pnt1V = new CurvePoint(pnt1X, pnt1Y);

            var pnt2X = listCurvePoints[1].XValue + ((listCurvePoints[1].XValue - pnt1V.XValue) / (1 - ((1 - relAB) * (1 - relBC))) * ((1 - relAB) * (1 - relBC)));
            var pnt2Y = listCurvePoints[1].YValue + ((listCurvePoints[1].YValue - pnt1V.YValue) / (1 - ((1 - relAB) * (1 - relBC))) * ((1 - relAB) * (1 - relBC)));
            var pnt2V = new CurvePoint(pnt2X, pnt2Y);

            var pnt3X = pnt2V.XValue + ((pnt2V.XValue - listCurvePoints[2].XValue) / (1 - (relAB * relBC)) * (relAB * relBC));
            var pnt3Y = pnt2V.YValue + ((pnt2V.YValue - listCurvePoints[2].YValue) / (1 - (relAB * relBC)) * (relAB * relBC));
            var pnt3V = new CurvePoint(pnt3X, pnt3Y);

            var relSpeedBwFirstAndSecond = (speed - firstPointXValue) / (secondPointXValue - firstPointXValue);
            var pointOnLineV = new CurvePoint(speed, ((firstPointYValue * (1 - relSpeedBwFirstAndSecond)) + (secondPointYValue * relSpeedBwFirstAndSecond)));
            var firstPointOnArcV = firstPointYValue - ((firstPointYValue - pointOnLineV.YValue) / (firstPointYValue - secondPointYValue) * (firstPointYValue - pnt3V.YValue));
            var secondPointOnArcV = secondPointYValue + (1 - ((firstPointYValue - pointOnLineV.YValue) / (firstPointYValue - secondPointYValue)) * (pnt3V.YValue - secondPointYValue));
            var interpolatedPoint = (firstPointOnArcV * (1 - relSpeedBwFirstAndSecond)) + (secondPointOnArcV * relSpeedBwFirstAndSecond);
            return interpolatedPoint;
        }

        #endregion
    }
}
