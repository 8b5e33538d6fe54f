/*
 * Runs a list of soft starters through an injected chain of filters, using the calculation model
 * and this object's duty-cycle and additional-function settings, then picks one device as the
 * selection. Property-change and calculation events from the calculation model and its
 * environment, motor and load parts set an isModelChanged flag. Filter clears that flag after a
 * full pass, so repeated calls with no change only recheck the 3RW30 warning. When nothing passes,
 * a coarse-to-fine search raises the model's relative starting current until the chain yields a
 * device. OnPeriod and MinimumStartsPerHour limit each other through the minimum on-phase, which
 * is ramp-up plus ramp-down time. After deserialization the filter list and maximizer are null
 * until UpdateFilterList and UpdateMaximizer supply them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model.SoftStarterFilter;
using RALRANOR_3RW.Presenter.Events;
using System.Runtime.Serialization;

namespace RALRANOR_3RW.Model
{
    [Serializable]
    public class SoftStarterFilterer : ModelBase<SoftStarterFilterer>
    {
        /// <summary>
        /// The calculation model serves three roles here: it supplies starting time, the current
        /// curve and scaled values; it raises the events subscribed in EventSubs; and it is the
        /// target of relative-starting-current updates.
        /// </summary>
        private readonly CalculationModel calculationModel;
        /// <summary>
        /// Holds the last MotorOverloadProtection state handled by
        /// CheckForChangeInMotorOverloadProtection, so that method reacts only to transitions.
        /// </summary>
        private bool motorOverLoadProtectionIsOn = false;
        /// <summary>
        /// Set true when protection is switched on and false when a calculation reports a motor or
        /// load change. Restoring the remembered current on switch-off happens only while this is
        /// true.
        /// </summary>
        private bool canUndoCurrentAdjustment = true;
        /// <summary>
        /// The scaled SOSTRelStartingCurrent captured at the moment protection was switched on.
        /// </summary>
        private double currentLimitBeforeCurrentLimitAdjustment;
        [NonSerialized]
        private ISoftStarterFilter[] filterList;
        /// <summary>
        /// True while AdjustRelStartingCurrentToFilterAtleastOneStarter runs. Filter checks it so
        /// that the nested Filter calls triggered by each current update do not start a second
        /// search.
        /// </summary>
        public bool IsAdjustingRelStartingCurrent { get; internal set; } = false;
        /// <summary>
        /// EventSubs runs before the property setters, so the later assignments already mark the
        /// model changed. Disabling the minimum-starts option pushes the defaults through
        /// UpdateProperty, and the direct field assignments that follow set the same defaults
        /// again.
        /// </summary>
        public SoftStarterFilterer(CalculationModel model, ISoftStarterFilter[] filters, ISoftStarterStartsMaximizer startsMaximizer)
        {
            calculationModel = model;
            EventSubs();
            IsMinimumStartsPerHourEnabled = false;
            onPeriod = GetDefault(s => s.OnPeriod);
            minimumStartsPerHour = GetDefault(k => k.MinimumStartsPerHour);
            AdditionalFunctions = new AdditionalFunctions();
            FilteredSoftStarters = new List<SoftStarter>();
            filterList = filters;
            numOfStartsMaximizer = startsMaximizer;
        }
        /// <summary>
        /// Deserialization does not run the constructor, so EventSubs is called here to re-attach
        /// handlers. SubscribeToLanguageChange is not part of EventSubs and must be called
        /// separately in both cases.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            EventSubs();
        }
        /// <summary>
        /// Forwards the calculated starting time. It can be NaN, which RampDownTime, the limit
        /// helpers and ModelStateIsNotValid all test for.
        /// </summary>
        [Precision(2, ValueSign.Unsigned)]
        public double RampUpTime
        {
            get
            {
                return calculationModel.RealStartingTime;
            }
        }
        /// <summary>
        /// Returns text only when the selected device's maximum current is below the peak of the
        /// current-over-speed curve, meaning the device would cap that curve. For example, a
        /// maximum of 50 with a curve peak of 62 gives "50 A", while a maximum of 70 gives an empty
        /// string. The curve must contain at least one point, or Max throws.
        /// </summary>
        public string MaxCurrentLimitOfSelectedSoftStarter
        {
            get
            {
                if (SelectedSoftStarter == null)
                {
                    return "";
                }

                if (SelectedSoftStarter.MaxCurrentValue < calculationModel.SOSTCurrentOverSpeedCurve.Points.Max(p => p.YValue))
                {
                    return String.Join(" ", SelectedSoftStarter.MaxCurrentValue.ToStringCultureSpecific(), "A");
                }
                return "";
            }
        }

        public List<SoftStarter> FilteredSoftStarters { get; private set; }
        SoftStarter selectedSoftStarter;
        /// <summary>
        /// Every assignment, including null, re-runs the 3RW30 check, and that check reads
        /// FilteredSoftStarters. Filter therefore clears or fills the list before it assigns the
        /// selection.
        /// </summary>
        public SoftStarter SelectedSoftStarter
        {
            get
            {
                return selectedSoftStarter;
            }
            set
            {
                selectedSoftStarter = value;
                Check3RW30DeviceProtectionAndWarn();
            }
        }
        AdditionalFunctions additional;
        public AdditionalFunctions AdditionalFunctions
        {
            get
            {
                return additional;
            }
            set
            {
                SetField(ref additional, value);
            }
        }
        bool isMinimumStartsPerHourEnabled;
        public bool IsMinimumStartsPerHourEnabled
        {
            get
            {
                return isMinimumStartsPerHourEnabled;
            }
            // Disabling the option resets both duty-cycle inputs to their defaults before the flag
            // is stored. Enabling it leaves the current values untouched.
            set
            {
                if (!value)
                {
                    UpdateProperty(f => f.OnPeriod, GetDefault(f => f.OnPeriod));
                    UpdateProperty(f => f.MinimumStartsPerHour, GetDefault(f => f.MinimumStartsPerHour));
                }
                isMinimumStartsPerHourEnabled = value;
            }
        }
        /// <summary>
        /// Stops OnPeriod and MinimumStartsPerHour from re-pushing each other endlessly. Each
        /// setter re-applies the other's current value so it is validated against limits that
        /// depend on the value just changed, and this flag stops the second setter from bouncing
        /// back.
        /// </summary>
        bool isReevaluating = false;
        double minimumStartsPerHour;
        [MetricDefinition(MetricSystem.SI, "", 1, 200, 1, 1)]
        [MetricDefinition(MetricSystem.ASMS, "", 1, 200, 1, 1)]
        [Localization("ModelPropertyDescription_NumberOfStartsPerHour")]
        [Precision(0, ValueSign.Unsigned)]
        public double MinimumStartsPerHour
        {
            get
            {
                return minimumStartsPerHour;
            }
            private set
            {
                SetField(ref minimumStartsPerHour, value);
                // The partner is re-pushed only when the new value is itself valid, so an
                // out-of-range entry leaves the partner's validation as it was.
                if (!isReevaluating)
                {
                    if (!IsInvalid(_ => _.MinimumStartsPerHour))
                    {
                        isReevaluating = true;
                        UpdateProperty(f => f.OnPeriod, onPeriod);
                        isReevaluating = false;
                    }
                }
            }
        }
        double onPeriod;
        const double defaultValue = 50;
        [MetricDefinition(MetricSystem.SI, "%", 50, 100, 1, 1)]
        [MetricDefinition(MetricSystem.ASMS, "%", 50, 100, 1, 1)]
        [Localization("ModelPropertyDescription_OnPeriod")]
        [Precision(0, ValueSign.Unsigned)]
        public double OnPeriod
        {
            get
            {
                return onPeriod;
            }
            private set
            {
                SetField(ref onPeriod, value);
                if (!isReevaluating)
                {
                    if (!IsInvalid(_ => _.OnPeriod))
                    {
                        isReevaluating = true;
                        UpdateProperty(f => f.MinimumStartsPerHour, minimumStartsPerHour);
                        isReevaluating = false;
                    }
                }
            }
        }

        const int maxValue = 100;

        [NonSerialized]
        private ISoftStarterStartsMaximizer numOfStartsMaximizer;

        /// <summary>
        /// Only MinimumStartsPerHour gets a dynamic upper limit, matched by property name. Every
        /// other property falls back to the metric-definition limit.
        /// </summary>
        public override double GetUpperLimit<TValue>(Expression<Func<SoftStarterFilterer, TValue>> selector)
        {
            if (GetPropertyInfo(selector).Name == "MinimumStartsPerHour")
            {
                return UpperLimitForMinimumStartsPerHour();
            }
            return base.GetUpperLimit(selector);
        }

        /// <summary>
        /// Only OnPeriod gets a dynamic lower limit. Every other property uses the base lower
        /// limit.
        /// </summary>
        public override double GetLowerLimit<TValue>(Expression<Func<SoftStarterFilterer, TValue>> selector)
        {
            if (GetPropertyInfo(selector).Name == "OnPeriod")
            {
                return LowerLimitForOnPeriod();
            }
            return base.GetLowerLimit(selector);
        }
        /// <summary>
        /// Returns the smaller of the metric limit and the computed maximum, where NaN means there
        /// is no computed bound. For example, a metric limit of 200 and a computed value of 180
        /// give 180.
        /// </summary>
        private double UpperLimitForMinimumStartsPerHour()
        {
            double upperLimitDerivedFromMetricDefinition = base.GetUpperLimit(x => x.MinimumStartsPerHour);
            double maxPossibleStartsPerHour = MaxPossibleStartsPerHourAt();
            if (!double.IsNaN(maxPossibleStartsPerHour) && upperLimitDerivedFromMetricDefinition > maxPossibleStartsPerHour)
            {
                return maxPossibleStartsPerHour;
            }
            return upperLimitDerivedFromMetricDefinition;
        }

        /// <summary>
        /// CoastDown gives 0. ReverseBraking gives ramp-up time plus stabilizingTime, or 0 when
        /// ramp-up is NaN; with a 5.3 s ramp-up and the default stabilizingTime of 2 this gives 7.3
        /// s. Any other mode uses the entered AdditionalFunctions.RampDownTime.
        /// </summary>
        [Precision(2, ValueSign.Unsigned)]
        public double RampDownTime
        {
            get
            {
                if (additional.StoppingMode == StoppingMode.CoastDown)
                {
                    return 0;
                }
                if (additional.StoppingMode == StoppingMode.ReverseBraking)
                {
                    if (double.IsNaN(RampUpTime))
                    {
                        return 0;
                    }
                    return RampUpTime + stabilizingTime;
                }
                return additional.RampDownTime;
            }
        }

        /// <summary>
        /// This field is public, static and writable, so changing it alters the reverse-braking
        /// ramp-down for every instance.
        /// </summary>
        public static double stabilizingTime = 2;

        private const double otherPhasesTime = 0.0;
        /// <summary>
        /// If either ramp is NaN, the sum is NaN, and both callers check for that.
        /// </summary>
        private double MinimumOnPhaseInSeconds()
        {
            return RampUpTime + otherPhasesTime + RampDownTime;
        }

        /// <summary>
        /// Computes the cycle length as onPhase×100/OnPeriod, then fits as many whole cycles into
        /// an hour as possible. For example, a 12 s on-phase at 60 % gives a 20 s cycle and
        /// floor(3600/20) = 180 starts.
        /// </summary>
        private double MaxPossibleStartsPerHourAt()
        {
            double minOnPhase = MinimumOnPhaseInSeconds();
            // The IsRequired check catches an empty OnPeriod before it is used as a divisor. An
            // OnPeriod of 0 yields an infinite cycle, and the check below turns that into NaN.
            if (minOnPhase.Equals(0) || (IsRequired(s => s.OnPeriod) || double.IsNaN(minOnPhase)))
            {
                return double.NaN;
            }

            double minimumCycleLength = (minOnPhase * 100) / OnPeriod;
            // A cycle longer than an hour cannot fit even one start, so NaN is returned and the
            // metric upper limit is left in force.
            if (minimumCycleLength > 3600)
            {
                return double.NaN;
            }
            return Convert.ToInt32(Math.Floor(3600 / minimumCycleLength));
        }

        /// <summary>
        /// Returns the larger of the metric lower limit and the computed minimum, where NaN means
        /// there is no computed bound.
        /// </summary>
        private double LowerLimitForOnPeriod()
        {
            double lowerLimitDerivedFromMetricDefinition = base.GetLowerLimit(x => x.OnPeriod);
            double minPossibleOnPeriod = MinPossibleOnPeriod();
            if (!double.IsNaN(minPossibleOnPeriod) && lowerLimitDerivedFromMetricDefinition < minPossibleOnPeriod)
            {
                return minPossibleOnPeriod;
            }
            return lowerLimitDerivedFromMetricDefinition;
        }

        /// <summary>
        /// Computes the cycle length as 3600/starts, then finds the smallest whole percentage that
        /// fits the on-phase. For example, a 12 s on-phase at 120 starts gives a 30 s cycle and
        /// ceil(40) = 40 %, while 20 starts give ceil(6.67) = 7 %.
        /// </summary>
        private double MinPossibleOnPeriod()
        {
            double minOnPhase = MinimumOnPhaseInSeconds();
            if (minOnPhase.Equals(0) || (IsRequired(s => s.MinimumStartsPerHour) || double.IsNaN(minOnPhase)))
            {
                return double.NaN;
            }

            double cycleLength = 3600 / MinimumStartsPerHour;
            // If the on-phase does not fit in one cycle, no on-period works, so NaN is returned
            // and the metric limit stays in force.
            if (cycleLength < minOnPhase)
            {
                return double.NaN; ;
            }
            return Math.Ceiling((minOnPhase * 100) / cycleLength);
        }

        /// <summary>
        /// Any property change on these sources, including this object's own, marks the model
        /// changed. C# events keep duplicate handlers, so each call to this method adds another set
        /// of subscriptions.
        /// </summary>
        private void EventSubs()
        {
            calculationModel.PropertyChanged += PropertyChangeHandler;
            calculationModel.CalculationHappened += CalculationHappenedHandler;
            calculationModel.EnvironmentalCondition.PropertyChanged += PropertyChangeHandler;
            calculationModel.Motor.PropertyChanged += PropertyChangeHandler;
            calculationModel.Load.PropertyChanged += PropertyChangeHandler;
            SubscribeToSimulationTypeChange();
            base.PropertyChanged += PropertyChangeHandler;
        }

        /// <summary>
        /// Removes only the aggregator subscriptions. The handlers attached to calculationModel and
        /// its parts stay in place.
        /// </summary>
        public void Unsubscribe()
        {
            EventAggregator.Instance.Unsubscribe<SimulationTypeChanged>(SimulationTypeChangeHandler);
            EventAggregator.Instance.Unsubscribe<SelectedLanguageChanged>(LanguageChangeHandler);
        }

        /// <summary>
        /// Only marks the model changed, so the next Filter call does a full pass.
        /// PropertyChangeHandler ignores both of its arguments.
        /// </summary>
        private void LanguageChangeHandler(SelectedLanguageChanged obj)
        {
            PropertyChangeHandler(null, null);
        }

        public void SubscribeToSimulationTypeChange()
        {
            EventAggregator.Instance.Subscribe<SimulationTypeChanged>(SimulationTypeChangeHandler);
        }

        public void SubscribeToLanguageChange()
        {
            EventAggregator.Instance.Subscribe<SelectedLanguageChanged>(LanguageChangeHandler);
        }

        /// <summary>
        /// Starts true so that the first Filter call always performs a full pass.
        /// </summary>
        private bool isModelChanged = true;
        /// <summary>
        /// The changed flag is set before the cast, so a sender of another type still forces
        /// re-filtering, and the ignored InvalidCastException has no other effect. A motor or load
        /// change drops the overload-protection notice and blocks the later undo of the current
        /// adjustment.
        /// </summary>
        void CalculationHappenedHandler(object o, EventArgs args)
        {
            isModelChanged = true;
            try
            {
                if (((CalculationModel)o).IsMotorOrLoadChanged)
                {
                    RemoveNotification(NotificationMessage.MotorOverLoadProtectionIsSwitchedOnId);
                    canUndoCurrentAdjustment = false;
                }
            }
            catch (InvalidCastException)
            {
                //ignore exception
            }
        }

        void PropertyChangeHandler(object o, PropertyChangedEventArgs args)
        {
            isModelChanged = true;
        }

        /// <summary>
        /// Leaving load-class simulation only clears the notice. Entering it forces overload
        /// protection on, writing AdditionalFunctions directly, and shows the notice only if
        /// protection was off and ShowNotifications is set.
        /// </summary>
        public void SimulationTypeChangeHandler(SimulationTypeChanged eventData)
        {
            if (!eventData.IsSimulationBasedOnLoadClass)
            {
                RemoveNotification(NotificationMessage.MotorOverLoadProtectionIsSwitchedOnId);
                return;
            }
            if (!additional.MotorOverloadProtection)
            {
                additional.MotorOverloadProtection = true;
                if (eventData.ShowNotifications)
                {
                    AddNotification(NotificationMessage.MotorOverLoadProtectionIsSwitchedOn);
                }
            }
        }

        /// <summary>
        /// The state is invalid when the starting time is NaN or the calculation has errors. The
        /// load-class branch uses the non-short-circuit |, so HasErrors runs even when the time is
        /// NaN; the result is the same in both branches.
        /// </summary>
        bool ModelStateIsNotValid()
        {
            if (calculationModel.simulationType == SimulationType.BasedOnLoadClass)
            {
                return double.IsNaN(calculationModel.RealStartingTime) | calculationModel.HasErrors();

            }
            else
            {
                return double.IsNaN(calculationModel.RealStartingTime) || calculationModel.HasErrors();
            }
        }

        /// <summary>
        /// Any stopping mode other than coast-down needs a ramp-down time that is neither NaN nor
        /// 0. This checks the entered value even for ReverseBraking, where RampDownTime computes
        /// its own. ATEX additionally requires motor overload or thermistor protection.
        /// </summary>
        bool AdditionalFunctionsParameteresAreInvalid()
        {
            bool result = false;
            if (AdditionalFunctions.StoppingMode != StoppingMode.CoastDown)
            {
                result = double.IsNaN(AdditionalFunctions.RampDownTime) || AdditionalFunctions.RampDownTime == 0;
            }
            if (AdditionalFunctions.ATEXCertification)
            {
                if (!AdditionalFunctions.MotorOverloadProtection)
                {
                    if (!AdditionalFunctions.ThermistorMotorProtection)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        void Check3RW30DeviceProtectionAndWarn()
        {
            if (IsRealStartingTimeAboveLimitsFor3RW30)
            {
                AddNotification(NotificationMessage.DeviceProtectionFor3RW30);
            }
            else
            {
                RemoveNotification(NotificationMessage.DeviceProtectionFor3RW30NotificationId);
            }
        }

        /// <summary>
        /// Always clears the auto-adjusted notice first. For example, if protection is switched on
        /// at 3.0, the current later becomes 3.5, and protection is switched off, the current is
        /// restored to 3.0 with a notice. The restore is skipped when the value is already 3.0,
        /// when it was set by hand, or after a motor or load change.
        /// </summary>
        public void CheckForChangeInMotorOverloadProtection()
        {
            RemoveNotification(NotificationMessage.RelStartingCurrentAutoAdjustedNotificationId);
            if (AdditionalFunctions.MotorOverloadProtection == motorOverLoadProtectionIsOn)
            {
                //Nothing to set. exiting
                return;
            }

            if (AdditionalFunctions.MotorOverloadProtection == true)
            {
                motorOverLoadProtectionIsOn = true;
                canUndoCurrentAdjustment = true;
                currentLimitBeforeCurrentLimitAdjustment = calculationModel.GetScaledValue(x => x.SOSTRelStartingCurrent);
            }
            else
            {
                motorOverLoadProtectionIsOn = false;
                if (calculationModel.GetScaledValue(x => x.SOSTRelStartingCurrent) == currentLimitBeforeCurrentLimitAdjustment)
                {
                    //Already adjusted to previous value. exiting          
                    return;
                }
                if (calculationModel.relStartingCurrentIsAdjustedManualy)
                {
                    //Already manually adjusted. exiting
                    return;
                }
                if (!canUndoCurrentAdjustment)
                {
                    //No other function is influencing SOSTRelStartingCurrent. exiting 
                    return;
                }
                calculationModel.UpdateProperty(x => x.SOSTRelStartingCurrent, currentLimitBeforeCurrentLimitAdjustment);
                AddNotification(NotificationMessage.RelStartingCurrentAutoAdjusted);
            }
        }

        /// <summary>
        /// True only for voltage ramp with a 3RW30 selected, a starting time in (10, 20] s, and at
        /// least one device of another family in the filtered list. For example, 15 s or 20 s
        /// qualifies, but exactly 10 s does not.
        /// </summary>
        public bool IsRealStartingTimeAboveLimitsFor3RW30
        {
            get
            {
                if (calculationModel.CalculatorType == CalculatorType.VoltageRamp && SelectedSoftStarter != null)
                {
                    bool is3RW30Selected = (SelectedSoftStarter.Family == SoftStarterFamily._3RW30);
                    bool isStartingTimeIn10To20s = (calculationModel.RealStartingTime > 10) && (calculationModel.RealStartingTime <= 20);
                    bool hasNon3RW30Starter = FilteredSoftStarters.Any(s => s.Family != SoftStarterFamily._3RW30);

                    return is3RW30Selected && isStartingTimeIn10To20s && hasNon3RW30Starter;
                }
                return false;
            }
        }

        /// <summary>
        /// Raises the relative starting current just far enough that at least one device passes the
        /// filter. Each UpdateProperty is expected to re-run the filtering that refills
        /// FilteredSoftStarters. It only does so in current-limiting mode, when not simulating on
        /// a load class, and when the user has not set the value by hand. The flag stops Filter from
        /// starting this search again while it runs.
        /// </summary>
        private bool AdjustRelStartingCurrentToFilterAtleastOneStarter()
        {
            IsAdjustingRelStartingCurrent = true;
            if (calculationModel.simulationType == SimulationType.BasedOnLoadClass)
            {
                IsAdjustingRelStartingCurrent = false;
                return false;
            }
            if (calculationModel.CalculatorType != CalculatorType.CurrentLimiting)
            {
                IsAdjustingRelStartingCurrent = false;
                return false;
            }
            if (calculationModel.relStartingCurrentIsAdjustedManualy)
            {
                IsAdjustingRelStartingCurrent = false;
                return false;
            }
            // Probes at the upper limit first. If even that yields no device, the original value
            // is restored and the search gives up without stepping.
            double OriginalRelStartingCurrent = calculationModel.GetScaledValue(x => x.SOSTRelStartingCurrent);
            calculationModel.UpdateProperty(x => x.SOSTRelStartingCurrent, calculationModel.GetUpperLimit(x => x.SOSTRelStartingCurrent));
            if (FilteredSoftStarters == null || !FilteredSoftStarters.Any())
            {
                calculationModel.UpdateProperty(x => x.SOSTRelStartingCurrent, OriginalRelStartingCurrent);
                IsAdjustingRelStartingCurrent = false;
                return false;
            }
            else
            {
                // The probe showed that the upper limit yields a device, so clamping each step to
                // that limit guarantees the loops below can end.
                calculationModel.UpdateProperty(x => x.SOSTRelStartingCurrent, OriginalRelStartingCurrent);
                double RelStartingCurrentToUpdate = OriginalRelStartingCurrent;
                // Increment the current in steps of 1 until atleast one softstarter passes the filter or reach the upper limit of current being changed.                
                while (FilteredSoftStarters == null || !FilteredSoftStarters.Any())
                {
                    // A manual edit during the search aborts it and leaves the current at the last
                    // value tried.
                    if (calculationModel.relStartingCurrentIsAdjustedManualy)
                    {
                        IsAdjustingRelStartingCurrent = false;
                        return false;
                    }
                    RelStartingCurrentToUpdate += 1;
                    if (RelStartingCurrentToUpdate >= calculationModel.GetUpperLimit(x => x.SOSTRelStartingCurrent))
                    {
                        RelStartingCurrentToUpdate = calculationModel.GetUpperLimit(x => x.SOSTRelStartingCurrent);
                    }
                    calculationModel.UpdateProperty(x => x.SOSTRelStartingCurrent, RelStartingCurrentToUpdate);
                }
                // Step back by 1 and increment the current in steps of 0.1 until atleast one softstarter passes the filter or reach the upper limit of current being changed.
                RelStartingCurrentToUpdate -= 1;
                calculationModel.UpdateProperty(x => x.SOSTRelStartingCurrent, RelStartingCurrentToUpdate);
                while (FilteredSoftStarters == null || !FilteredSoftStarters.Any())
                {
                    if (calculationModel.relStartingCurrentIsAdjustedManualy)
                    {
                        IsAdjustingRelStartingCurrent = false;
                        return false;
                    }
                    RelStartingCurrentToUpdate += 0.1;
                    if (RelStartingCurrentToUpdate >= calculationModel.GetUpperLimit(x => x.SOSTRelStartingCurrent))
                    {
                        RelStartingCurrentToUpdate = calculationModel.GetUpperLimit(x => x.SOSTRelStartingCurrent);
                    }
                    calculationModel.UpdateProperty(x => x.SOSTRelStartingCurrent, RelStartingCurrentToUpdate);
                }
                // Increment the current in steps of 0.01 until atleast one softstarter passes the filter or reach the upper limit of current being changed.                
                RelStartingCurrentToUpdate -= 0.1;
                calculationModel.UpdateProperty(x => x.SOSTRelStartingCurrent, RelStartingCurrentToUpdate);
                while (FilteredSoftStarters == null || !FilteredSoftStarters.Any())
                {
                    if (calculationModel.relStartingCurrentIsAdjustedManualy)
                    {
                        IsAdjustingRelStartingCurrent = false;
                        return false;
                    }
                    RelStartingCurrentToUpdate += 0.01;
                    if (RelStartingCurrentToUpdate >= calculationModel.GetUpperLimit(x => x.SOSTRelStartingCurrent))
                    {
                        RelStartingCurrentToUpdate = calculationModel.GetUpperLimit(x => x.SOSTRelStartingCurrent);
                    }
                    calculationModel.UpdateProperty(x => x.SOSTRelStartingCurrent, RelStartingCurrentToUpdate);
                }
                IsAdjustingRelStartingCurrent = false;
                calculationModel.AddNotification(NotificationMessage.RelStartingCurrentAutoAdjusted);
                calculationModel.InvokeCalculationHappenedHandlers();
                return true;
            }

        }

        /// <summary>
        /// Invalid model or additional-function settings clear the list and selection on every
        /// call. These early exits leave isModelChanged true, so the next valid call performs a
        /// full pass.
        /// </summary>
        public void Filter(IEnumerable<SoftStarter> list)
        {
            if (ModelStateIsNotValid())
            {
                SelectedSoftStarter = null;
                FilteredSoftStarters.Clear();
                return;
            }
            if (AdditionalFunctionsParameteresAreInvalid())
            {
                SelectedSoftStarter = null;
                FilteredSoftStarters.Clear();
                return;
            }
            if (!isModelChanged)
            {
                Check3RW30DeviceProtectionAndWarn();
                return;
            }
            FilteredSoftStarters.Clear();
            RemoveNotification(NotificationMessage.MotorOverLoadProtectionIsSwitchedOnId);
            // While required or out-of-range values are flagged, the list stays empty and the
            // selection is set through the field, which skips the 3RW30 check.
            if (NotificationMessages.Any(m => m.NotificationId == NotificationMessage.ValueIsRequiredNotificationId || m.NotificationId == NotificationMessage.ValueOutOfRangeNotificationId))
            {
                selectedSoftStarter = null;//No notification required. hence assigning null directly.
                return;
            }
            // Runs the 3RW30 check with no selection, which removes the warning before the list is
            // filled again.
            SelectedSoftStarter = null;
            // Each surviving device is added as a clone, so the filtered list does not hold the
            // input's own items.
            foreach (SoftStarter item in ApplyFilters(list))
                FilteredSoftStarters.Add(item.Clone());
            if (FilteredSoftStarters == null || !FilteredSoftStarters.Any())
            {
                // During a search, the nested Filter calls reach this point with the flag set.
                // They only refresh the list, and the outer search inspects the result.
                if (!IsAdjustingRelStartingCurrent)
                {
                    if (!AdjustRelStartingCurrentToFilterAtleastOneStarter())
                    {
                        SelectedSoftStarter = null;
                        AddNotification(NotificationMessage.NoSoftstarters);
                    }
                }
            }
            else
            {
                RemoveNotification(NotificationMessage.NoSoftStartersNotificationId);
                // Each filtered device is given this object's AdditionalFunctions.
                FilteredSoftStarters.ForEach(s => s.AdditionalFunctions = AdditionalFunctions);
                // Prefers the first 3RW5F family device, otherwise the first device. The selection
                // is a further clone of that entry.
                SelectedSoftStarter = FilteredSoftStarters.FirstOrDefault(s => s.Family == SoftStarterFamily._3RW5F)?.Clone() ?? FilteredSoftStarters.First().Clone();
            }
            // Cleared only after a full pass, including passes in which the current search ran.
            isModelChanged = false;
        }

        public void clearNotifications()
        {
            RemoveNotification(NotificationMessage.MotorOverLoadProtectionIsSwitchedOnId);
        }

        /// <summary>
        /// Nothing happens while the calculation is invalid. Otherwise the current filtered list
        /// goes to the maximizer, which is null after deserialization until UpdateMaximizer sets
        /// it.
        /// </summary>
        public void Modify()
        {
            if (ModelStateIsNotValid())
            {
                return;
            }
            MaximizeStarts(FilteredSoftStarters);
        }

        /// <summary>
        /// Subtracts both ramps from the on-share of one cycle. For example, 20 starts and 60 %
        /// give 180 s × 0.6 = 108 s; with ramps of 5 s and 7 s the result is 96 s. Zero starts
        /// gives an infinite cycle.
        /// </summary>
        [Precision(2, ValueSign.Unsigned)]
        public double OperationalTime
        {
            get
            {
                return ((3600.0 / MinimumStartsPerHour) * (OnPeriod / 100.0)) - (RampUpTime + RampDownTime);
            }
        }

        /// <summary>
        /// The off-share of one cycle. For example, 20 starts and 60 % give 180 s × 0.4 = 72 s.
        /// </summary>
        [Precision(2, ValueSign.Unsigned)]
        public double OffTime
        {
            get
            {
                return ((3600.0 / MinimumStartsPerHour) * (1.0 - OnPeriod / 100.0));
            }
        }

        /// <summary>
        /// Aggregate passes the list through each filter in array order, feeding each one the
        /// previous filter's output. An empty array returns the input unchanged.
        /// </summary>
        private IEnumerable<SoftStarter> ApplyFilters(IEnumerable<SoftStarter> list)
        {
            return filterList.Aggregate(list, ApplyFilter);
        }

        private void MaximizeStarts(IEnumerable<SoftStarter> current)
        {
            numOfStartsMaximizer.ApplyMaximizer(this, calculationModel, current);
        }

        IEnumerable<SoftStarter> ApplyFilter(IEnumerable<SoftStarter> current, ISoftStarterFilter filter)
        {
            return filter.ApplyFilter(this, calculationModel, current);
        }

        /// <summary>
        /// Copies the filters to an array, so later changes to the passed list have no effect. It
        /// does not set isModelChanged, so the new chain is used by the next Filter call that finds
        /// the model changed.
        /// </summary>
        public void UpdateFilterList(IList<ISoftStarterFilter> filters)
        {
            this.filterList = filters.ToArray();
        }

        public void UpdateMaximizer(ISoftStarterStartsMaximizer softStarterMaximizer)
        {
            this.numOfStartsMaximizer = softStarterMaximizer;
        }
    }
}
