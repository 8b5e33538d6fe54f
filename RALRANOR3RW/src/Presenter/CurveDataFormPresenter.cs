/*
 * Drives a modal form for editing a load torque curve. GetCurve presets the result to Cancel,
 * samples the input curve into fixed x positions and editable y values, fills the view, then
 * awaits the form until OK or Cancel closes it. Each changed value rebuilds the curve from the
 * kept x positions and the current y values and redraws it, while picking a curve type replaces
 * both arrays from that type's curve. OK returns the last built curve only when no point carries
 * notifications.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter
{
    public class CurveDataFormPresenter : FormPresenterBase<ICurveDataForm, CurveDataFormPresenter>, ICurveEditService
    {
        /// <summary>
        /// Number of points sampled from a curve, which sizes both arrays and the point boxes in
        /// the view.
        /// </summary>
        private readonly int sampleCount = 10;
        private FormResult<Curve> result;
        private double[] referencePoints;
        private Model.Curve resultCurve;
        private CurvePointModel[] editablePoints;

        public CurveDataFormPresenter(ICurveDataForm view, IApplicationController appController) : base(view,
            appController)
        {
            view.Presenter = this;
        }

        public async Task<FormResult<Curve>> GetCurve(Model.Curve inputCurve)
        {
            // Preset so that closing the form any way other than OK yields Cancel.
            result = new FormResult<Curve>(ResultState.Cancel);
            InitializeView(inputCurve);
            await view.Run();
            return result;
        }

        private void UpdateCurveTypeOptions(Model.Curve curve)
        {
            var options = Options.Of<CurveType>().ToList();
            // Single throws unless each removed type appears exactly once in the option list.
            options.Remove(options.Single(s => s.Key == CurveType.None.ToString()));
            options.Remove(options.Single(s => s.Key == CurveType.Mill.ToString()));
            options.Remove(options.Single(s => s.Key == CurveType.Pump.ToString()));
            options.Remove(options.Single(s => s.Key == CurveType.Crusher.ToString()));
            options.Remove(options.Single(s => s.Key == CurveType.CompressorOpenValve.ToString()));
            // Custom stays offered only while the shown curve is already custom.
            if (curve.CurveType != CurveType.Custom)
            {
                options.Remove(options.Single(s => s.Key == CurveType.Custom.ToString()));
            }

            view.UpdateCurveTypeOptions(options);
        }

        public void CurveTypeChanged()
        {
            // The parse outcome is ignored, so unreadable text leaves curveType at its default; a
            // null curve from GetCurve leaves the view unchanged, but the notify event still
            // fires.
            CurveType.TryParse(view.CurveType, out CurveType curveType);
            var curve = Model.Curve.GetCurve(curveType);
            if (curve != null)
            {
                UpdateInternalStructures(curve);
                UpdateView(curve);
            }
            RaiseNotifyEvent();
        }

        public void ValueChanged(int valueIndex)
        {
            // Comparing against the stored value in the same culture format keeps untouched boxes
            // from rebuilding the curve.
            if (view.ActualPoints[valueIndex] != editablePoints[valueIndex].Value.ToStringCultureSpecific())
            {
                // UpdateModel receives the raw text, and the curve is rebuilt from the stored
                // Value of every point afterward.
                UpdateModel(editablePoints[valueIndex], s => s.Value, view.ActualPoints[valueIndex]);
                UpdateView(GenerateNewCurve());
            }
        }

        public void OkButtonClicked()
        {
            // The first point with notifications is reported and the form stays open.
            if (editablePoints.Any(s => s.HasNotifications))
            {
                RaiseNotifyEvent(editablePoints.First(s => s.HasNotifications));
            }
            else
            {
                result = new FormResult<Curve>(ResultState.Ok, resultCurve);
                view.CloseForm();
            }
        }

        public void CancelButtonClicked()
        {
            result = new FormResult<Curve>(ResultState.Cancel);
            view.CloseForm();
        }

        private Curve GenerateNewCurve()
        {
            // Also stores the curve in resultCurve, which OK returns; only y values change, since
            // x stays as sampled.
            return resultCurve = new Curve(referencePoints, editablePoints.Select(s => s.Value));
        }

        private void InitializeView(Model.Curve curve)
        {
            view.SetDataUnits("%", "%");
            UpdateInternalStructures(curve);
            view.InitPoints(referencePoints.Select(AsString).ToArray(),
                editablePoints.Select(s => s.Value).Select(AsString).ToArray());
            // The scale of the first point is used for all boxes.
            view.SetTextBoxProperties(v => v.ActualPoints, editablePoints[0].GetScale(v => v.Value));
            UpdateView(curve);
        }

        private void UpdateInternalStructures(Model.Curve curve)
        {
            resultCurve = curve;
            referencePoints = curve.GetSamplePoints(sampleCount).Select(s => s.XValue).ToArray();
            // Sampled a second time for y, so both passes must yield points in the same order and
            // count to keep x and y paired.
            editablePoints = curve.GetSamplePoints(sampleCount).Select(s => new CurvePointModel {Value = s.YValue})
                .ToArray();
        }

        private void UpdateView(Model.Curve curve)
        {
            UpdateCurveTypeOptions(curve);
            view.CurveType = curve.CurveType.ToString();
            DrawCurve(curve);
            view.ActualPoints = editablePoints.Select(s => s.Value).Select(AsString).ToArray();
        }

        private string AsString(double value)
        {
            // NaN is shown as an empty box rather than as text.
            return double.IsNaN(value) ? "" : value.ToStringCultureSpecific();
        }

        private void DrawCurve(Model.Curve curve)
        {
            view.ClearCurve();
            // A notification on any point leaves the chart empty.
            if (editablePoints.Any(s => s.HasNotifications))
            {
                return;
            }

            foreach (var item in curve.Points)
            {
                view.AddDataPointToLoadTorqueCurve(item.XValue, item.YValue);
            }
        }

        /// <summary>
        /// Percent in both metric systems, shown with no decimals and unsigned.
        /// </summary>
        private class CurvePointModel : ModelBase<CurvePointModel>
        {
            [MetricDefinition(MetricSystem.SI, "%", 100, 100)]
            [MetricDefinition(MetricSystem.ASMS, "%", 100, 100)]
            [Localization("LoadTorque_Description")]
            [Precision(0, ValueSign.Unsigned)]
            public double Value { get; set; }
        }
    }
}
