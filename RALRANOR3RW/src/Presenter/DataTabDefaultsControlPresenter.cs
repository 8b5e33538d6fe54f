/*
 * Keeps two parallel sets of application defaults, one for SI and one for ASMS, and shows
 * whichever set view.IsSI selects. Init must run first: it stores both sets and passes each
 * through InitializeView to load option lists and values. It then sets the metric flag and shows
 * the active set. Each change handler writes the view's edit into the set chosen by view.IsSI, and
 * most of them raise the notify event. Altitude edits also rebuild the voltage choices, because
 * the allowed voltages depend on altitude.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.ViewAbstraction;
using RALRANOR_3RW.Helpers;

namespace RALRANOR_3RW.Presenter
{
    public class DataTabDefaultsControlPresenter : PresenterBase
    {
        private readonly ICustomLoadRepository customLoadRepository;
        private readonly IDataTabDefaultsControl view;
        /// <summary>
        /// Both sets stay null until Init assigns them, so Init must run before any handler.
        /// </summary>
        private ApplicationDefaults defaultsSI;
        private ApplicationDefaults defaultsASMS;

        /// <summary>
        /// The presenter registers itself on the view so the view can call the public handlers
        /// below.
        /// </summary>
        public DataTabDefaultsControlPresenter(IDataTabDefaultsControl view, ICustomLoadRepository loadRepo)
        {
            this.view = view;
            view.Presenter = this;
            customLoadRepository = loadRepo;
        }

        /// <summary>
        /// ToArray enumerates the loads once and shares the array with both InitializeView calls.
        /// Those calls leave view.IsSI matching the ASMS set, so the flag is set afterwards from
        /// activeMetric. For example, SI makes IsSI true, and MetricSelectionChanged then shows
        /// defaultsSI.
        /// </summary>
        public void Init(MetricSystem activeMetric, ApplicationDefaults dSI, ApplicationDefaults dASMS, IEnumerable<KeyValuePair<string, string>> initialLoads)
        {
            defaultsSI = dSI;
            defaultsASMS = dASMS;
            var initialLoadPairs = initialLoads.ToArray();
            InitializeView(defaultsSI, initialLoadPairs);
            InitializeView(defaultsASMS, initialLoadPairs);
            view.IsSI = activeMetric == MetricSystem.SI;
            MetricSelectionChanged();
        }

        /// <summary>
        /// The voltage options are limited to the set's current altitude. RefreshView at the end
        /// writes the set's values after every option list is in place.
        /// </summary>
        private void InitializeView(ApplicationDefaults initialDefaults, KeyValuePair<string, string>[] initialLoads)
        {
            EnvironmentalCondition envCond = initialDefaults.EnvironmentalCondition;
            Supply supply = initialDefaults.Supply;
            view.IsSI = initialDefaults.Metric == MetricSystem.SI;
            view.UpdateTemperatureOptions(
                envCond.GetUnit(s => s.Temperature),
                envCond.GetValueDictionary(s => s.Temperature));
            view.UpdateAltitudeOptions(
                envCond.GetUnit(s => s.Altitude),
                envCond.GetValueDictionary(s => s.Altitude));
            view.UpdateVoltageOptions(
                supply.GetUnit(s => s.Voltage),
                supply.GetVoltageValueDictionaryAtAltitude(envCond.Altitude));
            view.UpdateFrequencyOptions(
                supply.GetUnit(s => s.Frequency),
                supply.GetValueDictionary(s => s.Frequency));
            view.UpdateLoadTypeOptions(LoadTypeOptions(initialDefaults, initialLoads));
            RefreshView(initialDefaults);
        }

        /// <summary>
        /// Returns the given load pairs, adding the set's own load when it is not among them. A
        /// LoadId that is not among the keys must parse as a Guid, or new Guid throws. If the
        /// repository has no such load, LoadId is overwritten with the predefined None load's id,
        /// so this call can change the defaults. Single requires exactly one None entry. Union
        /// drops any duplicate pair.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> LoadTypeOptions(ApplicationDefaults initialDefaults, KeyValuePair<string, string>[] initialLoadPairs)
        {
            var defaultUserLoad = initialDefaults.LoadId;
            if (initialLoadPairs.Any(s => s.Key == defaultUserLoad)) { return initialLoadPairs; }
            var customLoad = customLoadRepository.GetById(new Guid(defaultUserLoad));
            if(customLoad == null)
            {
                customLoad = Load.PredefinedLoadTypes.Single(s =>s.LoadType ==LoadType.None);
                initialDefaults.LoadId = customLoad.Id.ToString();
                return initialLoadPairs;
            } else
            {
                return initialLoadPairs.Union(
                    new KeyValuePair<string, string>(defaultUserLoad, customLoad.LoadNameWithCurveType).GetSingleValueAsEnumerable()
                );
            }
        }

        /// <summary>
        /// The temperature text goes to whichever set IsSI selects. The helper is given the model
        /// object, a property selector and the raw view string.
        /// </summary>
        public void TemperatureValueChanged()
        {
            if (view.IsSI)
            {
                UpdateModelIfValuesAreNotEqual(defaultsSI.EnvironmentalCondition, s => s.Temperature, view.Temperature);
            }
            else
            {
                UpdateModelIfValuesAreNotEqual(defaultsASMS.EnvironmentalCondition, s => s.Temperature, view.Temperature);
            }
        }

        public void VoltageValueChanged()
        {
            if (view.IsSI)
            {
                UpdateModelIfValuesAreNotEqual(defaultsSI.Supply, s => s.Voltage, view.Voltage);
            }
            else
            {
                UpdateModelIfValuesAreNotEqual(defaultsASMS.Supply, s => s.Voltage, view.Voltage);
            }
        }

        public void FrequencyValueChanged()
        {
            if (view.IsSI)
            {
                UpdateModelIfValuesAreNotEqual(defaultsSI.Supply, s => s.Frequency, view.Frequency);
            }
            else
            {
                UpdateModelIfValuesAreNotEqual(defaultsASMS.Supply, s => s.Frequency, view.Frequency);
            }
        }

        /// <summary>
        /// UpdateModel takes a callback that runs for the chosen set. It rebuilds the voltage
        /// options for the new altitude and then redraws every field, since the voltage may have
        /// been replaced.
        /// </summary>
        public void AltitudeValueChanged()
        {
            if (view.IsSI)
            {
                UpdateModel(defaultsSI.EnvironmentalCondition, x => x.Altitude, view.Altitude, () =>
                {
                    UpdateVoltageValueDictionary(defaultsSI.Supply, defaultsSI.EnvironmentalCondition);
                    RefreshView(defaultsSI);
                });
            }
            else
            {
                UpdateModel(defaultsASMS.EnvironmentalCondition, x => x.Altitude, view.Altitude, () =>
                {
                    UpdateVoltageValueDictionary(defaultsASMS.Supply, defaultsASMS.EnvironmentalCondition);
                    RefreshView(defaultsASMS);
                });
            }
        }

        /// <summary>
        /// Sets IsSI first, then writes each value as its scaled string, together with the load id
        /// and the motor selection flag.
        /// </summary>
        private void RefreshView(ApplicationDefaults defaults)
        {
            view.IsSI = defaults.Metric == MetricSystem.SI;
            view.Frequency = defaults.Supply.GetScaledValueAsString(s => s.Frequency);
            view.Voltage = defaults.Supply.GetScaledValueAsString(s => s.Voltage);
            view.Temperature = defaults.EnvironmentalCondition.GetScaledValueAsString(s => s.Temperature);
            view.Altitude = defaults.EnvironmentalCondition.GetScaledValueAsString(s => s.Altitude);
            view.LoadType = defaults.LoadId;
            view.IsRatedCurrentSelection = defaults.MotorSelectionTypeIsRatedCurrent;
        }

        /// <summary>
        /// Compares the current voltage, formatted for the current culture, against the keys of the
        /// options allowed at the set's altitude. For example, with keys "400" and "690" a voltage
        /// of 690 matches and is shown. If the altitude leaves only "400", it does not match.
        /// </summary>
        private void UpdateVoltageValueDictionary(Supply supply, EnvironmentalCondition env)
        {
            Dictionary<string, string> valueDictionary = supply.GetVoltageValueDictionaryAtAltitude(env.Altitude);
            view.UpdateVoltageOptions(
                supply.GetUnit(x => x.Voltage),
                valueDictionary);

            if (valueDictionary.All(x => x.Key != supply.Voltage.ToStringCultureSpecific()))
            {
                // When the current voltage is not allowed at this altitude, it falls back to the
                // voltage limit (Item1), the highest voltage allowed above the altitude limit
                // (Item2). The notice reports both and the altitude unit.
                supply.UpdateProperty(s => s.Voltage, supply.VoltageLimitAtAltitude.Item1);
                notification.AddNotification(NotificationMessage.VoltageChangedAutomatically(
                     supply.VoltageLimitAtAltitude.Item1.ToStringCultureSpecific(),
                      supply.VoltageLimitAtAltitude.Item2.ToStringCultureSpecific(),
                      env.GetUnit(e => e.Altitude)));

            }
            else
            {
                // A NaN voltage leaves the view's existing text in place instead of showing "NaN".
                view.Voltage = Double.IsNaN(supply.Voltage) ? view.Voltage : supply.Voltage.ToStringCultureSpecific();
            }
            // Listeners are notified in both branches, whether or not the voltage was replaced.
            RaiseNotifyEvent();
        }

        /// <summary>
        /// Copies the flag into the active set and notifies listeners without redrawing the view.
        /// </summary>
        public void MotorSelectionTypeChanged()
        {
            if (view.IsSI)
            {
                defaultsSI.MotorSelectionTypeIsRatedCurrent = view.IsRatedCurrentSelection;
            }
            else
            {
                defaultsASMS.MotorSelectionTypeIsRatedCurrent = view.IsRatedCurrentSelection;
            }
            RaiseNotifyEvent();
        }

        /// <summary>
        /// The view's load key is stored as LoadId unchecked. LoadTypeOptions reads it as a Guid
        /// when it is not among the initial keys.
        /// </summary>
        public void SelectedLoadChanged()
        {
            if (view.IsSI)
            {
                defaultsSI.LoadId = view.LoadType;
            }
            else
            {
                defaultsASMS.LoadId = view.LoadType;
            }
            RaiseNotifyEvent();
        }

        /// <summary>
        /// Only the values are redrawn here; the option lists stay as they are.
        /// </summary>
        public void MetricSelectionChanged()
        {
            RefreshView(view.IsSI ? defaultsSI : defaultsASMS);
        }

        /// <summary>
        /// New defaults for the selected metric supply the factory values. They are copied through
        /// UpdateProperty into the stored objects, so those objects remain the ones this presenter
        /// holds.
        /// </summary>
        public void ResetToDefaultsClicked()
        {
            var selectedDefaults = view.IsSI ? defaultsSI : defaultsASMS;
            var defaultsOfSelectedMetric = new ApplicationDefaults(view.IsSI ? MetricSystem.SI : MetricSystem.ASMS);

            selectedDefaults.EnvironmentalCondition
                .UpdateProperty(s => s.Altitude, defaultsOfSelectedMetric.EnvironmentalCondition.GetScaledValue(s => s.Altitude));
            selectedDefaults.EnvironmentalCondition
                .UpdateProperty(s => s.Temperature, defaultsOfSelectedMetric.EnvironmentalCondition.GetScaledValue(s => s.Temperature));
            selectedDefaults.Supply.UpdateProperty(s => s.Frequency, defaultsOfSelectedMetric.Supply.GetScaledValue(s => s.Frequency));
            selectedDefaults.Supply.UpdateProperty(s => s.Voltage, defaultsOfSelectedMetric.Supply.GetScaledValue(s => s.Voltage));
            selectedDefaults.LoadId = defaultsOfSelectedMetric.LoadId;
            selectedDefaults.MotorSelectionTypeIsRatedCurrent = defaultsOfSelectedMetric.MotorSelectionTypeIsRatedCurrent;
            // This runs after the altitude reset, so the voltage options match the restored
            // altitude.
            view.UpdateVoltageOptions(selectedDefaults.Supply.GetUnit(s => s.Voltage),
                        selectedDefaults.Supply.GetVoltageValueDictionaryAtAltitude(selectedDefaults.EnvironmentalCondition.Altitude));
            RefreshView(selectedDefaults);
        }
    }
}
