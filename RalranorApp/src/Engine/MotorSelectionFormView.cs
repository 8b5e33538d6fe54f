/*
 * Builds the motor catalogue's elements once and wires each editable field and button to a
 * callback on Presenter. The presenter then fills the form through the Init, Set, Show and Hide
 * methods and the enable properties, and reads back the poles, the active tab and the selection.
 * Tabs are identified by their number written as text, and hiding or showing one only rewrites the
 * tab options. Presenter must be assigned before any change or click arrives, because every
 * callback dereferences it when it runs.
 */
using System.Globalization;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The motor catalogue on elements "MotorSelectionForm.*": the supply it lists motors for, the
    /// number of poles, the tabs (ActiveTab, whose options are the tabs shown), the motors of the
    /// active tab (rows of Motors, by order number; the units of their columns are the Options of
    /// Motors), the selection (SelectedMotors, a JSON array of order numbers), the import errors
    /// and the buttons.
    /// </summary>
    public class MotorSelectionFormView : FormViewBase, IMotorSelectionForm
    {
        /// <summary>
        /// The tabs by number, named as in the presenter.
        /// </summary>
        private static readonly KeyValuePair<string, string>[] Tabs =
        {
            new KeyValuePair<string, string>(Text(MotorSelectionFormPresenter.SiemensMotorsTab), "SiemensMotorsTab"),
            new KeyValuePair<string, string>(Text(MotorSelectionFormPresenter.GarvotorMotorsTab), "GarvotorMotorsTab"),
            new KeyValuePair<string, string>(Text(MotorSelectionFormPresenter.CustomMotorsTab), "CustomMotorsTab")
        };

        private readonly InputElementBase frequency;
        private readonly InputElementBase voltage;
        private readonly InputElementBase numberOfPoles;
        private readonly InputElementBase activeTab;
        private readonly ListElement motors;
        private readonly InputElementBase selectedMotors;
        private readonly ListElement importErrors;
        private readonly InputElementBase calculatedFromKWNotice;
        private readonly ActionElement edit;
        private readonly ActionElement delete;
        private readonly ActionElement createCopy;
        private readonly ActionElement createNew;
        private readonly ActionElement import;

        public MotorSelectionFormView(RalranorEngine engine, UserInteraction userInteraction) : base(engine, "MotorSelectionForm", userInteraction)
        {
            frequency = Output("Frequency", "Frequency_Description");
            voltage = Output("Voltage", "Voltage_Description");
            // The lambda reads Presenter only when the field changes, so the presenter can be
            // assigned after this constructor has finished.
            numberOfPoles = Field(nameof(NumberOfPoles), "select", "NumberOfPoles_Description", () => Presenter.NumberOfPolesChanged());
            activeTab = Field(nameof(ActiveTab), "select", null, () => Presenter.ActiveTabChanged());
            // Each option's key is a tab's number as text and its value is the tab's name, so all
            // three tabs are offered until ShowTab removes one.
            activeTab.Options = Tabs;
            // As a tab control, the first tab is active until another is chosen.
            activeTab.Value = Text(MotorSelectionFormPresenter.SiemensMotorsTab);
            // Rows and column units are empty until SetMotors and SetUnits are called.
            motors = List("Motors");
            selectedMotors = Field(nameof(SelectedMotors), "selection", null, () => Presenter.MotorSelectionChanged());
            importErrors = List("ImportErrors");
            calculatedFromKWNotice = Output("CalculatedFromKWNotice");
            // The notice stays hidden until ShowCalculatedFromKWNotice is called.
            calculatedFromKWNotice.Visible = false;

            // Ok and Cancel are not kept in fields, so they have no enable property and stay as
            // the base class creates them.
            FormButton("Ok", () => Presenter.OkButtonClicked());
            FormButton("Cancel", () => Presenter.CancelButtonClicked());
            createNew = FormButton("CreateNew", () => Presenter.CreateNewButtonClicked());
            createCopy = FormButton("CreateCopy", () => Presenter.CreateCopyButtonClicked());
            edit = FormButton("Edit", () => Presenter.EditButtonClicked());
            delete = FormButton("Delete", () => Presenter.DeleteButtonClicked());
            import = FormButton("Import", () => Presenter.ImportButtonClicked());
        }

        public MotorSelectionFormPresenter Presenter { get; set; }

        public void InitFrequency(string defaultValue, string unit)
        {
            frequency.Value = defaultValue;
            frequency.Unit = unit;
        }

        public void InitVoltage(string defaultValue, string unit)
        {
            voltage.Value = defaultValue;
            voltage.Unit = unit;
        }

        public void InitNumberOfPoles(string defaultValue, IEnumerable<KeyValuePair<string, string>> values)
        {
            // ToArray takes a copy of the options, so later changes to the caller's sequence do
            // not reach the element.
            numberOfPoles.Options = values.ToArray();
            numberOfPoles.Value = defaultValue;
        }

        public string NumberOfPoles
        {
            get => numberOfPoles.Value;
            set => numberOfPoles.Value = value;
        }

        /// <summary>
        /// The rows carry the motors' values without their curve generator; a value a motor
        /// lacks is null.
        /// </summary>
        public void SetMotors(IEnumerable<ViewMotor> motors)
        {
            // The property names of each anonymous row become its column names; ToArray builds the
            // rows once instead of leaving a deferred query in the element.
            this.motors.Rows = motors.Select(m => (object)new
            {
                m.Manufacturer,
                m.OrderNo,
                RatedPower = Finite(m.RatedPower),
                RatedCurrent = Finite(m.RatedCurrent),
                DolStartingCurrentFactor = Finite(m.DOLStartingCurrentFactor),
                m.EfficiencyClass,
                RatedSpeed = Finite(m.RatedSpeed),
                RatedTorque = Finite(m.RatedTorque),
                MomentOfInertia = Finite(m.MomentOfInertia),
                StartingTorque = Finite(m.StartingTorque),
                m.StallingTorque,
                DolRelPullUpTorque = m.DOLRelPullUpTorque,
                m.IsHpValueFromCatalog
            }).ToArray();
        }

        public void SetMotorImportErrorList(IEnumerable<MotorImportError> errorlist)
        {
            // Each error is passed as it is; Cast only widens it to object for Rows.
            importErrors.Rows = errorlist.Cast<object>().ToArray();
        }

        public IEnumerable<string> SelectedMotors
        {
            // The base class's Keys and SetKeys convert between the element's value and the
            // sequence of order numbers.
            get => Keys(selectedMotors);
            set => SetKeys(selectedMotors, value);
        }

        public int ActiveTab
        {
            // The value is written with Text and read with the invariant culture, so the number
            // round-trips unchanged; a value that is not an integer makes int.Parse throw.
            get => int.Parse(activeTab.Value, CultureInfo.InvariantCulture);
            set => activeTab.Value = Text(value);
        }

        public void SetUnits(string ratedPowerUnit, string ratedCurrentUnit, string momentOfInertiaUnit, string ratedSpeedUnit, string ratedTorqueUnit)
        {
            // Each call replaces all five units at once; the keys name the columns whose values
            // the units belong to.
            motors.Options = new[]
            {
                new KeyValuePair<string, string>("ratedPower", ratedPowerUnit),
                new KeyValuePair<string, string>("ratedCurrent", ratedCurrentUnit),
                new KeyValuePair<string, string>("momentOfInertia", momentOfInertiaUnit),
                new KeyValuePair<string, string>("ratedSpeed", ratedSpeedUnit),
                new KeyValuePair<string, string>("ratedTorque", ratedTorqueUnit)
            };
        }

        public void ShowGarvotorMotors()
        {
            // Showing puts the tab back in its place in the Tabs order, not at the end.
            ShowTab(MotorSelectionFormPresenter.GarvotorMotorsTab, true);
        }

        public void HideGarvotorMotors()
        {
            ShowTab(MotorSelectionFormPresenter.GarvotorMotorsTab, false);
        }

        public void HideCustomMotors()
        {
            ShowTab(MotorSelectionFormPresenter.CustomMotorsTab, false);
        }

        public bool EditEnabled
        {
            get => edit.Enabled;
            set => edit.Enabled = value;
        }

        public bool DeleteEnabled
        {
            get => delete.Enabled;
            set => delete.Enabled = value;
        }

        public bool CreateCopyEnabled
        {
            get => createCopy.Enabled;
            set => createCopy.Enabled = value;
        }

        public bool CreateNewEnabled
        {
            get => createNew.Enabled;
            set => createNew.Enabled = value;
        }

        public bool ImportEnabled
        {
            get => import.Enabled;
            set => import.Enabled = value;
        }

        public void ShowCalculatedFromKWNotice()
        {
            calculatedFromKWNotice.Visible = true;
        }

        public void HideCalculatedFromKWNotice()
        {
            calculatedFromKWNotice.Visible = false;
        }

        /// <summary>
        /// A hidden tab is left out of the tab options, the others keep their order.
        /// </summary>
        private void ShowTab(int tab, bool show)
        {
            var key = Text(tab);
            // A tab is kept if it is the named one and show is true, or, for any other tab, if it
            // is already among the options. For example, with Siemens and Custom shown,
            // ShowTab(GarvotorMotorsTab, true) yields Siemens, Garvotor, Custom, and
            // ShowTab(CustomMotorsTab, false) then yields Siemens, Garvotor.
            activeTab.Options = Tabs.Where(t => t.Key == key ? show : activeTab.Options.Any(o => o.Key == t.Key)).ToArray();
        }
    }
}
