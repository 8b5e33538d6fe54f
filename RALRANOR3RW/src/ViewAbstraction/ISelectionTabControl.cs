/*
 * Defines the contract between the selection tab view and SelectionTabPresenter: the presenter
 * reads user inputs as strings and pushes data back as lists, key/value option sets, limits,
 * labels and chart points. Many inputs pair a string value with setters for its options or numeric
 * limits, and many view features come as enable/disable or show/hide method pairs. The soft start
 * cycle chart has clear methods, one add method per phase series, and per-phase label setters.
 */
using RALRANOR_3RW.Presenter;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using static RALRANOR_3RW.Presenter.SelectionTabPresenter;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface ISelectionTabControl
    {
        /// <summary>
        /// Settable, so the link to the presenter can be made after the view exists.
        /// </summary>
        SelectionTabPresenter Presenter { get; set; }
        void InsertUnitIntoRatedCurrentHeader(string ratedCurrentUnit = "");
        void SetList(IEnumerable<ViewSoftStarter> starters);
        /// <summary>
        /// Held as a string while both limits are doubles, so the value must be parsed before any
        /// range check against them; OnPeriod follows the same pattern.
        /// </summary>
        string MinimumStartsPerHour { get; set; }
        double MinimumStartsPerHourUpperLimit { get; set; }
        double MinimumStartsPerHourLowerLimit { get; set; }
        string OnPeriod { get; set; }
        double OnPeriodUpperLimit { get; set; }
        double OnPeriodLowerLimit { get; set; }
        bool StartingProfileEnabled { get; set; }
        void DisableStartCharacteristicFields();
        void EnableStartCharacteristicFields();
        bool LoadingElement { get; set; }
        bool IsSelectedSoftStarterInsideDeltaElement { get; set; }
        void ShowAdditionalParametersNotice();
        void HideAdditionalParametersNotice();
        void ActiveFilterCount(string count);
        void SetMaxCurrentValue(string current);
        /// <summary>
        /// The selector is an expression tree over this interface that returns a string, such as v
        /// =&gt; v.OnPeriod, so an implementation can inspect which property it names instead of
        /// only calling it.
        /// </summary>
        void SetTextBoxProperties(Expression<Func<ISelectionTabControl, string>> selector, bool sign, int scale, Action action);
        void UpdateSubHeaders(string safetyLevel);
        string SelectedStarterId { get; set; }
        void EnableSoftStartCycleCurve();
        void DisableSoftStartCycleCurve();
        void ClearSoftStartCycleCurve();
        void ClearSoftStartCycleCurveLabels();
        /// <summary>
        /// Each phase has its own add method; showValue defaults to false and value to an empty
        /// string, so a plain call only places the point with the given marker choice.
        /// </summary>
        void AddDataPointToFirstStartingPhaseSeriesSoftStartCycle(double xValue, double yValue, bool showMarker, bool showValue = false, string value = "");
        void AddDataPointToOperationalPhaseSeriesSoftStartCycle(double xValue, double yValue, bool showMarker, bool showValue = false, string value = "");
        void AddDataPointToStoppingPhaseSeriesSoftStartCycle(double xValue, double yValue, bool showMarker, bool showValue = false, string value = "");
        void AddDataPointToOffPhaseSeriesSoftStartCycle(double xValue, double yValue, bool showMarker, bool showValue = false, string value = "");
        void AddDataPointToSecondStartingPhaseSeriesSoftStartCycle(double xValue, double yValue, bool showMarker, bool showValue = false, string value = "");
        void AddDataPointToOnPeriodPhaseSeriesSoftStartCycle(double xValue, double yValue, bool showMarker, bool showValue = false, string value = "");
        void SetSoftStartCycleStartingPhaseLabel(string startingTime);
        void SetSoftStartCycleOperationalPhaseLabel(string operationalTime);
        void SetSoftStartCycleStoppingPhaseLabel(string stoppingTime);
        void SetSoftStartCycleOffPhaseLabel(string offTime);
        /// <summary>
        /// Options arrive as key/value pairs and the chosen one is exposed through the string
        /// property that follows, as for terminals type and main supply voltage too.
        /// </summary>
        void UpdateControlSupplyVoltageOptions(IEnumerable<KeyValuePair<string, string>> values);
        string ControlSupplyVoltage { get; set; }
        void UpdateTypeOfTerminalsOptions(IEnumerable<KeyValuePair<string, string>> values);
        string TerminalsType { get; set; }
        void UpdateMainSupplyVoltageOptions(IEnumerable<KeyValuePair<string, string>> values);
        string MainSupplyVoltage { get; set; }
        void UpdateArticleNumbersOptions_old(IEnumerable<KeyValuePair<string, string>> values);
        void UpdateArticleNumbersOptions_new(IEnumerable<KeyValuePair<string, string>> values);
        void UpdateArticleNumbersOptionDetails_new(IEnumerable<KeyValuePair<string, string>> details);
        void UpdateFeederComponentsCoordinationType1Details(IEnumerable<KeyValuePair<string, string>> feederComponentsDetails, bool isEnabled);
        void UpdateFeederComponentsCoordinationType2Details(IEnumerable<KeyValuePair<string, string>> feederComponentsDetails, bool isEnabled);
        void UpdateContactorsListDetails(IEnumerable<KeyValuePair<string, string>> contactorsDetails, bool isContactorMandatory);
        string ArticleNumber_old {get;set;}
        string FinalMLFB { get; set; }
        void EnableOrder();
        void DisableOrder();
    }
}
