/*
 * View contract for the data tab, through which DataTabPresenter reads and writes environment,
 * supply, motor and load inputs as strings. Lists are filled by Init or Update methods, many of
 * which take a unit and key/value pairs, and selections travel through the matching string
 * properties. Actual... properties sit beside the entered rated current and power, with further
 * actual torque values. The motor torque, motor current and load torque charts each have a Clear
 * method and an AddDataPoint method. Enabled and Visible flags let the presenter switch load
 * fields on and off.
 */
using RALRANOR_3RW.Presenter;
using System.Collections.Generic;
using System.Linq.Expressions;
using System;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IDataTabControl
    {
        DataTabPresenter Presenter { get; set; }
        
        void InitTemperature(string unit, IEnumerable<KeyValuePair<string, string>> values);
        void InitAltitude(string unit, IEnumerable<KeyValuePair<string, string>> values);
        string Temperature { get; set; }
        string Altitude { get; set; }

        void InitFrequency(string unit, IEnumerable<KeyValuePair<string, string>> values);
        void InitVoltage(string unit, IEnumerable<KeyValuePair<string, string>> values);
        void InitRelStartingCurrentLimitList(string unit, IEnumerable<KeyValuePair<string, string>> values);
        string Frequency { get; set; }
        string Voltage { get; set; }
        string RelStartingCurrentLimit { get; set; }
        bool IsITNetwork { get; set; }

        bool IsAutoSelectionWrtRatedCurrent { get; set; }

        void InitRatedCurrent(string unit);
        string RatedCurrent { get; set; }

        /// <summary>
        /// ActualRatedCurrent is separate from RatedCurrent, so the entered value and the value
        /// shown as actual can differ.
        /// </summary>
        string ActualRatedCurrent { get; set; }

        void InitRatedPower(string unit);
        string RatedPower { get; set; }

        string ActualRatedPower { get; set; }

        void InitRatedTorque(string unit);
        string ActualRatedTorque { get; set; }

        string ActualRelBreakDownTorque { get; set; }
        string ActualRelPullupTorque { get; set; }

        void InitNumberOfPoles(IEnumerable<KeyValuePair<string, string>> values);
        string NumberOfPoles { get; set; }

        void InitServiceFactor(IEnumerable<KeyValuePair<string, string>> values);
        string ServiceFactor { get; set; }

        string Manufacturer { get; set; }
        string MotorLabel { get; set; }

        void ClearMotorTorqueCurve();
        /// <summary>
        /// showMarker and showValue are required here, while the load torque curve's method
        /// defaults them to false and value to an empty string.
        /// </summary>
        void AddDataPointToMotorTorqueCurve(double xValue, double yValue, bool showMarker, bool showValue, string value = "");

        void ClearMotorCurrentCurve();
        void AddDataPointToMotorCurrentCurve(double xValue, double yValue, bool showMarker, bool showValue, string value = "");

        bool IsSimulationBasedOnLoadClass { get; set; }
        void UpdateLoadTypeOptions(IEnumerable<KeyValuePair<string, string>> values);

        void InitTorqueAtRatedSpeed(string unit);
        void InitMomentOfInertiaLoadShaft(string unit);

        void InitLoadClassList();
        void UpdateMomentOfInertiaEstimatorOptions(IEnumerable<KeyValuePair<string, string>> values);

        string LoadType { get; set; }
        string SelectedLoadClass { get; set; }
        string TorqueAtRatedSpeed { get; set; }
        /// <summary>
        /// TorqueAtRatedSpeed is text, but its bounds are held as doubles.
        /// </summary>
        double TorqueAtRatedSpeedUpperLimit { get; set; }
        double TorqueAtRatedSpeedLowerLimit { get; set; }
        string MomentOfInertia { get; set; }
        string EstimationMethod { get; set; }
        string StartingTime { get; set; }
        bool IsDOLStartingType { get; set; }

        bool MomentOfInertiaFieldEnabled { get; set; }
        bool TorqueAtRatedSpeedFieldEnabled { get; set; }
        bool EstimationMethodFieldEnabled { get; set; }
        bool StartingTimeSectionEnabled { get; set; }
        /// <summary>
        /// The starting time section has separate Enabled and Visible flags, so it can be shown
        /// while locked.
        /// </summary>
        bool StartingTimeSectionVisible { get; set; }


        void ClearLoadTorqueCurve();
        void AddDataPointToLoadTorqueCurve(double xValue, double yValue, bool showMarker = false, bool showValue = false, string value = "");

        void ClearFocus();
        /// <summary>
        /// Same selector-based setup as on the additional functions form, with an optional
        /// calculatorFunction delegate that defaults to null.
        /// </summary>
        void SetTextBoxProperties(Expression<Func<IDataTabControl, string>> selector, bool sign, int scale, Action action, DecimalScaleNumberCalculator calculatorFunction = null);
    }
}
