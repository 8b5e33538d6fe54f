/*
 * Shows the load curve editor: two point lists side by side, the fixed reference speeds and the
 * editable torques, plus a curve type select and a chart with a single "Load" series. An edit of a
 * torque point or a change of curve type goes to the presenter. The presenter then sends back
 * points, units, options and chart points through the methods here, and Ok and Cancel hand off to
 * it as well.
 */
using System.Linq.Expressions;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The load curve editor on elements "CurveDataForm.*": the fixed speeds of the points
    /// (ReferencePoints) beside their torques (ActualPoints, edited point by point), the curve
    /// type and the curve they give.
    /// </summary>
    public class CurveDataFormView : FormViewBase, ICurveDataForm
    {
        private readonly PointsElement referencePoints;
        private readonly PointsElement actualPoints;
        private readonly InputElementBase curveType;
        private readonly ChartElement loadTorqueCurve;

        public CurveDataFormView(RalranorEngine engine, UserInteraction userInteraction) : base(engine, "CurveDataForm", userInteraction)
        {
            referencePoints = Add(new PointsElement("CurveDataForm.ReferencePoints", true), "RatedSpeed_Description");
            // Each edit of a torque point passes that point's index to the presenter; Presenter is
            // read only when the edit happens.
            actualPoints = Add(new PointsElement("CurveDataForm.ActualPoints", false) { Edited = index => Presenter.ValueChanged(index) }, "LoadTorque_Description");
            curveType = Field(nameof(CurveType), "select", "CurveType_Description", () => Presenter.CurveTypeChanged());
            loadTorqueCurve = Chart("LoadTorqueCurve", ("Load", "GraphTab_LoadTorqueOverSpeed_LegendText"));

            FormButton("Ok", () => Presenter.OkButtonClicked());
            FormButton("Cancel", () => Presenter.CancelButtonClicked());
        }

        public CurveDataFormPresenter Presenter { get; set; }

        public void InitPoints(string[] referencePoints, string[] editablePoints)
        {
            // Both lists are replaced in one call, so the speeds and the torques beside them are
            // set together.
            this.referencePoints.Values = referencePoints;
            actualPoints.Values = editablePoints;
        }

        public string[] ActualPoints
        {
            get => actualPoints.Values;
            set => actualPoints.Values = value;
        }

        public void SetDataUnits(string speedUnit, string torqueUnit)
        {
            referencePoints.Unit = speedUnit;
            actualPoints.Unit = torqueUnit;
        }

        public void AddDataPointToLoadTorqueCurve(double xValue, double yValue, bool showMarker = false, bool showValue = false, string value = "")
        {
            // The chart's single series is "Load"; a point with an x or y that isn't a finite
            // number is dropped there and never shown.
            loadTorqueCurve.AddPoint("Load", xValue, yValue, showMarker, showValue, value);
        }

        public void ClearCurve()
        {
            // With no names given, every series is cleared, which here is only "Load"; if it is
            // already empty nothing changes.
            loadTorqueCurve.Clear();
        }

        public void UpdateCurveTypeOptions(IEnumerable<KeyValuePair<string, string>> values)
        {
            curveType.Options = values.ToArray();
        }

        public string CurveType
        {
            get => curveType.Value;
            set => curveType.Value = value;
        }

        /// <summary>
        /// The selector names the torques, the only points that are typed.
        /// </summary>
        public void SetTextBoxProperties(Expression<Func<ICurveDataForm, string[]>> selector, int scale)
        {
            // The selector is not read: the scale always goes to the torque points as the number
            // of decimal digits they accept.
            actualPoints.AllowedDecimalDigits = scale;
        }
    }
}
