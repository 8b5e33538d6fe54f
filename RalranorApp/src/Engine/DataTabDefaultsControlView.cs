/*
 * Shows the data tab defaults for one unit system at a time: voltage, frequency, temperature,
 * altitude, load and whether the motor is chosen by rated current. Each select's unit and options
 * arrive through an Update call and are kept under the IsSI value at the time of that call.
 * Setting IsSI later puts back the options kept for the new system. So the presenter must set IsSI
 * to a system before it sends that system's options, or they are filed under the other one.
 * Changes of each field and the reset button go to the presenter.
 */
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The data tab defaults on elements "DataTabDefaults.*": supply, site, load (LoadType holds a
    /// load GUID) and how the motor is chosen, for the unit system IsSI shows; ResetToDefaults
    /// gives that system's own defaults back.
    /// </summary>
    public class DataTabDefaultsControlView : ViewBase, IDataTabDefaultsControl
    {
        private readonly InputElementBase temperature;
        private readonly InputElementBase altitude;
        private readonly InputElementBase frequency;
        private readonly InputElementBase voltage;
        private readonly InputElementBase loadType;
        private readonly InputElementBase isRatedCurrentSelection;
        private readonly InputElementBase isSI;

        /// <summary>
        /// The unit and options of each select per unit system (true: SI): the presenter fills
        /// them for both systems before it shows one, and IsSI shows those of its own.
        /// </summary>
        private readonly Dictionary<(InputElementBase Element, bool IsSI), (string Unit, KeyValuePair<string, string>[] Values)> options =
            new Dictionary<(InputElementBase Element, bool IsSI), (string Unit, KeyValuePair<string, string>[] Values)>();

        public DataTabDefaultsControlView(RalranorEngine engine) : base(engine, "DataTabDefaults")
        {
            isSI = Field(nameof(IsSI), "check", null, () => Presenter.MetricSelectionChanged());
            temperature = Field(nameof(Temperature), "select", "Temperature_Description", () => Presenter.TemperatureValueChanged());
            altitude = Field(nameof(Altitude), "select", "Altitude_Description", () => Presenter.AltitudeValueChanged());
            frequency = Field(nameof(Frequency), "select", "Frequency_Description", () => Presenter.FrequencyValueChanged());
            voltage = Field(nameof(Voltage), "select", "Voltage_Description", () => Presenter.VoltageValueChanged());
            loadType = Field(nameof(LoadType), "select", "DataTabLoadType_Description", () => Presenter.SelectedLoadChanged());
            isRatedCurrentSelection = Field(nameof(IsRatedCurrentSelection), "check", "RatedCurrent_Description", () => Presenter.MotorSelectionTypeChanged());
            Button("ResetToDefaults", () => Presenter.ResetToDefaultsClicked());
        }

        public DataTabDefaultsControlPresenter Presenter { get; set; }

        public void UpdateTemperatureOptions(string unit, IEnumerable<KeyValuePair<string, string>> values)
        {
            Keep(temperature, unit, values);
        }

        public void UpdateAltitudeOptions(string unit, IEnumerable<KeyValuePair<string, string>> values)
        {
            Keep(altitude, unit, values);
        }

        public string Temperature
        {
            get => temperature.Value;
            set => temperature.Value = value;
        }

        public string Altitude
        {
            get => altitude.Value;
            set => altitude.Value = value;
        }

        public void UpdateFrequencyOptions(string unit, IEnumerable<KeyValuePair<string, string>> values)
        {
            Keep(frequency, unit, values);
        }

        public void UpdateVoltageOptions(string unit, IEnumerable<KeyValuePair<string, string>> values)
        {
            Keep(voltage, unit, values);
        }

        public string Frequency
        {
            get => frequency.Value;
            set => frequency.Value = value;
        }

        public string Voltage
        {
            get => voltage.Value;
            set => voltage.Value = value;
        }

        /// <summary>
        /// The keys are load GUIDs.
        /// </summary>
        public void UpdateLoadTypeOptions(IEnumerable<KeyValuePair<string, string>> values)
        {
            // Load options have no unit, but they are still kept per unit system like the others,
            // so they need sending for both systems.
            Keep(loadType, null, values);
        }

        public string LoadType
        {
            get => loadType.Value;
            set => loadType.Value = value;
        }

        public bool IsRatedCurrentSelection
        {
            get => IsChecked(isRatedCurrentSelection);
            set => isRatedCurrentSelection.Value = CheckValue(value);
        }

        public bool IsSI
        {
            get => IsChecked(isSI);
            // Example: with IsSI false, UpdateTemperatureOptions is kept under (temperature,
            // false); setting IsSI to true then applies whatever was kept under (temperature,
            // true), and leaves temperature unchanged if nothing was kept for it.
            set
            {
                isSI.Value = CheckValue(value);
                // Only entries of the chosen system are applied; selects that have nothing kept
                // for it keep the options they show now.
                foreach (var kept in options.Where(o => o.Key.IsSI == value))
                {
                    SetOptions(kept.Key.Element, kept.Value.Unit, kept.Value.Values);
                }
            }
        }

        private void Keep(InputElementBase element, string unit, IEnumerable<KeyValuePair<string, string>> values)
        {
            // Keyed by the current IsSI, so a later call for the same element and system replaces
            // the earlier one; ToArray keeps a copy that later changes to the caller's sequence
            // don't reach.
            options[(element, IsSI)] = (unit, values.ToArray());
            // The options are applied at once too, so the element shows them whichever system they
            // were kept for.
            SetOptions(element, unit, options[(element, IsSI)].Values);
        }
    }
}
