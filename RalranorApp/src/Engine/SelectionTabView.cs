/*
 * Binds the starter selection page elements, all built once in the constructor under the
 * "SelectionTab" prefix, to the members the presenter calls through ISelectionTabControl. Data
 * flows both ways: the presenter writes options, values, limits, chart points and labels into the
 * elements, and user changes on fields and buttons run presenter handlers that are looked up
 * through the Presenter property only when they fire. The only state besides the elements is the
 * presenter itself. Assigning it turns on a loading flag, and while that flag is on, a new
 * SelectedStarterId is stored without a selection-change call. The chart's six series are
 * addressed by the same names in the constructor and in the AddDataPointTo methods.
 */
using System.Linq.Expressions;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;
using static RALRANOR_3RW.Presenter.SelectionTabPresenter;

namespace Ralranor.Engine
{
    /// <summary>
    /// The starter selection on elements "SelectionTab.*": the start profile, the suitable
    /// starters (rows of Starters; SelectedStarterId takes a row's id, which is new after every
    /// filter), the chosen starter's options, article numbers, feeder components and contactors,
    /// and the soft start cycle chart.
    /// </summary>
    public class SelectionTabView : ViewBase, ISelectionTabControl
    {
        /// <summary>
        /// The suitable-starter list: SetList fills its rows and InsertUnitIntoRatedCurrentHeader
        /// sets its unit.
        /// </summary>
        private readonly ListElement starters;
        /// <summary>
        /// Numeric inputs whose MinValue and MaxValue are nullable; the limit properties below read
        /// an unset bound as NaN.
        /// </summary>
        private readonly NumericInputElement minimumStartsPerHour;
        private readonly NumericInputElement onPeriod;
        private readonly InputElementBase startingProfileEnabled;
        /// <summary>
        /// A check element used as the loading flag rather than as a user choice: Presenter's
        /// setter turns it on and the SelectedStarterId setter reads it.
        /// </summary>
        private readonly InputElementBase loadingElement;
        private readonly InputElementBase isSelectedSoftStarterInsideDeltaElement;
        private readonly InputElementBase additionalParametersNotice;
        private readonly InputElementBase activeFilterCount;
        private readonly InputElementBase maxCurrentValue;
        private readonly InputElementBase subHeaders;
        /// <summary>
        /// Holds the chosen row's id as text. Both a change on the page and the SelectedStarterId
        /// setter can lead to SoftStarterSelectionChanged.
        /// </summary>
        private readonly InputElementBase selectedStarterId;
        private readonly ChartElement softStartCycleCurve;
        private readonly InputElementBase startingPhaseLabel;
        private readonly InputElementBase operationalPhaseLabel;
        private readonly InputElementBase stoppingPhaseLabel;
        private readonly InputElementBase offPhaseLabel;
        private readonly InputElementBase controlSupplyVoltage;
        private readonly InputElementBase terminalsType;
        private readonly InputElementBase mainSupplyVoltage;
        private readonly InputElementBase articleNumberOld;
        private readonly InputElementBase articleNumbersNew;
        private readonly InputElementBase articleNumberDetailsNew;
        private readonly InputElementBase feederComponentsCoordinationType1;
        private readonly InputElementBase feederComponentsCoordinationType2;
        private readonly InputElementBase contactorsList;
        private readonly InputElementBase isContactorMandatory;
        private readonly InputElementBase finalMLFB;
        private readonly ActionElement order;
        /// <summary>
        /// Backing field, so that assigning Presenter can also raise the loading flag.
        /// </summary>
        private SelectionTabPresenter presenter;

        public SelectionTabView(RalranorEngine engine) : base(engine, "SelectionTab")
        {
            starters = List("Starters", "Softstarter_Description");
            Button("StartersTitle", () => Presenter.StartersTitleClicked());
            // Each handler is a lambda that reads Presenter when the element changes, not when the
            // view is built. A presenter assigned after construction therefore receives the
            // changes, but it must be set before any change arrives.
            selectedStarterId = Field(nameof(SelectedStarterId), "text", null, () => Presenter.SoftStarterSelectionChanged());
            startingProfileEnabled = Field(nameof(StartingProfileEnabled), "check", null, () => Presenter.MinimumStartsPerHourCheckChanged());
            minimumStartsPerHour = Number(nameof(MinimumStartsPerHour), "ModelPropertyDescription_NumberOfStartsPerHour");
            onPeriod = Number(nameof(OnPeriod), "ModelPropertyDescription_OnPeriod");
            // Built with Output rather than Field, so it has no change handler; only code writes
            // the flag.
            loadingElement = Output(nameof(LoadingElement), null, "check");
            isSelectedSoftStarterInsideDeltaElement = Output(nameof(IsSelectedSoftStarterInsideDeltaElement), "InsideDelta_Description", "check");
            // The notice starts hidden, and only ShowAdditionalParametersNotice makes it visible.
            additionalParametersNotice = Output("AdditionalParametersNotice");
            additionalParametersNotice.Visible = false;
            activeFilterCount = Output("ActiveFilterCount");
            maxCurrentValue = Output("MaxCurrentValue", "Max_Supported_Current_Text");
            subHeaders = Output("SubHeaders");
            Button("SelectAdditionalFunctions", () => Presenter.SelectAdditionalFunctionsClicked());

            // Six named series. The names are the keys AddPoint uses in the AddDataPointTo
            // methods, so renaming one here needs the same change there. Only the on period series
            // gets a second value, the same key the OnPeriod number field uses.
            softStartCycleCurve = Chart("SoftStartCycleCurve",
                ("FirstStartingPhase", null),
                ("OperationalPhase", null),
                ("StoppingPhase", null),
                ("OffPhase", null),
                ("OnPeriodPhase", "ModelPropertyDescription_OnPeriod"),
                ("SecondStartingPhase", null));
            // Only four phases have label elements; the on period and second starting series have
            // none.
            startingPhaseLabel = Output("SoftStartCycleStartingPhaseLabel");
            operationalPhaseLabel = Output("SoftStartCycleOperationalPhaseLabel");
            stoppingPhaseLabel = Output("SoftStartCycleStoppingPhaseLabel");
            offPhaseLabel = Output("SoftStartCycleOffPhaseLabel");

            // Each select's option list is replaced as a whole by its matching Update method, and
            // a change on the page calls its own presenter handler.
            controlSupplyVoltage = Field(nameof(ControlSupplyVoltage), "select", "SelectionTab_ControlSupplyVoltage_Description", () => Presenter.ControlSupplyVoltageChanged());
            terminalsType = Field(nameof(TerminalsType), "select", "Terminal_Options_Text", () => Presenter.TypeOfTerminalsChanged());
            mainSupplyVoltage = Field(nameof(MainSupplyVoltage), "select", "Supported_Voltages_Text", () => Presenter.MainSupplyVoltageChanged());
            articleNumberOld = Field(nameof(ArticleNumber_old), "select", null, () => Presenter.ArticleNumberSelectionChanged_old());
            // The new article numbers and their details are output "details" elements without
            // change handlers, unlike the old select above them.
            articleNumbersNew = Output("ArticleNumbers_new", null, "details");
            articleNumberDetailsNew = Output("ArticleNumberDetails_new", null, "details");
            feederComponentsCoordinationType1 = Output("FeederComponentsCoordinationType1Details", null, "details");
            feederComponentsCoordinationType2 = Output("FeederComponentsCoordinationType2Details", null, "details");
            contactorsList = Output("ContactorsListDetails", null, "details");
            isContactorMandatory = Output("IsContactorMandatory", null, "check");
            // A plain output the presenter writes; nothing in this view derives it from
            // ArticleNumber_old.
            finalMLFB = Output(nameof(FinalMLFB));
            // The button is kept in a field so EnableOrder and DisableOrder can switch it.
            order = Button("Order", () => Presenter.OrderButtonClicked());
        }

        /// <summary>
        /// A presenter built on the view loads it until its InitView ends, so the starter it starts
        /// with (that of an opened project, with its options) is its own, not a new choice.
        /// </summary>
        public SelectionTabPresenter Presenter
        {
            get => presenter;
            set
            {
                presenter = value;
                // Every assignment sets the flag, even assigning the same presenter again. Nothing
                // in this view clears it, so SelectedStarterId changes reach the presenter only
                // after LoadingElement is set back to false.
                LoadingElement = true;
            }
        }

        public void InsertUnitIntoRatedCurrentHeader(string ratedCurrentUnit = "")
        {
            // With the default empty string, the header shows no unit.
            starters.Unit = ratedCurrentUnit;
        }

        public void SetList(IEnumerable<ViewSoftStarter> starters)
        {
            // The rows are cast to object to fit the untyped Rows and are copied into an array
            // here. Changes made later to the source sequence do not reach the list.
            this.starters.Rows = starters.Cast<object>().ToArray();
        }

        public string MinimumStartsPerHour
        {
            get => minimumStartsPerHour.Value;
            set => minimumStartsPerHour.Value = value;
        }

        public double MinimumStartsPerHourUpperLimit
        {
            // NaN stands for "no limit set" because MaxValue is nullable. Before any upper limit
            // is written the getter returns NaN, and every comparison with NaN is false.
            get => minimumStartsPerHour.MaxValue ?? double.NaN;
            set => minimumStartsPerHour.MaxValue = value;
        }

        public double MinimumStartsPerHourLowerLimit
        {
            get => minimumStartsPerHour.MinValue ?? double.NaN;
            set => minimumStartsPerHour.MinValue = value;
        }

        public string OnPeriod
        {
            get => onPeriod.Value;
            set => onPeriod.Value = value;
        }

        public double OnPeriodUpperLimit
        {
            // Same rule as the starts-per-hour limits: an unset bound reads as NaN.
            get => onPeriod.MaxValue ?? double.NaN;
            set => onPeriod.MaxValue = value;
        }

        public double OnPeriodLowerLimit
        {
            get => onPeriod.MinValue ?? double.NaN;
            set => onPeriod.MinValue = value;
        }

        public bool StartingProfileEnabled
        {
            // IsChecked and CheckValue convert between a bool and the element's value; every check
            // element in this view uses them.
            get => IsChecked(startingProfileEnabled);
            set => startingProfileEnabled.Value = CheckValue(value);
        }

        public void DisableStartCharacteristicFields()
        {
            minimumStartsPerHour.Enabled = false;
            onPeriod.Enabled = false;
        }

        public void EnableStartCharacteristicFields()
        {
            minimumStartsPerHour.Enabled = true;
            onPeriod.Enabled = true;
        }

        public bool LoadingElement
        {
            // The loading flag is stored on the page like any other check value, so its state is
            // whatever the element currently holds.
            get => IsChecked(loadingElement);
            set => loadingElement.Value = CheckValue(value);
        }

        public bool IsSelectedSoftStarterInsideDeltaElement
        {
            get => IsChecked(isSelectedSoftStarterInsideDeltaElement);
            set => isSelectedSoftStarterInsideDeltaElement.Value = CheckValue(value);
        }

        public void ShowAdditionalParametersNotice()
        {
            additionalParametersNotice.Visible = true;
        }

        public void HideAdditionalParametersNotice()
        {
            additionalParametersNotice.Visible = false;
        }

        /// <summary>
        /// The count arrives already formatted as text and is shown unchanged.
        /// </summary>
        public void ActiveFilterCount(string count)
        {
            activeFilterCount.Value = count;
        }

        public void SetMaxCurrentValue(string current)
        {
            maxCurrentValue.Value = current;
        }

        public void SetTextBoxProperties(Expression<Func<ISelectionTabControl, string>> selector, bool sign, int scale, Action action)
        {
            // Passes the selector, sign, scale and action straight to the base class's
            // StoreTextBoxProperties.
            StoreTextBoxProperties(selector, sign, scale, action);
        }

        public void UpdateSubHeaders(string safetyLevel)
        {
            // The safety level text becomes the sub headers' value as it is.
            subHeaders.Value = safetyLevel;
        }

        /// <summary>
        /// As a selection list raises its change when its selected row is set, another starter
        /// the presenter picks after a filter takes the path of a choice of the user (the cycle,
        /// the contactors of the article numbers, the order list). While the presenter loads the
        /// list it keeps its own starter under a new id.
        /// </summary>
        public string SelectedStarterId
        {
            get => selectedStarterId.Value;
            set
            {
                // Setting the id already shown returns at once, so setting the same starter again
                // raises no second selection change. For example, if the element holds "7" and the
                // presenter sets "7", the presenter is not called.
                if (value == selectedStarterId.Value)
                {
                    return;
                }
                selectedStarterId.Value = value;
                // While loading, the id is written but the presenter is not notified, so the
                // starter it is loading is not treated as a new choice.
                if (!LoadingElement)
                {
                    Presenter.SoftStarterSelectionChanged();
                }
            }
        }

        public void EnableSoftStartCycleCurve()
        {
            softStartCycleCurve.Enabled = true;
        }

        public void DisableSoftStartCycleCurve()
        {
            softStartCycleCurve.Enabled = false;
        }

        public void ClearSoftStartCycleCurve()
        {
            // Clearing the points leaves the phase labels in place; ClearSoftStartCycleCurveLabels
            // resets those separately.
            softStartCycleCurve.Clear();
        }

        public void ClearSoftStartCycleCurveLabels()
        {
            // Each label is cleared with an empty string, not null.
            startingPhaseLabel.Value = "";
            operationalPhaseLabel.Value = "";
            stoppingPhaseLabel.Value = "";
            offPhaseLabel.Value = "";
        }

        public void AddDataPointToFirstStartingPhaseSeriesSoftStartCycle(double xValue, double yValue, bool showMarker, bool showValue = false, string value = "")
        {
            // showValue and value are optional; by default a point carries no value text.
            softStartCycleCurve.AddPoint("FirstStartingPhase", xValue, yValue, showMarker, showValue, value);
        }

        public void AddDataPointToOperationalPhaseSeriesSoftStartCycle(double xValue, double yValue, bool showMarker, bool showValue = false, string value = "")
        {
            softStartCycleCurve.AddPoint("OperationalPhase", xValue, yValue, showMarker, showValue, value);
        }

        public void AddDataPointToStoppingPhaseSeriesSoftStartCycle(double xValue, double yValue, bool showMarker, bool showValue = false, string value = "")
        {
            softStartCycleCurve.AddPoint("StoppingPhase", xValue, yValue, showMarker, showValue, value);
        }

        public void AddDataPointToOffPhaseSeriesSoftStartCycle(double xValue, double yValue, bool showMarker, bool showValue = false, string value = "")
        {
            softStartCycleCurve.AddPoint("OffPhase", xValue, yValue, showMarker, showValue, value);
        }

        public void AddDataPointToSecondStartingPhaseSeriesSoftStartCycle(double xValue, double yValue, bool showMarker, bool showValue = false, string value = "")
        {
            softStartCycleCurve.AddPoint("SecondStartingPhase", xValue, yValue, showMarker, showValue, value);
        }

        public void AddDataPointToOnPeriodPhaseSeriesSoftStartCycle(double xValue, double yValue, bool showMarker, bool showValue = false, string value = "")
        {
            // The on period series is filled the same way as the others, though it has no label
            // element.
            softStartCycleCurve.AddPoint("OnPeriodPhase", xValue, yValue, showMarker, showValue, value);
        }

        public void SetSoftStartCycleStartingPhaseLabel(string startingTime)
        {
            startingPhaseLabel.Value = startingTime;
        }

        public void SetSoftStartCycleOperationalPhaseLabel(string operationalTime)
        {
            operationalPhaseLabel.Value = operationalTime;
        }

        public void SetSoftStartCycleStoppingPhaseLabel(string stoppingTime)
        {
            stoppingPhaseLabel.Value = stoppingTime;
        }

        public void SetSoftStartCycleOffPhaseLabel(string offTime)
        {
            offPhaseLabel.Value = offTime;
        }

        public void UpdateControlSupplyVoltageOptions(IEnumerable<KeyValuePair<string, string>> values)
        {
            // Replaces the full option list; the selected value is not touched here, and
            // ControlSupplyVoltage sets it separately.
            controlSupplyVoltage.Options = values.ToArray();
        }

        public string ControlSupplyVoltage
        {
            get => controlSupplyVoltage.Value;
            set => controlSupplyVoltage.Value = value;
        }

        public void UpdateTypeOfTerminalsOptions(IEnumerable<KeyValuePair<string, string>> values)
        {
            terminalsType.Options = values.ToArray();
        }

        public string TerminalsType
        {
            get => terminalsType.Value;
            set => terminalsType.Value = value;
        }

        public void UpdateMainSupplyVoltageOptions(IEnumerable<KeyValuePair<string, string>> values)
        {
            mainSupplyVoltage.Options = values.ToArray();
        }

        public string MainSupplyVoltage
        {
            get => mainSupplyVoltage.Value;
            set => mainSupplyVoltage.Value = value;
        }

        /// <summary>
        /// Values are "description + article number"; the chosen key sets FinalMLFB.
        /// </summary>
        public void UpdateArticleNumbersOptions_old(IEnumerable<KeyValuePair<string, string>> values)
        {
            // Unlike the new article numbers, this select has a change handler, which calls
            // ArticleNumberSelectionChanged_old.
            articleNumberOld.Options = values.ToArray();
        }

        /// <summary>
        /// Values are bare article numbers, which the page hands to AddToOrderList.
        /// </summary>
        public void UpdateArticleNumbersOptions_new(IEnumerable<KeyValuePair<string, string>> values)
        {
            articleNumbersNew.Options = values.ToArray();
        }

        /// <summary>
        /// The descriptions of the article numbers, under the same keys.
        /// </summary>
        public void UpdateArticleNumbersOptionDetails_new(IEnumerable<KeyValuePair<string, string>> details)
        {
            articleNumberDetailsNew.Options = details.ToArray();
        }

        public void UpdateFeederComponentsCoordinationType1Details(IEnumerable<KeyValuePair<string, string>> feederComponentsDetails, bool isEnabled)
        {
            // Options and the enabled state come from the same call, so the presenter sets both
            // together for each coordination type.
            feederComponentsCoordinationType1.Options = feederComponentsDetails.ToArray();
            feederComponentsCoordinationType1.Enabled = isEnabled;
        }

        public void UpdateFeederComponentsCoordinationType2Details(IEnumerable<KeyValuePair<string, string>> feederComponentsDetails, bool isEnabled)
        {
            feederComponentsCoordinationType2.Options = feederComponentsDetails.ToArray();
            feederComponentsCoordinationType2.Enabled = isEnabled;
        }

        public void UpdateContactorsListDetails(IEnumerable<KeyValuePair<string, string>> contactorsDetails, bool isContactorMandatory)
        {
            contactorsList.Options = contactorsDetails.ToArray();
            // The mandatory flag is rewritten as a check value on every contactor update, next to
            // the new list.
            this.isContactorMandatory.Value = CheckValue(isContactorMandatory);
        }

        public string ArticleNumber_old
        {
            get => articleNumberOld.Value;
            set => articleNumberOld.Value = value;
        }

        public string FinalMLFB
        {
            get => finalMLFB.Value;
            set => finalMLFB.Value = value;
        }

        /// <summary>
        /// Only the Order button's enabled state is set here; its click goes to OrderButtonClicked.
        /// </summary>
        public void EnableOrder()
        {
            order.Enabled = true;
        }

        public void DisableOrder()
        {
            order.Enabled = false;
        }
    }
}
