/*
 * Motor editor dialog: every motor value is a string property, and the frequency, voltage, poles
 * and efficiency choices are filled by Init methods taking a default value and key/value pairs.
 * Units go into labels through InsertUnitsIntoLabels and FormatMetricDependentLabels, the latter
 * taking only the power, inertia and torque units. The preview chart holds DOL torque and current
 * series, both emptied by ClearCurves. The relative breakdown and pull-up fields each have an
 * Enable/Disable pair, and DisableAllFieldsButArticleNo limits input to the article number.
 */
using RALRANOR_3RW.Presenter;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IMotorDataForm : IViewBase<IMotorDataForm, MotorDataFormPresenter>, IUserInteractionService
    {
        bool IsMetricSystemSI { get; set; }
        string ArticleNo { get; set; }
        string RatedPower { get; set; }
        string Manufacturer { get; set; }
        string MomentOfInertia { get; set; }
        string StartingCurrentFactor { get; set; }
        string RatedTorque { get; set; }
        string RelativeStartingTorque { get; set; }
        string RelativeBreakdownTorque { get; set; }
        string RelativeBreakdownSpeed { get; set; }
        string RelativePullUpSpeed { get; set; }
        string RelativePullUpTorque { get; set; }
        string RatedSpeed { get; set; }
        string RatedCurrent { get; set; }
        string CurveType { get; set; }

        string Frequency { get; set; }
        string Voltage { get; set; }
        string NumberOfPoles { get; set; }
        string EfficiencyType { get; set; }

        void InitFrequency(string defaultValue, IEnumerable<KeyValuePair<string, string>> values);
        void InitVoltage(string defaultValue, IEnumerable<KeyValuePair<string, string>> values);
        void InitNumberOfPoles(string defaultValue, IEnumerable<KeyValuePair<string, string>> values);
        void InitEfficiencyClass(string defaultValue, IEnumerable<KeyValuePair<string, string>> values);
        void ChangeFormHeaderTextToEdit();
        void ChangeFormHeaderTextToCreate();

        /// <summary>
        /// Unlike the load form's version, this setup keeps sign and an optional calculatorFunction
        /// but takes no action.
        /// </summary>
        void SetTextBoxProperties(Expression<Func<IMotorDataForm, string>> selector, bool sign, int scale, DecimalScaleNumberCalculator calculatorFunction = null);
        /// <summary>
        /// The current type comes first, followed by the list of choices.
        /// </summary>
        void InitCurveTypes(string type, IEnumerable<KeyValuePair<string, string>> values);
        void InsertUnitsIntoLabels(string currentUnit, string frequencyUnit, string speedUnit, string voltageUnit, string relativeSpeedUnit, string powerUnit, string momentOfInertiaUnit, string torqueUnit);
        void FormatMetricDependentLabels(string powerUnit, string momentOfInertiaUnit, string torqueUnit);
        void AddDataPointToSeriesDOLTorqueOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "");
        void AddDataPointToSeriesDOLCurrentOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "");
        void ClearCurves();
        void CloseForm();
        Task Run();
        void EnableRelativePullUpTorque();
        void EnableRelativePullUpSpeed();
        void EnableRelativeBreakdownSpeed();
        void EnableRelativeBreakdownTorque();
        void DisableRelativePullUpTorque();
        void DisableRelativePullUpSpeed();
        void DisableRelativeBreakdownSpeed();
        void DisableRelativeBreakdownTorque();
        void DisableAllFieldsButArticleNo();
        void EnableAllFields();
    }
}
