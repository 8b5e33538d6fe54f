/*
 * View contract for the graph tab. Starting current, time, voltage and torque are carried as
 * strings; relative current, time and voltage have double upper and lower limits, and unit labels
 * are set through Set...Unit methods. There are two plots: torque over speed with DOL, SOST and
 * load series, and current over speed with DOL and SOST series, each cleared by its own method.
 * Set...Enability methods take an isDisabled flag, so passing true turns the field off.
 */
using RALRANOR_3RW.Presenter;
using System.Linq.Expressions;
using System;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IGraphTabControl
    {
        GraphTabPresenter Presenter { get; set; }

        bool IsCurrentLimiting { get; set; }

        string RelStartingCurrent { get; set; }
        double RelStartingCurrentUpperLimit { get; set; }
        double RelStartingCurrentLowerLimit { get; set; }

        string AbsStartingCurrent { get; set; }
        void SetAbsStartingCurrentUnit(string unit);

        string StartingTime { get; set; }
        double StartingTimeUpperLimit { get; set; }
        double StartingTimeLowerLimit { get; set; }
        void SetStartingTimeUnit(string unit);

        string StartingVoltage { get; set; }
        double StartingVoltageUpperLimit { get; set; }
        double StartingVoltageLowerLimit { get; set; }
        void SetStartingVoltageUnit(string unit);

        /// <summary>
        /// RealStartingTime and the torque values have no limit pair, unlike the three inputs
        /// above.
        /// </summary>
        string RealStartingTime { get; set; }
        void SetRealStartingTimeUnit(string unit);

        string RelStartingTorque { get; set; }
        string AbsStartingTorque { get; set; }
        void SetAbsStartingTorqueUnit(string unit);

        /// <summary>
        /// There is no calculatorFunction parameter here, unlike the data tab's version.
        /// </summary>
        void SetTextBoxProperties(Expression<Func<IGraphTabControl, string>> selector, bool sign, int scale, Action action);

        void ClearTorqueOverSpeedCurve();
        void AddDataPointToSeriesDOLTorqueOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "");
        void AddDataPointToSeriesSOSTTorqueOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "");
        void AddDataPointToSeriesLoadTorqueOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "");
        void ClearCurrentOverSpeedCurve();
        void AddDataPointToSeriesDOLCurrentOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "");
        void AddDataPointToSeriesSOSTCurrentOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "");

        void SetAbsStartingCurrentEnability(bool isDisabled);
        void SetRealStartingTimeEnability(bool isDisabled);
        void SetIsCurrentLimitingEnability(bool isDisabled);
        void SetRelStartingCurrentEnability(bool isDisabled);
    }
}
