/*
 * Binds the application parameters tab to GraphTabPresenter through IGraphTabControl, in the same
 * way DataTabView binds the data tab. Only the current-limiting check box carries a change lambda.
 * The seven numeric entries get their actions later from the presenter through
 * SetTextBoxProperties. The presenter sets units and limits per field, reads and writes values as
 * strings, and redraws each chart by clearing it and adding points series by series. The four
 * Set...Enability methods turn entries on and off with an inverted flag.
 */
using System.Linq.Expressions;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The application parameters on elements "GraphTab.*": starting voltage, time and current,
    /// the torques, the real starting time, and the torque and current curves over the speed.
    /// </summary>
    public class GraphTabView : ViewBase, IGraphTabControl
    {
        /// <summary>
        /// isCurrentLimiting is the only field that is not a NumericInputElement.
        /// </summary>
        private readonly InputElementBase isCurrentLimiting;
        private readonly NumericInputElement relStartingCurrent;
        private readonly NumericInputElement absStartingCurrent;
        private readonly NumericInputElement startingTime;
        private readonly NumericInputElement startingVoltage;
        private readonly NumericInputElement realStartingTime;
        private readonly NumericInputElement relStartingTorque;
        private readonly NumericInputElement absStartingTorque;
        private readonly ChartElement torqueOverSpeedCurve;
        private readonly ChartElement currentOverSpeedCurve;

        /// <summary>
        /// Elements are named under "GraphTab". The startingTime element here is therefore separate
        /// from the DataTab one of the same property name.
        /// </summary>
        public GraphTabView(RalranorEngine engine) : base(engine, "GraphTab")
        {
            // The check box uses the description key of the absolute starting current limit, the
            // entry it goes with.
            isCurrentLimiting = Field(nameof(IsCurrentLimiting), "check", "ModelPropertyDescription_AbsoluteStartingCurrentLimit", () => Presenter.CurrentLimitingChecked());
            relStartingCurrent = Number(nameof(RelStartingCurrent), "ModelPropertyDescription_RelativeStartingCurrent");
            absStartingCurrent = Number(nameof(AbsStartingCurrent), "ModelPropertyDescription_AbsoluteStartingCurrentLimit");
            startingTime = Number(nameof(StartingTime), "ApplicationParameters_StartingTime_Description");
            startingVoltage = Number(nameof(StartingVoltage), "ModelPropertyDescription_RelativeStartingVoltage");
            realStartingTime = Number(nameof(RealStartingTime), "ApplicationParameters_RealStartingTime_Description");
            relStartingTorque = Number(nameof(RelStartingTorque), "ModelPropertyDescription_RelativeStartingTorque");
            absStartingTorque = Number(nameof(AbsStartingTorque), "ModelPropertyDescription_AbsoluteStartingTorque");
            // The torque chart has three series: DOL, SOST and the load. Its
            // AddDataPointToSeries... methods pass these same keys.
            torqueOverSpeedCurve = Chart("TorqueOverSpeedCurve",
                ("DOL", "GraphTab_DOLTorqueOverSpeed_LegendText"),
                ("SOST", "GraphTab_SOSTTorqueOverSpeed_LegendText"),
                ("Load", "GraphTab_LoadTorqueOverSpeed_LegendText"));
            // The current chart has only DOL and SOST, so there is no load series method for it.
            currentOverSpeedCurve = Chart("CurrentOverSpeedCurve",
                ("DOL", "GraphTab_DOLCurrentOverSpeed_LegendText"),
                ("SOST", "GraphTab_SOSTCurrentOverSpeed_LegendText"));
        }

        /// <summary>
        /// As in DataTabView, the check box lambda reads this property only when it runs. It must
        /// be set before the page reports a change.
        /// </summary>
        public GraphTabPresenter Presenter { get; set; }

        public bool IsCurrentLimiting
        {
            get => IsChecked(isCurrentLimiting);
            set => isCurrentLimiting.Value = CheckValue(value);
        }

        public string RelStartingCurrent
        {
            get => relStartingCurrent.Value;
            set => relStartingCurrent.Value = value;
        }

        /// <summary>
        /// An unset limit reads as NaN. For example, with no MaxValue ever set, this returns NaN,
        /// and x &lt;= NaN is false for any x, so test with double.IsNaN.
        /// </summary>
        public double RelStartingCurrentUpperLimit
        {
            get => relStartingCurrent.MaxValue ?? double.NaN;
            set => relStartingCurrent.MaxValue = value;
        }

        public double RelStartingCurrentLowerLimit
        {
            get => relStartingCurrent.MinValue ?? double.NaN;
            set => relStartingCurrent.MinValue = value;
        }

        public string AbsStartingCurrent
        {
            get => absStartingCurrent.Value;
            set => absStartingCurrent.Value = value;
        }

        /// <summary>
        /// Units are set per entry. The relative current, voltage and torque entries get no unit
        /// method here, except startingVoltage below.
        /// </summary>
        public void SetAbsStartingCurrentUnit(string unit)
        {
            absStartingCurrent.Unit = unit;
        }

        public string StartingTime
        {
            get => startingTime.Value;
            set => startingTime.Value = value;
        }

        /// <summary>
        /// Same NaN rule as the current limits: an unset bound reads as NaN.
        /// </summary>
        public double StartingTimeUpperLimit
        {
            get => startingTime.MaxValue ?? double.NaN;
            set => startingTime.MaxValue = value;
        }

        public double StartingTimeLowerLimit
        {
            get => startingTime.MinValue ?? double.NaN;
            set => startingTime.MinValue = value;
        }

        public void SetStartingTimeUnit(string unit)
        {
            startingTime.Unit = unit;
        }

        public string StartingVoltage
        {
            get => startingVoltage.Value;
            set => startingVoltage.Value = value;
        }

        /// <summary>
        /// Same NaN rule: an unset bound reads as NaN.
        /// </summary>
        public double StartingVoltageUpperLimit
        {
            get => startingVoltage.MaxValue ?? double.NaN;
            set => startingVoltage.MaxValue = value;
        }

        public double StartingVoltageLowerLimit
        {
            get => startingVoltage.MinValue ?? double.NaN;
            set => startingVoltage.MinValue = value;
        }

        public void SetStartingVoltageUnit(string unit)
        {
            startingVoltage.Unit = unit;
        }

        public string RealStartingTime
        {
            get => realStartingTime.Value;
            set => realStartingTime.Value = value;
        }

        public void SetRealStartingTimeUnit(string unit)
        {
            realStartingTime.Unit = unit;
        }

        public string RelStartingTorque
        {
            get => relStartingTorque.Value;
            set => relStartingTorque.Value = value;
        }

        public string AbsStartingTorque
        {
            get => absStartingTorque.Value;
            set => absStartingTorque.Value = value;
        }

        public void SetAbsStartingTorqueUnit(string unit)
        {
            absStartingTorque.Unit = unit;
        }

        /// <summary>
        /// Unlike the DataTab overload, this one takes no calculator function.
        /// </summary>
        public void SetTextBoxProperties(Expression<Func<IGraphTabControl, string>> selector, bool sign, int scale, Action action)
        {
            StoreTextBoxProperties(selector, sign, scale, action);
        }

        public void ClearTorqueOverSpeedCurve()
        {
            torqueOverSpeedCurve.Clear();
        }

        /// <summary>
        /// Each series method passes a fixed key, and all three draw into the one torque chart
        /// element.
        /// </summary>
        public void AddDataPointToSeriesDOLTorqueOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "")
        {
            torqueOverSpeedCurve.AddPoint("DOL", xValue, yValue, showMarker, showValue, value);
        }

        public void AddDataPointToSeriesSOSTTorqueOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "")
        {
            torqueOverSpeedCurve.AddPoint("SOST", xValue, yValue, showMarker, showValue, value);
        }

        public void AddDataPointToSeriesLoadTorqueOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "")
        {
            torqueOverSpeedCurve.AddPoint("Load", xValue, yValue, showMarker, showValue, value);
        }

        public void ClearCurrentOverSpeedCurve()
        {
            currentOverSpeedCurve.Clear();
        }

        /// <summary>
        /// Both current series draw into one chart element under their own keys.
        /// </summary>
        public void AddDataPointToSeriesDOLCurrentOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "")
        {
            currentOverSpeedCurve.AddPoint("DOL", xValue, yValue, showMarker, showValue, value);
        }

        public void AddDataPointToSeriesSOSTCurrentOverSpeed(double xValue, double yValue, bool showMarker, bool showValue, string value = "")
        {
            currentOverSpeedCurve.AddPoint("SOST", xValue, yValue, showMarker, showValue, value);
        }

        /// <summary>
        /// The flag of the four Set...Enability methods means disabled.
        /// </summary>
        public void SetAbsStartingCurrentEnability(bool isDisabled)
        {
            // The flag is inverted: SetAbsStartingCurrentEnability(true) sets Enabled to false,
            // and false enables the entry.
            absStartingCurrent.Enabled = !isDisabled;
        }

        public void SetRealStartingTimeEnability(bool isDisabled)
        {
            realStartingTime.Enabled = !isDisabled;
        }

        public void SetIsCurrentLimitingEnability(bool isDisabled)
        {
            // The same inversion applies to the check box: true disables it.
            isCurrentLimiting.Enabled = !isDisabled;
        }

        public void SetRelStartingCurrentEnability(bool isDisabled)
        {
            relStartingCurrent.Enabled = !isDisabled;
        }
    }
}
