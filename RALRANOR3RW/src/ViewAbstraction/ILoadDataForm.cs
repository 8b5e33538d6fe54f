/*
 * Load editor dialog: the name, curve type and mechanical values are exchanged as strings. Units
 * are placed into labels by InsertUnitsIntoLabels and FormatMetricDependentLabels, and the header
 * switches between edit and create texts. DisableAllFieldsButLoadName and EnableAllFields let a
 * presenter limit input to the name alone. Run returns a Task to await.
 */
using RALRANOR_3RW.Presenter;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface ILoadDataForm : IViewBase<ILoadDataForm, LoadDataFormPresenter>, IUserInteractionService
    {
        string LoadCurveType { get; set; }
        string LoadName { get; set; }
        string MomentOfInertia { get; set; }
        string RatedSpeed { get; set; }
        string MotorRatedSpeed { get; set; }
        string RatedPower { get; set; }
        string AbsLoadTorqueAtRatedSpeed { get; set; }
        string GearRatio { get; set; }
        bool IsRatedPowerValueBeingTyped { get; set; }
        bool IsMetricSystemSI { get; set; }

        void AddDataPointToLoadTorqueCurve(double xValue, double yValue, bool showMarker = false, bool showValue = false, string value = "");
        void UpdateCurveTypeOptions(IEnumerable<KeyValuePair<string, string>> values);
 
        /// <summary>
        /// Text box setup here takes only a selector and a scale, without sign, action or
        /// calculator.
        /// </summary>
        void SetTextBoxProperties(Expression<Func<ILoadDataForm, string>> selector, int scale);
        void ChangeFormHeaderTextToEdit();
        void ChangeFormHeaderTextToCreate();
        void InsertUnitsIntoLabels(string absLoadTorqueAtRatedSpeedUnit, string ratedSpeedUnit, string ratedPowerUnit, string momentOfInertiaUnit, string motorRatedSpeedUnit);
        void FormatMetricDependentLabels(string powerUnit, string momentOfInertiaUnit, string torqueUnit);
        Task Run();
        void CloseForm();
        void ClearCurve();
        void DisableAllFieldsButLoadName();
        void EnableAllFields();
    }
}
