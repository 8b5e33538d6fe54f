/*
 * Holds the inputs and derived values of a soft-starter sizing calculation for one motor, load,
 * supply and environment, and runs the active Calculator whenever an input changes. Starting
 * current, voltage and torque are exposed as five linked properties backed by just two fields, and
 * only one of the two is meaningful for the current calculator type; the rest are derived from it
 * by the square law between current or voltage and torque. The SOST and starting-time setters and
 * SetMotor, SetLoad, SetServiceFactor and SetCalculator recompute what depends on the change,
 * rerun plausibility checks that post notifications, and end with DoCalculation, which raises
 * CalculationHappened. Limits come from the metric attributes through the base class and are
 * overridden here where they depend on motor data. The Generate methods pass curve points to a
 * chart callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Presenter.Events;
#region

#endregion

namespace RALRANOR_3RW.Model {
    /// <summary>
    /// Wrapper class for glue code between model and viewmodel.
    /// </summary>
    [Serializable]
    public class CalculationModel : ModelBase<CalculationModel> {
        #region fields

        /// <summary>
        /// Replaced by SetCalculator and SetSimulationType; its Type decides which of the two
        /// starting backing fields is read.
        /// </summary>
        private Calculator calculator;
        /// <summary>
        /// Re-entrancy guard for DoCalculation, because the calculator receives this model and may
        /// touch properties whose setters calculate again.
        /// </summary>
        private bool isCalculating;
        /// <summary>
        /// Readonly, so SetMotor copies a new motor's data into this instance with CopyFrom instead
        /// of replacing it.
        /// </summary>
        public readonly Motor Motor;
        /// <summary>
        /// Unlike Motor, this field is reassigned by SetLoad and the simulation initialisers, so
        /// anything that holds on to the old Load object will miss later changes.
        /// </summary>
        public Load Load;
        public readonly Supply Supply;
        public readonly EnvironmentalCondition EnvironmentalCondition;

        /// <summary>
        /// Cleared by SetMotor and SetLoad; it is not set anywhere in this class.
        /// </summary>
        public bool relStartingCurrentIsAdjustedManualy = false;

        /// <summary>
        /// Meaningful in current-limiting mode, as a multiple of rated current; otherwise it is
        /// usually NaN.
        /// </summary>
        private double sostRelStartingCurrent;
        /// <summary>
        /// Meaningful in voltage-ramp mode, as a percentage of supply voltage; otherwise it is
        /// usually NaN.
        /// </summary>
        private double sostRelStartingVoltage;

        /// <summary>
        /// Caps the upper limit of SOSTRelStartingCurrent even when the motor's direct-on-line
        /// factor is higher.
        /// </summary>
        private const double RelStartingCurrentLimitThreshold = 8;

        private double startingTime;
        /// <summary>
        /// These defaults are also returned by getDefaultValueForRealStartingTime, one per load
        /// class, and the 10E value doubles as a rounding threshold in GetScaledValue.
        /// </summary>
        private const double defaultStartingTimeClass10A = 5;
        private const double defaultStartingTimeClass10E = 10;
        private const double defaultStartingTimeClass20E = 20;
        private const double defaultStartingTimeClass30E = 30;

        public const string PlausibilityDescriptionText = "Plausibility";
        private double realStartingTimeFromUser;
        #endregion

        #region events
        /// <summary>
        /// The class is serializable; subscribers are left out so that serializing the model does
        /// not also serialize the objects listening to it.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler CalculationHappened;
        #endregion events

        #region CalculatorConfigurationOptions
        /// <summary>
        /// Set true by SetMotor and SetLoad and reset to false after each completed DoCalculation,
        /// so the calculator sees true during the Calculate call that follows such a change.
        /// </summary>
        public bool IsMotorOrLoadChanged { get; private set; }

        /// <summary>
        /// Throws if no calculator has been set; the constructor sets one, so it is available from
        /// then on.
        /// </summary>
        public CalculatorType CalculatorType => calculator.Type;
        public SimulationType simulationType { get; set; }
        #endregion


        public Calculator Calculator => calculator;


        [MetricDefinition(MetricSystem.SI, "", 4, new double[] { 1.5, 2, 2.5, 3, 3.5, 4, 4.5, 5, 5.5, 6, 6.5, 7, 7.5, 8 }, 8, 1.25, 1)]
        [MetricDefinition(MetricSystem.ASMS, "", 4, new double[] { 1.5, 2, 2.5, 3, 3.5, 4, 4.5, 5, 5.5, 6, 6.5, 7, 7.5, 8 }, 8, 1.25, 1)]
        [Localization("ModelPropertyDescription_RelativeStartingCurrent")]
        [Precision(2, ValueSign.Unsigned)]
        public double SOSTRelStartingCurrent {
            // In current-limiting mode the stored current is returned as is; otherwise it is
            // derived from the voltage, e.g. 50 % with a direct-on-line factor of 6 gives 50 / 100
            // * 6 = 3.
            get {
                if (CalculatorType == CalculatorType.CurrentLimiting) {
                    return sostRelStartingCurrent;
                }
                return sostRelStartingVoltage / 100 * Motor.DOLStartingCurrentFactor;
            }
            set {
                // Stores the current and sets the voltage field to NaN, so from then on the
                // current is the only stored starting quantity.
                UpdateBackingFields(m   => m.SOSTRelStartingCurrent, value, double.NaN);
            }
        }


        [MetricDefinition(MetricSystem.SI, "A", double.NaN, double.MaxValue, double.MinValue, 1)]
        [MetricDefinition(MetricSystem.ASMS, "A", double.NaN, double.MaxValue, double.MinValue, 1)]
        [Localization("ModelPropertyDescription_AbsoluteStartingCurrentLimit")]
        [Precision(2, ValueSign.Unsigned)]
        public double SOSTAbsStartingCurrent {
            get {
                // Example: a relative current of 3 on a 20 A motor gives 60 A.
                return SOSTRelStartingCurrent * Motor.RatedCurrent;
            }
            set {
                // Converts back to a multiple of rated current, e.g. 60 A / 20 A = 3, and stores
                // it like the relative setter does.
                UpdateBackingFields(m   => m.SOSTAbsStartingCurrent, value/Motor.RatedCurrent , double.NaN);
            }
        }


        [MetricDefinition(MetricSystem.SI, "%", 50, 100, 20.0, 1)]
        [MetricDefinition(MetricSystem.ASMS, "%", 50, 100, 20.0, 1)]
        [Localization("ModelPropertyDescription_RelativeStartingVoltage")]
        [Precision(0, ValueSign.Unsigned)]
        public double SOSTRelStartingVoltage {
            get {
                // In voltage-ramp mode the stored percentage is returned; otherwise it is derived
                // from the current, e.g. 3 / 6 * 100 = 50 %.
                if (CalculatorType == CalculatorType.VoltageRamp) {
                    return sostRelStartingVoltage;
                }
                return SOSTRelStartingCurrent / Motor.DOLStartingCurrentFactor * 100;
            }
            set {
                // Stores the voltage and sets the current field to NaN, the mirror image of the
                // current setters.
                UpdateBackingFields(m   => m.SOSTRelStartingVoltage, double.NaN, value);
            }
        }


        [MetricDefinition(MetricSystem.SI, "V", double.NaN, double.MaxValue, double.MinValue, 1)]
        [MetricDefinition(MetricSystem.ASMS, "V", double.NaN, double.MaxValue, double.MinValue, 1)]
        [Localization("ModelPropertyDescription_AbsoluteStartingVoltage")]
        [Precision(3, ValueSign.Unsigned)]
        public double SOSTAbsStartingVoltage => SOSTRelStartingVoltage / 100 * Supply.Voltage;


        [MetricDefinition(MetricSystem.SI, "", 2.5, double.MaxValue, double.MinValue, 1)]
        [MetricDefinition(MetricSystem.ASMS, "", 2.5, double.MaxValue, double.MinValue, 1)]
        [Localization("ModelPropertyDescription_RelativeStartingTorque")]
        [Precision(2, ValueSign.Unsigned)]
        public double SOSTRelStartingTorque {
            get {
                // Torque scales with the square of the current or voltage ratio, e.g. current 3
                // with factor 6 and direct-on-line torque 2 gives 0.5 squared times 2 = 0.5.
                if (CalculatorType == CalculatorType.CurrentLimiting) {
                    return Math.Pow(SOSTRelStartingCurrent / Motor.DOLStartingCurrentFactor, 2) * Motor.DOLRelStartingTorque;
                }
                return Math.Pow(SOSTRelStartingVoltage / 100, 2) * Motor.DOLRelStartingTorque;
            }
            set {
                // Inverts the square law and writes both fields, so the value holds in either
                // mode: 0.5 / 2 = 0.25, its root 0.5, giving current 3 with factor 6 and voltage
                // 50 %.
                UpdateBackingFields(m   => m.SOSTRelStartingTorque,
                    Math.Sqrt(value / Motor.DOLRelStartingTorque) * Motor.DOLStartingCurrentFactor,
                    Math.Sqrt(value / Motor.DOLRelStartingTorque) * 100);
            }
        }


        [MetricDefinition(MetricSystem.SI, "Nm", double.NaN, double.MaxValue, double.MinValue, MetricConversionConstants.LbftToNm)]
        [MetricDefinition(MetricSystem.ASMS, "lb-ft", double.NaN, double.MaxValue, double.MinValue, MetricConversionConstants.NmToLbft)]
        [Localization("ModelPropertyDescription_AbsoluteStartingTorque")]
        [Precision(2, ValueSign.Unsigned)]
        public double SOSTAbsStartingTorque {
            get {
                // Example: relative torque 0.5 on a motor rated 100 Nm gives 50 Nm.
                return SOSTRelStartingTorque * Motor.RatedTorque;
            }
            set {
                // Same inversion as the relative setter, first dividing by the direct-on-line
                // torque in absolute terms: 50 / (2 * 100) = 0.25, root 0.5.
                UpdateBackingFields(s => s.SOSTAbsStartingTorque, 
                    Math.Sqrt(value / (Motor.DOLRelStartingTorque * Motor.RatedTorque)) * Motor.DOLStartingCurrentFactor,
                    Math.Sqrt(value / (Motor.DOLRelStartingTorque * Motor.RatedTorque)) * 100);
            }
        }


        public override double GetUpperLimit<TValue>(
            System.Linq.Expressions.Expression<Func<CalculationModel, TValue>> selector) {
            // Only the properties whose limits depend on the motor are handled here; every other
            // property, and a relative current for a motor with no rated power, falls through to
            // the base limits.
            switch (GetPropertyInfo(selector).Name) {
                case nameof(SOSTRelStartingCurrent):
                    // double.Equals treats NaN as equal to NaN, so this checks whether a rated
                    // power has been entered.
                    if (!(Motor.RatedPower).Equals(double.NaN)) {
                        // Example: a direct-on-line factor of 6.5 gives 6.5, while 9 is capped at
                        // 8.
                        return Math.Min(
                            RelStartingCurrentLimitThreshold,
                            Math.Round((Motor.DOLStartingCurrentFactor), GetScale<TValue>(selector)));
                    }
                    break;
                case nameof(SOSTAbsStartingCurrent):
                    // A starting current can't exceed what the motor draws direct-on-line, e.g. 6
                    // * 20 A = 120 A.
                    return Math.Round(Motor.DOLStartingCurrentFactor * Motor.RatedCurrent, GetScale<TValue>(selector));
                case nameof(SOSTRelStartingTorque):
                    return Math.Round(Motor.DOLRelStartingTorque, GetScale<TValue>(selector));
                case nameof(SOSTAbsStartingTorque):
                    return Math.Round(Motor.DOLRelStartingTorque * Motor.GetValueInMetric(s => s.RatedTorque),
                        GetScale<TValue>(selector));
                case nameof(TorqueAtRatedSpeedPercentage):
                    if (!Motor.RatedPower.Equals(double.NaN)) {
                        // Example: a maximum operational torque of 250 Nm on a 100 Nm motor allows
                        // at most 250 %; without rated power the limit falls back to 100.
                        return Math.Floor(GetScaledValue(m => m.MaxTorqueOperational)/ Motor.GetScaledValue(m => m.RatedTorque)*100);
                    }
                    return 100;
            }
            return base.GetUpperLimit(selector);
        }


        [MetricDefinition(MetricSystem.SI, "Nm", double.NaN, 50000, 1, MetricConversionConstants.LbftToNm)]
        [MetricDefinition(MetricSystem.ASMS, "lb-ft", double.NaN, 36878.11, 0.74, MetricConversionConstants.NmToLbft)]
        [Precision(2, ValueSign.Unsigned)]
        double MaxTorqueOperational {
            get {
                // Largest current the motor may carry continuously, rated current times the
                // service factor.
                var endCurrent = Motor.RatedCurrent * Motor.ServiceFactor;
                // Takes the highest speed at or below rated speed at which the direct-on-line
                // current equals that end current; 0 if there is none.
                var nCmaxTorque = Motor.DOLCurrentOverSpeedCurve.GetXValues(endCurrent)
                    .LastOrDefault(s => s <= Motor.RatedSpeed);
                // First curve point beyond the breakdown speed; its speed is used if no point
                // exists, it becomes 0.
                var maxTorquePoint = Motor.DOLCurrentOverSpeedCurve.Points.FirstOrDefault(
                    p => p.XValue > Motor.GetAbsBreakdownSpeedForCalculation());
                double maxTorqueSpeedValue = maxTorquePoint?.XValue ?? 0;
                // The larger of the two speeds is used, and the direct-on-line torque is read
                // there.
                var maxNCarg = Math.Max(nCmaxTorque, maxTorqueSpeedValue);
                return Motor.DOLTorqueOverSpeedCurve.GetYValue(maxNCarg);
            }
        }

        /// <summary>
        /// The lower limit of the active starting quantity expressed as a fraction of
        /// direct-on-line, e.g. a lower current limit of 2 with factor 6 gives 1/3, or a voltage
        /// limit of 30 % gives 0.3.
        /// </summary>
        private double LowerLimitForStartingCurrentOrVoltage {
            get {
                if (Calculator.Type==CalculatorType.CurrentLimiting) {
                    return this.GetLowerLimit(x=>x.SOSTRelStartingCurrent) / Motor.DOLStartingCurrentFactor;
                }
                else {
                    return this.GetLowerLimit(x=>x.SOSTRelStartingVoltage) / 100; 
                }
            }
        }


        public override double GetLowerLimit<TValue>(
            System.Linq.Expressions.Expression<Func<CalculationModel, TValue>> selector) {
            // The derived limits reuse that fraction: 1/3 of a 120 A direct-on-line current gives
            // 40 A, and (1/3) squared times a torque of 2 gives about 0.22.
            switch (GetPropertyInfo(selector).Name) {
                case nameof(SOSTAbsStartingCurrent):
                    return Math.Round(LowerLimitForStartingCurrentOrVoltage * Motor.DOLAbsStartingCurrent,
                        GetScale<TValue>(selector));
                case nameof(SOSTRelStartingTorque):
                    return Math.Round( Math.Pow(LowerLimitForStartingCurrentOrVoltage, 2) * Motor.DOLRelStartingTorque,
                        GetScale<TValue>(selector));
                case nameof(SOSTAbsStartingTorque):
                    return Math.Round( Math.Pow(LowerLimitForStartingCurrentOrVoltage, 2) * (Motor.DOLRelStartingTorque * Motor.GetValueInMetric(s => s.RatedTorque)),
                        GetScale<TValue>(selector));
                default:
                    return base.GetLowerLimit(selector);
            }
        }

        #region StartingTime

        [Localization("ApplicationParameters_StartingTime_Description")]
        [MetricDefinition(MetricSystem.SI, "s", 10, 360, 0.01, 1)]
        [MetricDefinition(MetricSystem.ASMS, "s", 10, 360, 0.01, 1)]
        [Precision(2, ValueSign.Unsigned)]
        public double StartingTime {
            get { return startingTime; }
            // Every assignment triggers a full recalculation, even when the value is unchanged.
            set {
                SetField(ref startingTime, value);
                DoCalculation();
            }
        }


        [MetricDefinition(MetricSystem.SI, "s", double.NaN, double.MaxValue, double.MinValue, 1)]
        [MetricDefinition(MetricSystem.ASMS, "s", double.NaN, double.MaxValue, double.MinValue, 1)]
        [Precision(2, ValueSign.Unsigned)]
        public virtual double RealStartingTime {
            // NaN until the calculator has produced a result.
            get { return calculator.Result?.RealStartingTime ?? double.NaN; }
        }
        #endregion

        #region BackingField

        private void UpdateBackingFields(
            System.Linq.Expressions.Expression<Func<CalculationModel, double>> propertySelector,
            double sostRelStartingCurrentValue, double sostRelStartingVoltageValue) {
            // Both fields are written together; the caller passes NaN for the quantity that the
            // edited property does not carry.
            sostRelStartingCurrent = sostRelStartingCurrentValue;
            sostRelStartingVoltage = sostRelStartingVoltageValue;

            // Only a valid new value clears the range and required notifications of all five
            // linked starting properties, since they describe the same setting.
            if (!IsInvalid(propertySelector)) {
                RemoveRelatedPropertyNotifications();
            }

            DoCalculation();
            // The change notification names only the edited property; the other linked properties
            // are not notified here.
            OnPropertyChanged(GetPropertyInfo(propertySelector).Name);
        }
        #endregion Backing fields
        #region LoadClass
        [Localization("ModelPropertyDescription_LoadClass")]
        public ReducedOverLoadClassType LoadClass { get; set; }
        #endregion LoadClass

        #region SimulationTypes

        /// <summary>
        /// Does nothing when the type is unchanged, so existing notifications and values survive a
        /// repeated selection.
        /// </summary>
        internal void SetSimulationType(SimulationType type) {
            if (simulationType != type) {
                ClearNotifications();
                simulationType = type;

                EventAggregator.Instance.Publish(new SimulationTypeChanged(simulationType ==
                                                                           SimulationType.BasedOnLoadClass));

                // The calculator is replaced directly, without SetCalculator; the setter call at
                // the end of the Init method is what runs the calculation.
                calculator = new CurrentLimitingCalculator();
                if (simulationType == SimulationType.BasedOnLoadClass)
                    InitLoadCLassSimulation();
                else
                    InitLoadTypeSimulation();
            }
        }

        private void InitLoadCLassSimulation() {
            // Both simulation types start from the predefined load of type None.
            Load = Load.PredefinedLoadTypes.Single(s => s.LoadType == LoadType.None);

            LoadClass = ReducedOverLoadClassType.Class_NotApplicable;
            Load.ClearNotifications();
            // With the class just set to not applicable this yields the class 10A default.
            realStartingTimeFromUser = getDefaultValueForRealStartingTime();

            // Goes through the property setter, which clears related notifications and calculates;
            // in load-class mode the default is 4.
            SOSTRelStartingCurrent = GetDefaultValueForRelStartingCurrent();
        }

        private void InitLoadTypeSimulation() {
            Load = Load.PredefinedLoadTypes.Single(s => s.LoadType == LoadType.None);
            // A load class left from the load-class simulation would still limit the thermal check.
            LoadClass = ReducedOverLoadClassType.Class_NotApplicable;

            // Fixed default of 4, set through the setter so that a calculation follows.
            SOSTRelStartingCurrent = 4;
        }

        /// <summary>
        /// Republishes the current simulation type, unlike SetSimulationType letting the caller
        /// decide whether a notification is shown.
        /// </summary>
        public void InvokeSimulationTypeChangedHandlers(bool showNotification) {
            EventAggregator.Instance.Publish(new SimulationTypeChanged(simulationType ==
                                                                       SimulationType.BasedOnLoadClass, showNotification));
        }

        /// <summary>
        /// Has an event-handler signature; it ignores its arguments and publishes this model.
        /// </summary>
        public void PublishSimulationDetailsForDataQuality(object o, EventArgs args) {
            EventAggregator.Instance.Publish(new SimulationHappened(this));
        }

        public double getDefaultValueForRealStartingTime() {
            // Maps the load class to its default starting time in seconds, e.g. Class_20E gives
            // 20; not applicable uses the 10A value, and any other class uses the attribute
            // default.
            return LoadClass switch {
                ReducedOverLoadClassType.Class_NotApplicable => defaultStartingTimeClass10A,
                ReducedOverLoadClassType.Class_10A => defaultStartingTimeClass10A,
                ReducedOverLoadClassType.Class_10E => defaultStartingTimeClass10E,
                ReducedOverLoadClassType.Class_20E => defaultStartingTimeClass20E,
                ReducedOverLoadClassType.Class_30E => defaultStartingTimeClass30E,
                _ => GetDefault(x  => x.RealStartingTimeFromUser),
            };
        }

        #endregion SimulationTypes
        #region Calculation

        /// <summary>
        /// These three properties read the latest result without a null check, so they need a
        /// calculation to have run.
        /// </summary>
        public Curve SOSTCurrentOverSpeedCurve => calculator.Result.SOSTCurrentOverSpeedCurve;

        public Curve SOSTTorqueOverSpeedCurve => calculator.Result.SOSTTorqueOverSpeedCurve;

        public List<double> TimeValues => calculator.Result.TimeValues;

        public IEnumerable<CurvePoint> SOSTCurrentOverSpeedCurvePartUsedInThermalValidation {
            get {
                // Read once before filtering, because the property reruns curve lookups on every
                // access.
                var operationalRatedSpeed = RatedSpeedOperational;
                // Keeps points with speed above 0 up to the operating speed.
                return SOSTCurrentOverSpeedCurve.Points
                    .Where(p => p.XValue <= operationalRatedSpeed && p.XValue > 0);
            }
        }

        public void SetCalculator(Calculator calculatorValue) {
            ClearNotifications();
            calculator = calculatorValue;
            // The exact runtime type is compared, so a class derived from
            // CurrentLimitingCalculator takes the other branch.
            if (calculatorValue.GetType() == typeof(CurrentLimitingCalculator)) {
                sostRelStartingCurrent = GetDefaultValueForRelStartingCurrent();
                sostRelStartingVoltage = double.NaN;
            }
            else {
                // Voltage mode restores the attribute defaults for starting time and voltage and
                // drops the stored current.
                startingTime = GetDefault(x => x.StartingTime);
                sostRelStartingVoltage = GetDefault(x => x.SOSTRelStartingVoltage);
                sostRelStartingCurrent = double.NaN;
            }
            // Defaults are set first because the torque check, plausibility check and calculation
            // all read them.
            CheckLoadTorqueAtRatedSpeed();

            PlausibilityCheck();

            DoCalculation();
            //change the labels for sostRelStartingCurrent and sostRelStartingVoltage
            OnPropertyChanged(nameof(CalculatorType));
        }

        #endregion Calculation
        #region ctor

        public CalculationModel(MetricSystem metric) {
            // The load, motor, supply and environment must exist before SetCalculator, which reads
            // them to compute defaults and limits.
            Load = new Load(Load.PredefinedLoadTypes.Single(s => s.LoadType == LoadType.None), false);
            Load.ChangeMetric(metric);

            Motor = new Motor(metric);
            Supply = new Supply(metric);
            EnvironmentalCondition = new EnvironmentalCondition(metric);

            LoadClass = ReducedOverLoadClassType.Class_NotApplicable;

            Metric = metric;

            // Must be set before SetCalculator, because GetDefaultValueForRelStartingCurrent
            // branches on it.
            simulationType = SimulationType.BasedOnLoadType;

            SetCalculator(new CurrentLimitingCalculator());
        }
        #endregion
        #region methods

        public void CalibrateCalculationWith(SoftStarter starter) {
            calculator.Calibrate(this, starter);
        }

        private double GetDefaultValueForRelStartingCurrent() {
            // Load-class simulation always starts at 4 times rated current.
            if (simulationType == SimulationType.BasedOnLoadClass) {
                return 4;
            }

            var defaultCurrentFactor = GetDefault(x => x.SOSTRelStartingCurrent);
            // A default above what the motor draws direct-on-line is replaced by 80 % of its
            // factor, raised to the lower limit if needed; e.g. with a default of 4 and factor 3
            // this gives 2.4.
            if (Motor.DOLStartingCurrentFactor < GetDefault(x => x.SOSTRelStartingCurrent)) {
                defaultCurrentFactor = 0.8 * Motor.DOLStartingCurrentFactor;
                if (defaultCurrentFactor< GetLowerLimit(x => x.SOSTRelStartingCurrent)) {
                    defaultCurrentFactor = GetLowerLimit(x => x.SOSTRelStartingCurrent);
                }
            }
            return defaultCurrentFactor;
        }

        private void ResetCalculatorIfNotificationExists() {
            string[] notificationIds = {NotificationMessage.ValueIsRequiredNotificationId
                , NotificationMessage.ValueOutOfRangeNotificationId};

            // Looks for any required or out-of-range notification outside the plausibility field;
            // plausibility notifications alone don't trigger a reset.
            bool notificationShouldBeRemoved = this.NotificationMessages.Any(s =>
                notificationIds.Any(k => k == s.NotificationId && PlausibilityDescriptionText != s.FieldId));
            if (notificationShouldBeRemoved) {
                // Rebuilding the same calculator type through SetCalculator clears all
                // notifications and restores default settings; type None is left as it is.
                switch (calculator.Type) {
                    case CalculatorType.CurrentLimiting:
                        SetCalculator(new CurrentLimitingCalculator());
                        break;
                    case CalculatorType.VoltageRamp:
                        SetCalculator(new VoltageRampCalculator());
                        break;
                    case CalculatorType.None:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("");
                }
            }

        }

        public void SetServiceFactor(double serviceFactor) {
            // Unchanged values return early, so no check or calculation runs.
            if (Motor.ServiceFactor.Equals(serviceFactor)) {
                return;
            }
            Motor.ServiceFactor = serviceFactor;
            CheckLoadTorqueAtRatedSpeed();

            PlausibilityCheck();
            DoCalculation();
        }

        public void SetMotor(Motor selectedMotor) {
            if (selectedMotor == null) {
                throw new ArgumentNullException(nameof(selectedMotor));
            }
            if (Motor.Equals(selectedMotor)) {
                return;
            }
            relStartingCurrentIsAdjustedManualy = false;
            // Runs before the motor data change, so defaults restored here are replaced just below
            // for current-limiting mode.
            ResetCalculatorIfNotificationExists();

            IsMotorOrLoadChanged = true;
            // IsMotorOrLoadChanged stays true until the DoCalculation at the end has run.
            Motor.CopyFrom(selectedMotor);
            if (calculator.Type == CalculatorType.CurrentLimiting) {
                // Only current-limiting mode recomputes its default from the new motor; a
                // voltage-ramp setting is kept.
                sostRelStartingCurrent = GetDefaultValueForRelStartingCurrent();
                sostRelStartingVoltage = double.NaN;
            }
            
            CheckLoadTorqueAtRatedSpeed();
            PlausibilityCheck();
            DoCalculation();
        }

        

        public void SetLoad(Load selectedLoad) {
            if (selectedLoad == null) {
                throw new ArgumentNullException(nameof(selectedLoad));
            }

            // Equal loads return early, leaving manual settings untouched.
            if (Load.Equals(selectedLoad)) {
                return;
            }
            relStartingCurrentIsAdjustedManualy = false;
            ResetCalculatorIfNotificationExists();
            IsMotorOrLoadChanged = true;

            if (calculator.Type == CalculatorType.CurrentLimiting)
            {
                // The default is computed before the new load is assigned; it depends only on
                // motor data and this model's limits.
                sostRelStartingCurrent = GetDefaultValueForRelStartingCurrent();
                sostRelStartingVoltage = double.NaN;
            }


            // Stores the caller's instance, not a copy, so later changes to it act on this model.
            Load = selectedLoad;
            CheckLoadTorqueAtRatedSpeed();

            PlausibilityCheck();
            DoCalculation();
        }

        /// <summary>
        /// If the torque at rated speed is not manualy set, then auto-checks and adjust the torque at rated speed
        /// </summary>
        private void CheckLoadTorqueAtRatedSpeed() {
            // User-defined loads keep their entered torque; only predefined loads are corrected.
            if (Load.IsUserDefined) {
                return;
            }

            double upperLimit =
                this.GetUpperLimit(s => s.TorqueAtRatedSpeedPercentage);
            // An out-of-range value in either direction is replaced by the upper limit, rounded to
            // two decimals and floored, e.g. 249.996 rounds to 250.00 and stays 250.
            if (this.TorqueAtRatedSpeedPercentage > upperLimit ||  this.TorqueAtRatedSpeedPercentage < 
                this.GetLowerLimit(cm=>cm.TorqueAtRatedSpeedPercentage)) {
                this.Load.TorqueAtRatedSpeed = Math.Floor(
                    Math.Round(upperLimit, 2, MidpointRounding.AwayFromZero));
            }
        }


        private bool PlausibilityCheck() {
            // Previous plausibility notifications are removed first, so only the current state is
            // reported.
            ResetPlausibility();

            //// If parameters are not in valid range then skip additional checks
            if (Load.HasNotifications || Motor.HasNotifications) {
                return false;
            }
            // The checks short-circuit, so at most one plausibility notification is added, for the
            // first check that fails.
            return IsGearRatioValid() && IsLoadRatedPowerValid() && IsAbsLoadTorqueAtRatedValueValid();
        }

        private bool IsGearRatioValid() {
            // The limits come from the GearRatio metric attributes through the base class.
            double lowerLimit = GetLowerLimit(s => s.GearRatio);
            double upperLimit = GetUpperLimit(s => s.GearRatio);
            if (GearRatio < lowerLimit) {
                AddNotification(NotificationMessage.GearRatioIsTooSmall(PlausibilityDescriptionText,
                    lowerLimit.ToStringCultureSpecific(), upperLimit.ToStringCultureSpecific()));
                return false;
            }
            if (GearRatio > upperLimit) {
                AddNotification(NotificationMessage.GearRatioIsTooBig(PlausibilityDescriptionText,
                    lowerLimit.ToStringCultureSpecific(), upperLimit.ToStringCultureSpecific()));
                return false;
            }
            return true;
        }

        private bool IsLoadRatedPowerValid() {
            // The load may use the motor's rated power scaled by its service factor, e.g. 10 kW at
            // 1.15 allows 11.5 kW.
            double motorPowerLimit = (Motor.GetValueInMetric(s => s.RatedPower) * Motor.ServiceFactor);
            if (Load.GetScaledValue(s => s.RatedPower) > motorPowerLimit) {
                string motorPowerLimitString = motorPowerLimit.ToStringCultureSpecific();
                string powerUnitString = Load.GetUnit(s => s.RatedPower);
                AddNotification(NotificationMessage.LoadRatedPowerInconsistent(PlausibilityDescriptionText,
                    motorPowerLimitString, powerUnitString));
                return false;
            }
            return true;
        }

        private bool IsAbsLoadTorqueAtRatedValueValid() {
            int scale = Load.GetScale(s => s.AbsTorqueAtRatedSpeed);
            // Lower bound is 0.5 % of rated torque at the load side, rounded up at the display
            // scale, e.g. ratio 2, 100 Nm and factor 1 give 1.
            double lowerLimit =
                (GearRatio * (Motor.GetValueInMetric(s => s.RatedTorque))*0.005 * Load.TorqueScaleFactor).CeilingIn(scale);
            // Upper bound is the maximum operational torque at the load side, rounded down, e.g.
            // ratio 2 and 250 Nm give 500.
            double upperLimit =
                (GearRatio * GetValueInMetric(m => m.MaxTorqueOperational) * Load.TorqueScaleFactor).FloorIn(
                    scale);
            double loadTorque = Load.GetScaledValue(s => s.AbsTorqueAtRatedSpeed);
            if ((loadTorque < lowerLimit) || (loadTorque > upperLimit)) {
                string loadTorqueUnitString = Load.GetUnit(s => s.AbsTorqueAtRatedSpeed);
                string upperLimitString = upperLimit.ToStringCultureSpecific();
                string lowerLimitString = lowerLimit.ToStringCultureSpecific();

                var notification = NotificationMessage.LoadAbsTorqueAtRatedSpeedInconsistent(
                    PlausibilityDescriptionText, lowerLimitString, upperLimitString, loadTorqueUnitString);
                AddNotification(notification);

                return false;
            }
            return true;
        }

        private void ResetPlausibility() {
            // The four plausibility notification ids are each removed only for the shared
            // plausibility field id.
            RemoveNotification(NotificationMessage.GearRatioIsTooSmallNotificationId, PlausibilityDescriptionText);
            RemoveNotification(NotificationMessage.GearRatioIsTooBigNotificationId, PlausibilityDescriptionText);
            RemoveNotification(NotificationMessage.LoadRatedPowerInconsistentNotificationId, PlausibilityDescriptionText);
            RemoveNotification(NotificationMessage.LoadAbsTorqueAtRatedSpeedInconsistentNotificationId,
                PlausibilityDescriptionText);
        }

        private void DoCalculation() {
            // A call during a running calculation is skipped, so nested setter calls from the
            // calculator do not recurse.
            if (calculator != null && !isCalculating) {
                isCalculating = true;
                calculator.Calculate(this);
                isCalculating = false;

                // Raised after the guard is cleared, so handlers may trigger a new calculation.
                CalculationHappened?.Invoke(this, new EventArgs());
                IsMotorOrLoadChanged = false;
            }
        }

        private void PropertyChangeHandler(object o, System.ComponentModel.PropertyChangedEventArgs args) {
        }


        /// <summary>
        /// Raises the event without calculating, for callers that only need listeners to refresh.
        /// </summary>
        internal void InvokeCalculationHappenedHandlers() {
            CalculationHappened?.Invoke(this, new EventArgs());
        }

        public void GenerateLoadTorqueCurve(AddDataPointToSeries addPointAction) {

            // A load without a torque curve adds no points.
            if(Load.DOLTorqueOverSpeedCurve== null)
            {
                return;
            }
            foreach (var point in Load.DOLTorqueOverSpeedCurve.Points) {
                    // Load curve values are percentages: speed relative to operating speed and
                    // torque relative to operating torque, e.g. (50, 80) with 1480 rpm, 100 Nm and
                    // factor 1 gives (740, 80).
                    addPointAction(point.XValue*(RatedSpeedOperational/100),
                    point.YValue * Load.TorqueScaleFactor *(RatedTorqueOperational / 100),false,false,"");
            }
        }

        public void GenerateSOSTTorqueOverSpeedCurve(AddDataPointToSeries addPointAction)
        {
            // The null check is on the result curve, but the plotted points come from the
            // calculator's smoothed torque curve.
            if (SOSTTorqueOverSpeedCurve == null)
            {
                return;
            }
            foreach (var point in calculator.GetSmoothedTorqueCurve().Points)
            {
                addPointAction(point.XValue, point.YValue, false, false, "");
            }
        }


        public void GenerateSOSTCurrentOverSpeedCurve(AddDataPointToSeries addPointAction, string alternativeCurrentValue = "") {
            bool maxCurrentPointMarked = false;
            // An empty curve adds no points.
            if (SOSTCurrentOverSpeedCurve.Points.Any()) {
                var maxCurrentPoint = SOSTCurrentOverSpeedCurve.MaxYPoint;
                bool isVoltageRamp = CalculatorType == CalculatorType.VoltageRamp;
                int scale = GetScale(s => s.SOSTAbsStartingCurrent);
                var unit = GetUnit(s => s.SOSTAbsStartingCurrent);


                foreach (var point in SOSTCurrentOverSpeedCurve.Points) {
                    // In voltage-ramp mode the first point equal to the maximum current is marked
                    // and labelled once; later equal points are added plainly.
                    if (isVoltageRamp && CurvePoint.AreEqual(point, maxCurrentPoint) && !maxCurrentPointMarked) {
                        maxCurrentPointMarked = true;
                        string numericValueString = Math.Round(maxCurrentPoint.YValue, scale, MidpointRounding.AwayFromZero).ToStringCultureSpecific();
                        // The label is the rounded value and unit, e.g. 312.456 at scale 1 gives
                        // 312.5 and the unit, unless the caller supplies alternative text.
                        string val = alternativeCurrentValue == "" ? string.Join(" ", numericValueString, unit) : alternativeCurrentValue;
                        addPointAction(maxCurrentPoint.XValue, maxCurrentPoint.YValue, true, true, val);
                    }
                    else {
                        addPointAction(point.XValue, point.YValue, false, false, "");
                    }
                }
            }
        }

        private void RemoveRelatedPropertyNotifications() {
            // Notifications are keyed by field description, so each linked starting property is
            // cleared separately; the read-only absolute voltage is not in the list.
            RemoveNotification(NotificationMessage.ValueOutOfRangeNotificationId,
                GetDescription(x  => x.SOSTRelStartingCurrent));
            RemoveNotification(NotificationMessage.ValueOutOfRangeNotificationId,
                GetDescription(x  => x.SOSTAbsStartingCurrent));
            RemoveNotification(NotificationMessage.ValueOutOfRangeNotificationId,
                GetDescription(x  =>  x.SOSTRelStartingTorque));
            RemoveNotification(NotificationMessage.ValueOutOfRangeNotificationId,
                GetDescription(x  => x.SOSTAbsStartingTorque));
            RemoveNotification(NotificationMessage.ValueOutOfRangeNotificationId,
                GetDescription(x  => x.SOSTRelStartingVoltage));

            RemoveNotification(NotificationMessage.ValueIsRequiredNotificationId,
                GetDescription(x  => x.SOSTRelStartingCurrent));
            RemoveNotification(NotificationMessage.ValueIsRequiredNotificationId,
                GetDescription(x  => x.SOSTAbsStartingCurrent));
            RemoveNotification(NotificationMessage.ValueIsRequiredNotificationId,
                GetDescription(x  => x.SOSTRelStartingTorque));
            RemoveNotification(NotificationMessage.ValueIsRequiredNotificationId,
                GetDescription(x  => x.SOSTAbsStartingTorque));
            RemoveNotification(NotificationMessage.ValueIsRequiredNotificationId,
                GetDescription(x  => x.SOSTRelStartingVoltage));
        }

        public void RemoveNotifications() {
            // Removes only the auto-adjusted current notification with an empty field id.
            RemoveNotification(NotificationMessage.RelStartingCurrentAutoAdjustedNotificationId,"");
        }


        [MetricDefinition(MetricSystem.SI, "Nm", 0.01, 10000, 0.01, MetricConversionConstants.LbftToNm)]
        [MetricDefinition(MetricSystem.ASMS, "lb-ft", 0.007, 7375, 0.007, MetricConversionConstants.NmToLbft)]
        [Precision(1, ValueSign.Unsigned)]
        public double RatedTorqueOperational {
            get {
                // Predefined loads give torque as a percentage of motor rated torque, e.g. 80 % of
                // 100 Nm is 80 Nm; user-defined loads give net torque, divided by the gear ratio
                // to refer it to the motor shaft.
                if (!Load.IsUserDefined) {
                    return (Load.TorqueAtRatedSpeed * Motor.RatedTorque)/100;
                }
                return Load.AbsNetTorqueAtRatedSpeed / GearRatio;
            }
        }


        public double TorqueAtRatedSpeedPercentageScaledToFullCapacity {
            get {
                return TorqueAtRatedSpeedPercentage*Load.TorqueScaleFactor;
            }
        }

        [MetricDefinition(MetricSystem.SI, "%", 100, double.MaxValue, 1.0, 1)]
        [MetricDefinition(MetricSystem.ASMS, "%", 100, double.MaxValue, 1.0, 1)]
        [Localization("LoadTorqueAtRatedSpeed_Description")]
        [Precision(0, ValueSign.Unsigned)]
        public double TorqueAtRatedSpeedPercentage {
            get {
                // Predefined loads return their stored percentage unchanged.
                if (!Load.IsUserDefined) {
                    return Load.TorqueAtRatedSpeed;
                }
                if (double.IsNaN(Motor.RatedPower)) {
                    return double.NaN;
                }
                // Any plausibility notification makes the derived percentage NaN, since its inputs
                // are inconsistent.
                if (NotificationMessages.Any(nm => nm.FieldId == PlausibilityDescriptionText)) {
                    return double.NaN;
                }
                var val = 100 * RatedTorqueOperational / Motor.RatedTorque;
                // Values above 100 are floored, and values up to 1, including NaN, become 1; e.g.
                // 123.7 gives 123, 55.5 stays, 0.4 gives 1.
                return val > 100 ? Math.Floor(val) : val > 1 ? val : 1;
            }
        }

        [Precision(2, ValueSign.Unsigned)]
        public double RatedSpeedOperational {
            get {
                // Finds where the motor's direct-on-line torque meets the load torque: at or below
                // rated torque, within nine digits, the first crossing at or above rated speed,
                // otherwise the last one below it; 0 if none is found.
                if (RatedTorqueOperational <= Motor.RatedTorque ||
                    RatedTorqueOperational.IsEqualTo(Motor.RatedTorque, 9)) {
                    return Motor.DOLTorqueOverSpeedCurve.GetXValues(RatedTorqueOperational)
                        .FirstOrDefault(s => s >= Motor.RatedSpeed || s.IsEqualTo(Motor.RatedSpeed, 9));
                }
                return Motor.DOLTorqueOverSpeedCurve.GetXValues(RatedTorqueOperational)
                    .LastOrDefault(s => s < Motor.RatedSpeed);
            }
        }

        [Precision(2, ValueSign.Unsigned)]
        public double RatedCurrentOperational {
            get {
                // Direct-on-line current at the operating speed found above.
                return Motor.DOLCurrentOverSpeedCurve.GetYValue(RatedSpeedOperational);
            }
        }

        [MetricDefinition(MetricSystem.SI, "", double.NaN, 3599, 0.0212, 1)]
        [MetricDefinition(MetricSystem.ASMS, "", double.NaN, 3599, 0.0212, 1)]
        public double GearRatio {
            get {
                // Needs a positive load speed; otherwise the ratio is 1, e.g. 1480 / 740 gives 2.
                if (!(Load.RatedSpeed).Equals(double.NaN) && Load.RatedSpeed > 0) {
                    return Motor.RatedSpeed / Load.RatedSpeed;
                }
                return 1;
            }
        }

        public double SumCoefficient {
            get {
                // Multiplies the inertia by 2π/60, the factor between revolutions per minute and
                // radians per second.
                return  MomentOfInertiaOperational * 2 * Math.PI / 60;
            }
        }

        public double MomentOfInertiaOperational {
            get {
                // Load inertia reflected through the gearing plus the motor's own, e.g. 8 / 2² +
                // 0.5 = 2.5.
                return Load.MomentOfInertia / Math.Pow(GearRatio, 2) + Motor.MomentOfInertia;
            }
        }

        public double VoltageGradient {
            get {
                // Example: 400 V supply, start at 200 V, 10 s ramp gives 20 V/s; a starting time
                // of 0 gives infinity.
                return  (Supply.Voltage - SOSTAbsStartingVoltage) / StartingTime;
            }
        }
        #region RealStartingTime

        [Localization("ApplicationParameters_RealStartingTime_Description")]
        [MetricDefinition(MetricSystem.SI, "s", 10, 360, 0.01, 1)]
        [MetricDefinition(MetricSystem.ASMS, "s", 10, 360, 0.01, 1)]
        [Precision(2, ValueSign.Unsigned)]
        public double RealStartingTimeFromUser {
            get {
                return realStartingTimeFromUser;
            }
            set {
                // Like StartingTime, each assignment recalculates.
                SetField(ref realStartingTimeFromUser, value);
                DoCalculation();
            }
        }

        #endregion RealStartingTime

        #region LoadClass
        public void SetLoadClass(ReducedOverLoadClassType selectedLoadClass) {
            LoadClass = selectedLoadClass;
            if (LoadClass == ReducedOverLoadClassType.Class_NotApplicable) {
                // Not applicable counts as missing, so a required-value notification is shown
                // until a real class is chosen.
                AddNotification(NotificationMessage.ValueIsRequired(GetDescription<ReducedOverLoadClassType>(s=>s.LoadClass)));
            }
            else {
                RemoveNotification(NotificationMessage.ValueIsRequiredNotificationId,GetDescription<ReducedOverLoadClassType>(s=>s.LoadClass));
            }
            // Written to the field directly, without notification, before the starting time
            // default for the class is applied.
            sostRelStartingCurrent=4;
            UpdateProperty(x=>x.RealStartingTimeFromUser, getDefaultValueForRealStartingTime());


        }
        #endregion LoadClass

        public override double GetScaledValue(
            System.Linq.Expressions.Expression<Func<CalculationModel, double>> propertySelector) {
            switch (GetPropertyInfo(propertySelector).Name) {
                case nameof(RatedCurrentOperational):
                    // The 10 s class 10E constant serves here as a 10 A threshold: below 10 two
                    // decimals, below 100 one, else none, e.g. 7.456 gives 7.46, 45.67 gives 45.7,
                    // 312.5 gives 313.
                    if (RatedCurrentOperational < defaultStartingTimeClass10E)
                    {
                        return Math.Round(RatedCurrentOperational, 2, MidpointRounding.AwayFromZero);
                    }
                    else if (RatedCurrentOperational < 100)
                    {
                        return Math.Round(RatedCurrentOperational, 1, MidpointRounding.AwayFromZero);
                    }else
                    return Math.Round(RatedCurrentOperational, 0, MidpointRounding.AwayFromZero);
                case nameof(RealStartingTime):
                    // Very short times keep two decimals so they don't round to zero, e.g. 0.046
                    // gives 0.05.
                    if (RealStartingTime <= 0.05) {
                        return Math.Round(RealStartingTime, 2, MidpointRounding.AwayFromZero);
                    }
                    return Math.Round(RealStartingTime, 1, MidpointRounding.AwayFromZero);
                default:
                    return base.GetScaledValue(propertySelector);
            }
        }
    }

    #endregion methods
}
