/*
 * Binds the data tab's page elements to the presenter through IDataTabControl. The constructor
 * creates each element once, section by section: supply, then motor, then load. Each select or
 * check field gets a lambda that calls a presenter handler. Those lambdas read the Presenter
 * property when they run, not when they are built, so Presenter can be assigned after construction
 * but must be set before the page reports any change. The presenter fills option lists and units
 * through the Init and Update methods, then reads and writes entries as strings through the
 * properties. Check boxes go through IsChecked and CheckValue, and the three charts are cleared
 * and refilled point by point.
 */
using System.Linq.Expressions;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The data tab on elements "DataTab.*": supply, site, motor and load. The fields without a
    /// change action of SetTextBoxProperties run the presenter's handler of the same name.
    /// </summary>
    public class DataTabView : ViewBase, IDataTabControl
    {
        /// <summary>
        /// Every field is assigned once in the constructor and never replaced, so the properties
        /// below always act on the same elements.
        /// </summary>
        private readonly InputElementBase temperature;
        private readonly InputElementBase altitude;
        private readonly InputElementBase frequency;
        private readonly InputElementBase voltage;
        private readonly InputElementBase relStartingCurrentLimit;
        private readonly InputElementBase isITNetwork;
        private readonly InputElementBase isAutoSelectionWrtRatedCurrent;
        /// <summary>
        /// Of the numeric entries, only torqueAtRatedSpeed has limits set, through
        /// TorqueAtRatedSpeedUpperLimit and LowerLimit. The Actual... fields beside these entries
        /// are built with Output instead.
        /// </summary>
        private readonly NumericInputElement ratedCurrent;
        private readonly InputElementBase actualRatedCurrent;
        private readonly NumericInputElement ratedPower;
        private readonly InputElementBase actualRatedPower;
        private readonly InputElementBase actualRatedTorque;
        private readonly InputElementBase actualRelBreakDownTorque;
        private readonly InputElementBase actualRelPullupTorque;
        private readonly InputElementBase numberOfPoles;
        private readonly InputElementBase serviceFactor;
        private readonly InputElementBase manufacturer;
        private readonly InputElementBase motorLabel;
        /// <summary>
        /// Each motor chart holds one series keyed "DOL". The AddPoint calls below pass the same
        /// key that the constructor gives to Chart.
        /// </summary>
        private readonly ChartElement motorTorqueCurve;
        private readonly ChartElement motorCurrentCurve;
        private readonly InputElementBase isSimulationBasedOnLoadClass;
        private readonly InputElementBase loadType;
        private readonly InputElementBase selectedLoadClass;
        private readonly NumericInputElement torqueAtRatedSpeed;
        private readonly NumericInputElement momentOfInertia;
        private readonly InputElementBase estimationMethod;
        private readonly NumericInputElement startingTime;
        private readonly InputElementBase isDOLStartingType;
        private readonly ChartElement loadTorqueCurve;

        /// <summary>
        /// "DataTab" is the view name handed to ViewBase. Each element name comes from nameof on
        /// the matching property, so renaming a property also changes the name passed to Field,
        /// Number or Output.
        /// </summary>
        public DataTabView(RalranorEngine engine) : base(engine, "DataTab")
        {
            // A select field takes its kind, a description key and the action to run when its
            // value changes.
            temperature = Field(nameof(Temperature), "select", "Temperature_Description", () => Presenter.TemperatureValueChanged());
            altitude = Field(nameof(Altitude), "select", "Altitude_Description", () => Presenter.AltitudeValueChanged());
            frequency = Field(nameof(Frequency), "select", "Frequency_Description", () => Presenter.FrequencyValueChanged());
            voltage = Field(nameof(Voltage), "select", "Voltage_Description", () => Presenter.VoltageValueChanged());
            relStartingCurrentLimit = Field(nameof(RelStartingCurrentLimit), "select", "ModelPropertyDescription_RelativeStartingCurrent", () => Presenter.RelStartingCurrentLimitValueChanged());
            // isITNetwork has no description key (null), as does estimationMethod below.
            isITNetwork = Field(nameof(IsITNetwork), "check", null, () => Presenter.ITNetworkChecked());

            // This check box shares "RatedCurrent_Description" with the two rated current fields.
            // Its change runs MotorSelectionTypeChanged, a handler not named after the field.
            isAutoSelectionWrtRatedCurrent = Field(nameof(IsAutoSelectionWrtRatedCurrent), "check", "RatedCurrent_Description", () => Presenter.MotorSelectionTypeChanged());
            // Number gets no lambda here. The entry's action arrives only through a later
            // SetTextBoxProperties call that names RatedCurrent.
            ratedCurrent = Number(nameof(RatedCurrent), "RatedCurrent_Description");
            // Output is given no change action, so the presenter hears nothing from this element.
            // It only writes to it through ActualRatedCurrent.
            actualRatedCurrent = Output(nameof(ActualRatedCurrent), "RatedCurrent_Description");
            ratedPower = Number(nameof(RatedPower), "RatedPower_Description");
            actualRatedPower = Output(nameof(ActualRatedPower), "RatedPower_Description");
            actualRatedTorque = Output(nameof(ActualRatedTorque), "RatedTorque_Description");
            actualRelBreakDownTorque = Output(nameof(ActualRelBreakDownTorque), "RelativeBreakdownTorque_Description");
            actualRelPullupTorque = Output(nameof(ActualRelPullupTorque), "ModelPropertyDescription_RelativePullUpTorque");
            numberOfPoles = Field(nameof(NumberOfPoles), "select", "NumberOfPoles_Description", () => Presenter.NumberOfPolesValueChanged());
            serviceFactor = Field(nameof(ServiceFactor), "select", "MotorServiceFactor_Description", () => Presenter.ServiceFactorValueChanged());
            manufacturer = Output(nameof(Manufacturer), "Manufacturer_Description");
            motorLabel = Output(nameof(MotorLabel), "OrderNoColumn_Description");
            // One series, keyed "DOL", with its legend text key. GraphTabView's charts use the
            // same legend keys for their DOL series.
            motorTorqueCurve = Chart("MotorTorqueCurve", ("DOL", "GraphTab_DOLTorqueOverSpeed_LegendText"));
            motorCurrentCurve = Chart("MotorCurrentCurve", ("DOL", "GraphTab_DOLCurrentOverSpeed_LegendText"));
            // Buttons are not kept in fields because nothing reads or changes them later. The
            // click goes straight to the presenter.
            Button("SelectMotor", () => Presenter.SelectMotorClicked());

            // The load section starts here and mirrors the motor section: entries, a chart, then a
            // select button.
            isSimulationBasedOnLoadClass = Field(nameof(IsSimulationBasedOnLoadClass), "check", "DataTabLoadClass_Description", () => Presenter.SimulationBasedOnLoadClassChecked());
            loadType = Field(nameof(LoadType), "select", "DataTabLoadType_Description", () => Presenter.LoadTypeValueChanged());
            selectedLoadClass = Field(nameof(SelectedLoadClass), "select", "ModelPropertyDescription_LoadClass", () => Presenter.LoadClassValueChanged());
            torqueAtRatedSpeed = Number(nameof(TorqueAtRatedSpeed), "LoadTorqueAtRatedSpeed_Description");
            momentOfInertia = Number(nameof(MomentOfInertia), "ModelPropertyDescription_MomentOfInertiaLoad");
            // The options of this select are not fixed at startup.
            // UpdateMomentOfInertiaEstimatorOptions replaces them whenever the presenter supplies
            // a new list.
            estimationMethod = Field(nameof(EstimationMethod), "select", null, () => Presenter.EstimationMethodValueChanged());
            startingTime = Number(nameof(StartingTime), "StartingTime_Description");
            isDOLStartingType = Field(nameof(IsDOLStartingType), "check", "DOL_Description", () => Presenter.DOLStartingTypeChecked());
            loadTorqueCurve = Chart("LoadTorqueCurve", ("Load", "GraphTab_LoadTorqueOverSpeed_LegendText"));
            Button("SelectLoad", () => Presenter.SelectLoadClicked());
        }

        /// <summary>
        /// Each element lambda reads this property at event time, so assigning another presenter
        /// redirects all later events to it.
        /// </summary>
        public DataTabPresenter Presenter { get; set; }

        /// <summary>
        /// SetOptions takes a unit as well as the list. InitNumberOfPoles and InitServiceFactor
        /// have no unit and assign Options directly.
        /// </summary>
        public void InitTemperature(string unit, IEnumerable<KeyValuePair<string, string>> values)
        {
            SetOptions(temperature, unit, values);
        }

        public void InitAltitude(string unit, IEnumerable<KeyValuePair<string, string>> values)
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

        public void InitFrequency(string unit, IEnumerable<KeyValuePair<string, string>> values)
        {
            SetOptions(frequency, unit, values);
        }

        public void InitVoltage(string unit, IEnumerable<KeyValuePair<string, string>> values)
        {
            SetOptions(voltage, unit, values);
        }

        public void InitRelStartingCurrentLimitList(string unit, IEnumerable<KeyValuePair<string, string>> values)
        {
            SetOptions(relStartingCurrentLimit, unit, values);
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

        public string RelStartingCurrentLimit
        {
            get => relStartingCurrentLimit.Value;
            set => relStartingCurrentLimit.Value = value;
        }

        /// <summary>
        /// IsChecked and CheckValue convert between the element's string Value and a bool, so the
        /// presenter only ever sees bools for check boxes.
        /// </summary>
        public bool IsITNetwork
        {
            get => IsChecked(isITNetwork);
            set => isITNetwork.Value = CheckValue(value);
        }

        public bool IsAutoSelectionWrtRatedCurrent
        {
            get => IsChecked(isAutoSelectionWrtRatedCurrent);
            set => isAutoSelectionWrtRatedCurrent.Value = CheckValue(value);
        }

        /// <summary>
        /// The actual value shown beside the entry is in the same unit.
        /// </summary>
        public void InitRatedCurrent(string unit)
        {
            // Both elements get the same unit: the entered value and the shown actual value.
            ratedCurrent.Unit = unit;
            actualRatedCurrent.Unit = unit;
        }

        public string RatedCurrent
        {
            get => ratedCurrent.Value;
            set => ratedCurrent.Value = value;
        }

        public string ActualRatedCurrent
        {
            get => actualRatedCurrent.Value;
            set => actualRatedCurrent.Value = value;
        }

        public void InitRatedPower(string unit)
        {
            ratedPower.Unit = unit;
            actualRatedPower.Unit = unit;
        }

        public string RatedPower
        {
            get => ratedPower.Value;
            set => ratedPower.Value = value;
        }

        public string ActualRatedPower
        {
            get => actualRatedPower.Value;
            set => actualRatedPower.Value = value;
        }

        /// <summary>
        /// Only the output gets a unit, because the tab has no rated torque entry.
        /// </summary>
        public void InitRatedTorque(string unit)
        {
            actualRatedTorque.Unit = unit;
        }

        public string ActualRatedTorque
        {
            get => actualRatedTorque.Value;
            set => actualRatedTorque.Value = value;
        }

        public string ActualRelBreakDownTorque
        {
            get => actualRelBreakDownTorque.Value;
            set => actualRelBreakDownTorque.Value = value;
        }

        public string ActualRelPullupTorque
        {
            get => actualRelPullupTorque.Value;
            set => actualRelPullupTorque.Value = value;
        }

        /// <summary>
        /// ToArray evaluates the sequence once, here. A lazy sequence from the presenter is fixed
        /// at this point, and later changes to its source do not reach the options.
        /// </summary>
        public void InitNumberOfPoles(IEnumerable<KeyValuePair<string, string>> values)
        {
            numberOfPoles.Options = values.ToArray();
        }

        public string NumberOfPoles
        {
            get => numberOfPoles.Value;
            set => numberOfPoles.Value = value;
        }

        public void InitServiceFactor(IEnumerable<KeyValuePair<string, string>> values)
        {
            serviceFactor.Options = values.ToArray();
        }

        public string ServiceFactor
        {
            get => serviceFactor.Value;
            set => serviceFactor.Value = value;
        }

        public string Manufacturer
        {
            get => manufacturer.Value;
            set => manufacturer.Value = value;
        }

        public string MotorLabel
        {
            get => motorLabel.Value;
            set => motorLabel.Value = value;
        }

        public void ClearMotorTorqueCurve()
        {
            motorTorqueCurve.Clear();
        }

        /// <summary>
        /// The value text defaults to an empty string. Marker and value flags pass through
        /// unchanged.
        /// </summary>
        public void AddDataPointToMotorTorqueCurve(double xValue, double yValue, bool showMarker, bool showValue, string value = "")
        {
            motorTorqueCurve.AddPoint("DOL", xValue, yValue, showMarker, showValue, value);
        }

        public void ClearMotorCurrentCurve()
        {
            motorCurrentCurve.Clear();
        }

        public void AddDataPointToMotorCurrentCurve(double xValue, double yValue, bool showMarker, bool showValue, string value = "")
        {
            motorCurrentCurve.AddPoint("DOL", xValue, yValue, showMarker, showValue, value);
        }

        public bool IsSimulationBasedOnLoadClass
        {
            get => IsChecked(isSimulationBasedOnLoadClass);
            set => isSimulationBasedOnLoadClass.Value = CheckValue(value);
        }

        /// <summary>
        /// The keys are load GUIDs.
        /// </summary>
        public void UpdateLoadTypeOptions(IEnumerable<KeyValuePair<string, string>> values)
        {
            // Unlike the Init methods, this may run again whenever the load list changes. Each
            // call replaces the whole option set.
            loadType.Options = values.ToArray();
        }

        public void InitTorqueAtRatedSpeed(string unit)
        {
            torqueAtRatedSpeed.Unit = unit;
        }

        public void InitMomentOfInertiaLoadShaft(string unit)
        {
            momentOfInertia.Unit = unit;
        }

        /// <summary>
        /// The load classes of a load class simulation; the classes after Class_30E belong to
        /// the failsafe starters and map to no overload class, so they are not offered.
        /// </summary>
        public void InitLoadClassList()
        {
            // Enum.Parse turns each option key back into the enum, so every key must parse as a
            // ReducedOverLoadClassType or this throws. The comparison uses the underlying numeric
            // values, not declaration order. Class_30E itself passes, since the test is "less than
            // or equal".
            selectedLoadClass.Options = Options.Of<ReducedOverLoadClassType>()
                .Where(o => Enum.Parse<ReducedOverLoadClassType>(o.Key) <= ReducedOverLoadClassType.Class_30E)
                .ToArray();
        }

        public void UpdateMomentOfInertiaEstimatorOptions(IEnumerable<KeyValuePair<string, string>> values)
        {
            estimationMethod.Options = values.ToArray();
        }

        public string LoadType
        {
            get => loadType.Value;
            set => loadType.Value = value;
        }

        public string SelectedLoadClass
        {
            get => selectedLoadClass.Value;
            set => selectedLoadClass.Value = value;
        }

        public string TorqueAtRatedSpeed
        {
            get => torqueAtRatedSpeed.Value;
            set => torqueAtRatedSpeed.Value = value;
        }

        /// <summary>
        /// MaxValue is nullable, and an unset limit reads as NaN. Because NaN equals nothing, not
        /// even itself, callers must test with double.IsNaN rather than ==.
        /// </summary>
        public double TorqueAtRatedSpeedUpperLimit
        {
            get => torqueAtRatedSpeed.MaxValue ?? double.NaN;
            set => torqueAtRatedSpeed.MaxValue = value;
        }

        /// <summary>
        /// Mirrors the upper limit: an unset MinValue reads as NaN.
        /// </summary>
        public double TorqueAtRatedSpeedLowerLimit
        {
            get => torqueAtRatedSpeed.MinValue ?? double.NaN;
            set => torqueAtRatedSpeed.MinValue = value;
        }

        public string MomentOfInertia
        {
            get => momentOfInertia.Value;
            set => momentOfInertia.Value = value;
        }

        public string EstimationMethod
        {
            get => estimationMethod.Value;
            set => estimationMethod.Value = value;
        }

        public string StartingTime
        {
            get => startingTime.Value;
            set => startingTime.Value = value;
        }

        public bool IsDOLStartingType
        {
            get => IsChecked(isDOLStartingType);
            set => isDOLStartingType.Value = CheckValue(value);
        }

        /// <summary>
        /// Here true means enabled. The GraphTab's Set...Enability methods use the inverted flag.
        /// </summary>
        public bool MomentOfInertiaFieldEnabled
        {
            get => momentOfInertia.Enabled;
            set => momentOfInertia.Enabled = value;
        }

        public bool TorqueAtRatedSpeedFieldEnabled
        {
            get => torqueAtRatedSpeed.Enabled;
            set => torqueAtRatedSpeed.Enabled = value;
        }

        public bool EstimationMethodFieldEnabled
        {
            get => estimationMethod.Enabled;
            set => estimationMethod.Enabled = value;
        }

        /// <summary>
        /// The starting time section is the starting time and its DOL or star-delta choice.
        /// </summary>
        public bool StartingTimeSectionEnabled
        {
            // The getter reports only startingTime, while the setter changes both elements. If
            // isDOLStartingType were enabled or disabled on its own, the getter would not show it.
            get => startingTime.Enabled;
            set
            {
                startingTime.Enabled = value;
                isDOLStartingType.Enabled = value;
            }
        }

        public bool StartingTimeSectionVisible
        {
            // As with enabling, only startingTime is read back, while both elements are shown or
            // hidden together.
            get => startingTime.Visible;
            set
            {
                startingTime.Visible = value;
                isDOLStartingType.Visible = value;
            }
        }

        public void ClearLoadTorqueCurve()
        {
            loadTorqueCurve.Clear();
        }

        /// <summary>
        /// Unlike the motor curve methods, markers and values default to off, so a call may give
        /// just the coordinates.
        /// </summary>
        public void AddDataPointToLoadTorqueCurve(double xValue, double yValue, bool showMarker = false, bool showValue = false, string value = "")
        {
            loadTorqueCurve.AddPoint("Load", xValue, yValue, showMarker, showValue, value);
        }

        /// <summary>
        /// The page takes an entry when its field loses the focus and sends it at once, so no
        /// typing is left to end here.
        /// </summary>
        public void ClearFocus()
        {
        }

        /// <summary>
        /// The selector is an expression, such as v =&gt; v.TorqueAtRatedSpeed, so the property it
        /// names can be read from it instead of being called. This class stores the sign, scale,
        /// action and optional calculator through StoreTextBoxProperties.
        /// </summary>
        public void SetTextBoxProperties(Expression<Func<IDataTabControl, string>> selector, bool sign, int scale, Action action, DecimalScaleNumberCalculator calculatorFunction = null)
        {
            StoreTextBoxProperties(selector, sign, scale, action, calculatorFunction);
        }
    }
}
