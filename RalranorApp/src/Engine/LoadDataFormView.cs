/*
 * Connects the load editor's presenter to the page. The constructor builds one element for each
 * field, output, chart and button, and ties each editable field and button to a presenter handler.
 * The ILoadDataForm properties then only read and write those elements' Value, Unit, Options or
 * Enabled. A value the presenter sets goes through the element's Set, so inside an engine call the
 * page hears of it only when the call ends, and only if it still differs. The handler lambdas read
 * Presenter when they run, so Presenter must be assigned before the page sends an update or
 * presses a button; otherwise they throw a NullReferenceException.
 */
using System.Linq.Expressions;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The custom load editor on elements "LoadDataForm.*": name, speed, power or torque (which
    /// of them is typed), inertia, curve type and the load torque curve; EditCurve opens the
    /// curve editor. The header (the label of LoadDataForm.Form) is "Edit" or "CreateNew".
    /// </summary>
    public class LoadDataFormView : FormViewBase, ILoadDataForm
    {
        /// <summary>
        /// Only elements that are read, written or switched later are kept here. The Ok, Cancel and
        /// ClearForm buttons are built in the constructor and not stored.
        /// </summary>
        private readonly InputElementBase loadCurveType;
        private readonly InputElementBase loadName;
        private readonly NumericInputElement momentOfInertia;
        private readonly NumericInputElement ratedSpeed;
        private readonly InputElementBase motorRatedSpeed;
        private readonly NumericInputElement ratedPower;
        private readonly NumericInputElement absLoadTorqueAtRatedSpeed;
        private readonly InputElementBase gearRatio;
        private readonly InputElementBase isRatedPowerValueBeingTyped;
        private readonly InputElementBase isMetricSystemSI;
        private readonly ChartElement loadTorqueCurve;
        private readonly ActionElement editCurve;

        public LoadDataFormView(RalranorEngine engine, UserInteraction userInteraction) : base(engine, "LoadDataForm", userInteraction)
        {
            // Each element is named with nameof of the property that wraps it, so renaming a
            // property also changes the name passed to Field.
            isMetricSystemSI = Field(nameof(IsMetricSystemSI), "check", null, () => Presenter.MetricChanged());
            loadName = Field(nameof(LoadName), "text", "LoadName_Description", () => Presenter.LoadNameValueChanged());
            ratedSpeed = Number(nameof(RatedSpeed), "RatedSpeed_Description", () => Presenter.RatedSpeedValueChanged());
            // motorRatedSpeed and gearRatio get no handler, since only the presenter writes them.
            // SetFieldsEnabled leaves them out as well.
            motorRatedSpeed = Output(nameof(MotorRatedSpeed), "RatedSpeed_Description");
            gearRatio = Output(nameof(GearRatio));
            isRatedPowerValueBeingTyped = Field(nameof(IsRatedPowerValueBeingTyped), "check", "RatedPower_Description", () => Presenter.RatedPowerTypeChecked());
            ratedPower = Number(nameof(RatedPower), "RatedPower_Description", () => Presenter.RatedPowerValueChanged());
            absLoadTorqueAtRatedSpeed = Number(nameof(AbsLoadTorqueAtRatedSpeed), "LoadTorqueAtRatedSpeed_Description", () => Presenter.LoadTorqueAtRatedSpeedNominalChanged());
            momentOfInertia = Number(nameof(MomentOfInertia), "ModelPropertyDescription_MomentOfInertiaLoad", () => Presenter.LoadMomentOfInertiaValueChanged());
            loadCurveType = Field(nameof(LoadCurveType), "select", "CurveType_Description", () => Presenter.SelectedLoadCurveTypeChanged());
            // The chart declares a single series with key "Load", which is the key
            // AddDataPointToLoadTorqueCurve adds to.
            loadTorqueCurve = Chart("LoadTorqueCurve", ("Load", "GraphTab_LoadTorqueOverSpeed_LegendText"));
            // editCurve is kept so that SetFieldsEnabled can switch it together with the fields.
            editCurve = FormButton("EditCurve", () => Presenter.EditButtonClicked());

            FormButton("Ok", () => Presenter.OkButtonClicked());
            FormButton("Cancel", () => Presenter.CancelButtonClicked());
            FormButton("ClearForm", () => Presenter.ClearFormButtonClicked());
        }

        public LoadDataFormPresenter Presenter { get; set; }

        public string LoadCurveType
        {
            // Each property passes the element's Value through unchanged: the getter returns
            // whatever text the page last sent or the presenter last set, without parsing it.
            get => loadCurveType.Value;
            set => loadCurveType.Value = value;
        }

        public string LoadName
        {
            get => loadName.Value;
            set => loadName.Value = value;
        }

        public string MomentOfInertia
        {
            get => momentOfInertia.Value;
            set => momentOfInertia.Value = value;
        }

        public string RatedSpeed
        {
            get => ratedSpeed.Value;
            set => ratedSpeed.Value = value;
        }

        public string MotorRatedSpeed
        {
            get => motorRatedSpeed.Value;
            set => motorRatedSpeed.Value = value;
        }

        public string RatedPower
        {
            get => ratedPower.Value;
            set => ratedPower.Value = value;
        }

        public string AbsLoadTorqueAtRatedSpeed
        {
            get => absLoadTorqueAtRatedSpeed.Value;
            set => absLoadTorqueAtRatedSpeed.Value = value;
        }

        public string GearRatio
        {
            get => gearRatio.Value;
            set => gearRatio.Value = value;
        }

        /// <summary>
        /// True while the rated power is typed and the torque follows from it; the other way round
        /// otherwise.
        /// </summary>
        public bool IsRatedPowerValueBeingTyped
        {
            // A check element holds "true" or "false" as text, and IsChecked and CheckValue
            // convert between that text and bool.
            get => IsChecked(isRatedPowerValueBeingTyped);
            set => isRatedPowerValueBeingTyped.Value = CheckValue(value);
        }

        public bool IsMetricSystemSI
        {
            get => IsChecked(isMetricSystemSI);
            set => isMetricSystemSI.Value = CheckValue(value);
        }

        public void AddDataPointToLoadTorqueCurve(double xValue, double yValue, bool showMarker = false, bool showValue = false, string value = "")
        {
            loadTorqueCurve.AddPoint("Load", xValue, yValue, showMarker, showValue, value);
        }

        public void UpdateCurveTypeOptions(IEnumerable<KeyValuePair<string, string>> values)
        {
            // ToArray builds a new array on each call, so Set always notes a change. Inside an
            // engine call, Same then compares the pairs item by item, and KeyValuePair compares by
            // key and value, so sending the same options again tells the page nothing.
            loadCurveType.Options = values.ToArray();
        }

        public void SetTextBoxProperties(Expression<Func<ILoadDataForm, string>> selector, int scale)
        {
            // Sign is always false on this form, and no change action is passed (null).
            StoreTextBoxProperties(selector, false, scale, null);
        }

        public void ChangeFormHeaderTextToEdit()
        {
            // nameof yields the member name "Edit" as the header text.
            Header = nameof(FormType.Edit);
        }

        public void ChangeFormHeaderTextToCreate()
        {
            Header = nameof(FormType.CreateNew);
        }

        public void InsertUnitsIntoLabels(string absLoadTorqueAtRatedSpeedUnit, string ratedSpeedUnit, string ratedPowerUnit, string momentOfInertiaUnit, string motorRatedSpeedUnit)
        {
            // All five units are set here. FormatMetricDependentLabels later replaces only the
            // power, inertia and torque units, so both speed units keep what this method gave
            // them. A unit set to its current value tells nothing.
            absLoadTorqueAtRatedSpeed.Unit = absLoadTorqueAtRatedSpeedUnit;
            ratedSpeed.Unit = ratedSpeedUnit;
            ratedPower.Unit = ratedPowerUnit;
            momentOfInertia.Unit = momentOfInertiaUnit;
            motorRatedSpeed.Unit = motorRatedSpeedUnit;
        }

        public void FormatMetricDependentLabels(string powerUnit, string momentOfInertiaUnit, string torqueUnit)
        {
            ratedPower.Unit = powerUnit;
            momentOfInertia.Unit = momentOfInertiaUnit;
            absLoadTorqueAtRatedSpeed.Unit = torqueUnit;
        }

        public void ClearCurve()
        {
            // Chart points are not an element property, so they are removed through the chart
            // itself rather than by setting a value.
            loadTorqueCurve.Clear();
        }

        public void DisableAllFieldsButLoadName()
        {
            // loadName is simply absent from the list in SetFieldsEnabled, so it keeps whatever
            // Enabled state it had. The outputs and the Ok, Cancel and ClearForm buttons are left
            // alone too.
            SetFieldsEnabled(false);
        }

        public void EnableAllFields()
        {
            SetFieldsEnabled(true);
        }

        private void SetFieldsEnabled(bool enabled)
        {
            // Every element that must lock with the others belongs in this array, including the
            // editCurve button. Because each Enabled set goes through Set, setting an element to
            // the state it already has tells nothing.
            foreach (var field in new InputElementBase[] { isMetricSystemSI, ratedSpeed, isRatedPowerValueBeingTyped, ratedPower, absLoadTorqueAtRatedSpeed, momentOfInertia, loadCurveType, editCurve })
            {
                field.Enabled = enabled;
            }
        }
    }
}
