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
            SetOptions(temperature, unit, values);
        }

        public void UpdateAltitudeOptions(string unit, IEnumerable<KeyValuePair<string, string>> values)
        {
            SetOptions(altitude, unit, values);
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
            SetOptions(frequency, unit, values);
        }

        public void UpdateVoltageOptions(string unit, IEnumerable<KeyValuePair<string, string>> values)
        {
            SetOptions(voltage, unit, values);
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
            loadType.Options = values.ToArray();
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
            set => isSI.Value = CheckValue(value);
        }
    }
}
