/*
 * Curve editor view: InitPoints supplies reference and editable point texts, and ActualPoints
 * carries the edited values. The chart is cleared with ClearCurve and built point by point.
 */
using RALRANOR_3RW.Presenter;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface ICurveDataForm : IViewBase<ICurveDataForm, CurveDataFormPresenter>, IUserInteractionService
    {
        void InitPoints(string[] referencePoints, string[] editablePoints);
        string[] ActualPoints { get; set; }

        void SetDataUnits(string speedUnit, string torqueUnit);

        void AddDataPointToLoadTorqueCurve(double xValue, double yValue, bool showMarker = false, bool showValue = false, string value = "");
        void ClearCurve();

        void UpdateCurveTypeOptions(IEnumerable<KeyValuePair<string, string>> values);
        string CurveType { get; set; }
        Task Run();
        void CloseForm();

        /// <summary>
        /// Here selector returns string[] and only a scale is given, matching the array-valued
        /// ActualPoints.
        /// </summary>
        void SetTextBoxProperties(Expression<Func<ICurveDataForm, string[]>> selector, int scale);
    }
}
