/*
 * Connects the custom motor editor's presenter to the page. The constructor builds an element for
 * each motor value, the five select fields, the two curve charts and the form buttons, and ties
 * each field and button to a presenter handler that reads Presenter when it runs. The
 * IMotorDataForm properties pass the elements' Value through as text. The select fields get their
 * options and first value through the Init methods. Enabled is switched in two ways: singly for
 * the four relative breakdown and pull-up values, and together by SetFieldsEnabled for every field
 * except articleNo. Because the last write wins, any single toggle must come after EnableAllFields
 * or DisableAllFieldsButArticleNo.
 */
using System.Linq.Expressions;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The custom motor editor on elements "MotorDataForm.*": the motor's data, its supply, its
    /// curve design and the DOL torque and current curves it gives. Each field runs the presenter's
    /// handler of the same name (SetTextBoxProperties brings no action here). The header (the
    /// label of MotorDataForm.Form) is "Edit" or "CreateNew".
    /// </summary>
    public class MotorDataFormView : FormViewBase, IMotorDataForm
    {
        /// <summary>
        /// The buttons are not stored: nothing here enables, disables or reads them.
        /// </summary>
        private readonly InputElementBase isMetricSystemSI;
        private readonly InputElementBase articleNo;
        private readonly InputElementBase manufacturer;
        private readonly NumericInputElement ratedPower;
        private readonly NumericInputElement momentOfInertia;
        private readonly NumericInputElement startingCurrentFactor;
        private readonly NumericInputElement ratedTorque;
        private readonly NumericInputElement relativeStartingTorque;
        private readonly NumericInputElement relativeBreakdownTorque;
        private readonly NumericInputElement relativeBreakdownSpeed;
        private readonly NumericInputElement relativePullUpSpeed;
        private readonly NumericInputElement relativePullUpTorque;
        private readonly NumericInputElement ratedSpeed;
        private readonly NumericInputElement ratedCurrent;
        private readonly InputElementBase curveType;
        private readonly InputElementBase frequency;
        private readonly InputElementBase voltage;
        private readonly InputElementBase numberOfPoles;
        private readonly InputElementBase efficiencyType;
        private readonly ChartElement torqueCurve;
        private readonly ChartElement currentCurve;

        public MotorDataFormView(RalranorEngine engine, UserInteraction userInteraction) : base(engine, "MotorDataForm", userInteraction)
        {
            // Each lambda captures this rather than a presenter, so the handler that runs is the
            // one on whatever presenter is assigned when the page sends the update. Until one is
            // assigned, an update throws.
            isMetricSystemSI = Field(nameof(IsMetricSystemSI), "check", null, () => Presenter.MetricChanged());
            // articleNo stays out of SetFieldsEnabled, so it remains editable when the other
            // fields are disabled.
            articleNo = Field(nameof(ArticleNo), "text", "OrderNoColumn_Description", () => Presenter.ArticleNoValueChanged());
            manufacturer = Field(nameof(Manufacturer), "text", "Manufacturer_Description", () => Presenter.ManufacturerValueChanged());
            ratedPower = Number(nameof(RatedPower), "RatedPower_Description", () => Presenter.RatedPowerValueChanged());
            ratedCurrent = Number(nameof(RatedCurrent), "RatedCurrent_Description", () => Presenter.RatedCurrentValueChanged());
            ratedTorque = Number(nameof(RatedTorque), "RatedTorque_Description", () => Presenter.RatedTorqueValueChanged());
            ratedSpeed = Number(nameof(RatedSpeed), "RatedSpeed_Description", () => Presenter.RatedSpeedValueChanged());
            momentOfInertia = Number(nameof(MomentOfInertia), "MomentOfInertiaColumn_Description", () => Presenter.MomentOfInertiaValueChanged());
            startingCurrentFactor = Number(nameof(StartingCurrentFactor), "StartingCurrentFactorColumn_Description", () => Presenter.StartingCurrentFactorValueChanged());
            relativeStartingTorque = Number(nameof(RelativeStartingTorque), "ModelPropertyDescription_RelativeStartingTorque", () => Presenter.RelativeStartingTorqueValueChanged());
            relativeBreakdownTorque = Number(nameof(RelativeBreakdownTorque), "RelativeBreakdownTorque_Description", () => Presenter.RelativeBreakdownTorqueValueChanged());
            relativeBreakdownSpeed = Number(nameof(RelativeBreakdownSpeed), "RelativeBreakdownSpeed_Description", () => Presenter.RelativeBreakdownSpeedValueChanged());
            relativePullUpTorque = Number(nameof(RelativePullUpTorque), "ModelPropertyDescription_RelativePullUpTorque", () => Presenter.RelativePullUpTorqueValueChanged());
            relativePullUpSpeed = Number(nameof(RelativePullUpSpeed), "ModelPropertyDescription_RelativePullUpSpeed", () => Presenter.RelativePullUpSpeedValueChanged());
            // The five select fields start with no options. InitCurveTypes, InitFrequency,
            // InitVoltage, InitNumberOfPoles and InitEfficiencyClass fill in their options and
            // values.
            curveType = Field(nameof(CurveType), "select", "CurveType_Description", () => Presenter.CurveTypeValueChanged());
            frequency = Field(nameof(Frequency), "select", "Frequency_Description", () => Presenter.FrequencyValueChanged());
            voltage = Field(nameof(Voltage), "select", "Voltage_Description", () => Presenter.VoltageValueChanged());
            numberOfPoles = Field(nameof(NumberOfPoles), "select", "NumberOfPoles_Description", () => Presenter.NumberOfPolesValueChanged());
            efficiencyType = Field(nameof(EfficiencyType), "select", "EfficiencyClassColumn_Description", () => Presenter.EfficiencyClassValueChanged());
            // Both charts declare a series under the same key "DOL". The AddDataPoint methods tell
            // the two curves apart by the chart they write to, not by the key.
            torqueCurve = Chart("TorqueCurve", ("DOL", "GraphTab_DOLTorqueOverSpeed_LegendText"));
            currentCurve = Chart("CurrentCurve", ("DOL", "GraphTab_DOLCurrentOverSpeed_LegendText"));

            FormButton("Ok", () => Presenter.OkButtonClicked());
            FormButton("Cancel", () => Presenter.CancelButtonClicked());
            FormButton("ClearForm", () => Presenter.ClearFormButtonClicked());
        }

        public MotorDataFormPresenter Presenter { get; set; }

        public bool IsMetricSystemSI
        {
            // A check element holds "true" or "false" as text, and IsChecked and CheckValue
            // convert between that text and bool.
            get => IsChecked(isMetricSystemSI);
            set => isMetricSystemSI.Value = CheckValue(value);
        }

        public string ArticleNo
        {
            // Each property passes the element's Value through unchanged: the getter returns
            // whatever text the page last sent or the presenter last set, with no parsing. For
            // example, the page sends "12.5" for RatedPower, and the presenter reads back "12.5".
            get => articleNo.Value;
            set => articleNo.Value = value;
        }

        public string RatedPower
        {
            get => ratedPower.Value;
            set => ratedPower.Value = value;
        }

        public string Manufacturer
        {
            get => manufacturer.Value;
            set => manufacturer.Value = value;
        }

        public string MomentOfInertia
        {
            get => momentOfInertia.Value;
            set => momentOfInertia.Value = value;
        }

        public string StartingCurrentFactor
        {
            get => startingCurrentFactor.Value;
            set => startingCurrentFactor.Value = value;
        }

        public string RatedTorque
        {
            get => ratedTorque.Value;
            set => ratedTorque.Value = value;
        }

        public string RelativeStartingTorque
        {
            get => relativeStartingTorque.Value;
            set => relativeStartingTorque.Value = value;
        }

        public string RelativeBreakdownTorque
        {
            get => relativeBreakdownTorque.Value;
            set => relativeBreakdownTorque.Value = value;
        }

        public string RelativeBreakdownSpeed
        {
            get => relativeBreakdownSpeed.Value;
            set => relativeBreakdownSpeed.Value = value;
        }

        public string RelativePullUpSpeed
        {
            get => relativePullUpSpeed.Value;
            set => relativePullUpSpeed.Value = value;
        }

        public string RelativePullUpTorque
        {
            get => relativePullUpTorque.Value;
            set => relativePullUpTorque.Value = value;
        }

        public string RatedSpeed
        {
            get => ratedSpeed.Value;
            set => ratedSpeed.Value = value;
        }

        public string RatedCurrent
        {
            get => ratedCurrent.Value;
            set => ratedCurrent.Value = value;
        }

        public string CurveType
        {
            get => curveType.Value;
            set => curveType.Value = value;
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

        public string NumberOfPoles
        {
            get => numberOfPoles.Value;
            set => numberOfPoles.Value = value;
        }

        public string EfficiencyType
        {
            get => efficiencyType.Value;
            set => efficiencyType.Value = value;
        }

        public void InitFrequency(string defaultValue, IEnumerable<KeyValuePair<string, string>> values)
        {
            // The call replaces the options and the selected value together, in that order (see
            // Init).
            Init(frequency, defaultValue, values);
        }

        public void InitVoltage(string defaultValue, IEnumerable<KeyValuePair<string, string>> values)
        {
            Init(voltage, defaultValue, values);
        }

        public void InitNumberOfPoles(string defaultValue, IEnumerable<KeyValuePair<string, string>> values)
        {
            Init(numberOfPoles, defaultValue, values);
        }

        public void InitEfficiencyClass(string defaultValue, IEnumerable<KeyValuePair<string, string>> values)
        {
            Init(efficiencyType, defaultValue, values);
        }

        public void ChangeFormHeaderTextToEdit()
        {
            Header = nameof(FormType.Edit);
        }

        public void ChangeFormHeaderTextToCreate()
        {
            Header = nameof(FormType.CreateNew);
        }

        public void SetTextBoxProperties(Expression<Func<IMotorDataForm, string>> selector, bool sign, int scale, DecimalScaleNumberCalculator calculatorFunction = null)
        {
            // sign and calculatorFunction are passed on as they come, and calculatorFunction is
            // null unless the caller gives one.
            StoreTextBoxProperties(selector, sign, scale, null, calculatorFunction);
        }

        public void InitCurveTypes(string type, IEnumerable<KeyValuePair<string, string>> values)
        {
            Init(curveType, type, values);
        }

        public void InsertUnitsIntoLabels(string currentUnit, string frequencyUnit, string speedUnit, string voltageUnit, string relativeSpeedUnit, string powerUnit, string momentOfInertiaUnit, string torqueUnit)
        {
            // Breakdown speed and pull-up speed share relativeSpeedUnit.
            ratedCurrent.Unit = currentUnit;
            frequency.Unit = frequencyUnit;
            ratedSpeed.Unit = speedUnit;
            voltage.Unit = voltageUnit;
            relativeBreakdownSpeed.Unit = relativeSpeedUnit;
            relativePullUpSpeed.Unit = relativeSpeedUnit;
            // Power, inertia and torque are set through FormatMetricDependentLabels, so a later
            // call to it alone changes exactly these three units and leaves the other units from
            // this call in place.
            FormatMetricDependentLabels(powerUnit, momentOfInertiaUnit, torqueUnit);
        }

        public void FormatMetricDependentLabels(string powerUnit, string momentOfInertiaUnit, string torqueUnit)
        {
            // Setting a unit to the text it already holds tells the page nothing. A unit system
            // switch that leaves a unit unchanged therefore sends no change for it.
            ratedPower.Unit = powerUnit;
            momentOfInertia.Unit = momentOfInertiaUnit;
            ratedTorque.Unit = torqueUnit;
        }

        public void AddDataPointToSeriesDOLTorqueOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "")
        {
            // The series key "DOL" matches the one the constructor declared for torqueCurve.
            // AddDataPointToSeriesDOLCurrentOverSpeed uses the same key on currentCurve.
            torqueCurve.AddPoint("DOL", xValue, yValue, showMarker, showValue, value);
        }

        public void AddDataPointToSeriesDOLCurrentOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "")
        {
            currentCurve.AddPoint("DOL", xValue, yValue, showMarker, showValue, value);
        }

        public void ClearCurves()
        {
            // Both curves are cleared together, so neither chart keeps points from an earlier
            // design next to new ones in the other.
            torqueCurve.Clear();
            currentCurve.Clear();
        }

        /// <summary>
        /// These eight methods each switch one relative field. SetFieldsEnabled also covers all
        /// four of these fields, so EnableAllFields or DisableAllFieldsButArticleNo called
        /// afterwards overrides any of these toggles.
        /// </summary>
        public void EnableRelativePullUpTorque()
        {
            relativePullUpTorque.Enabled = true;
        }

        public void EnableRelativePullUpSpeed()
        {
            relativePullUpSpeed.Enabled = true;
        }

        public void EnableRelativeBreakdownSpeed()
        {
            relativeBreakdownSpeed.Enabled = true;
        }

        public void EnableRelativeBreakdownTorque()
        {
            relativeBreakdownTorque.Enabled = true;
        }

        public void DisableRelativePullUpTorque()
        {
            relativePullUpTorque.Enabled = false;
        }

        public void DisableRelativePullUpSpeed()
        {
            relativePullUpSpeed.Enabled = false;
        }

        public void DisableRelativeBreakdownSpeed()
        {
            relativeBreakdownSpeed.Enabled = false;
        }

        public void DisableRelativeBreakdownTorque()
        {
            relativeBreakdownTorque.Enabled = false;
        }

        public void DisableAllFieldsButArticleNo()
        {
            // articleNo is absent from the list in SetFieldsEnabled, so it keeps whatever Enabled
            // state it had. The charts and the buttons are not switched either.
            SetFieldsEnabled(false);
        }

        public void EnableAllFields()
        {
            SetFieldsEnabled(true);
        }

        private void SetFieldsEnabled(bool enabled)
        {
            // new[] takes the common type of its items; the NumericInputElement items convert to
            // InputElementBase, which the other items already are. Each Enabled set goes through
            // Set, so a field already in the requested state tells nothing.
            foreach (var field in new[] { isMetricSystemSI, manufacturer, ratedPower, ratedCurrent, ratedTorque, ratedSpeed, momentOfInertia, startingCurrentFactor, relativeStartingTorque, relativeBreakdownTorque, relativeBreakdownSpeed, relativePullUpTorque, relativePullUpSpeed, curveType, frequency, voltage, numberOfPoles, efficiencyType })
            {
                field.Enabled = enabled;
            }
        }

        private static void Init(InputElementBase element, string defaultValue, IEnumerable<KeyValuePair<string, string>> values)
        {
            // Options are set before Value. Outside an engine call, the page therefore hears of
            // the new options before the new value. Inside an engine call, both changes are told
            // when the call ends, each only if it still differs.
            element.Options = values.ToArray();
            element.Value = defaultValue;
        }
    }
}
