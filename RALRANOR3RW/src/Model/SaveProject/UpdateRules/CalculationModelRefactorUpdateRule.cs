/*
 * Reworks the calculation data of saves from 01.01 to 01.05 to fit the current motor, load and
 * soft-starter curve model. It uses reflection to set properties that are written here through
 * PropertyInfo rather than directly: curve types, the load Id and the load's DOL curve. The
 * returned delegate always updates the motor curves and the load. The soft-starter curves and time
 * values are updated only when a calculation result exists, and no notice is reported.
 */
using System;
using System.Linq;
using System.Reflection;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class CalculationModelRefactorUpdateRule : SaveModelUpdateRule
    {
        /// <summary>
        /// Looked up once per rule instance and reused for both the motor curves and the
        /// soft-starter curves.
        /// </summary>
        private readonly PropertyInfo propCurveTypeInfo = typeof(Curve).GetProperty("CurveType", BindingFlags.Public |
                                                    BindingFlags.DeclaredOnly | BindingFlags.Instance);

        protected override bool AppliesTo(string modelVersion)
        {
            var savedVersionsBeforeWrongGarvotorMotorValues = new[] { "01.01", "01.02", "01.03", "01.04", "01.05" };

            return savedVersionsBeforeWrongGarvotorMotorValues.Any(s => s == modelVersion);
        }

        private void UpdateMotorCurvesTypes(Motor motor)
        {
            // Both direct-on-line curves of the motor are marked Custom.
            propCurveTypeInfo.SetValue(motor.DOLTorqueOverSpeedCurve, CurveType.Custom, null);
            propCurveTypeInfo.SetValue(motor.DOLCurrentOverSpeedCurve, CurveType.Custom, null);
        }

        private void UpdateSoftStarterCurvesTypes(CalculationModel model)
        {
            propCurveTypeInfo.SetValue(model.SOSTTorqueOverSpeedCurve, CurveType.Custom, null);
            propCurveTypeInfo.SetValue(model.SOSTCurrentOverSpeedCurve, CurveType.Custom, null);
        }

        private void UpdateSoftStarterCurvesData(CalculationModel model)
        {
            // Appends one point at the rated operating speed to each result curve: rated torque on
            // the torque curve and rated current on the current curve.
            model.Calculator.Result.SOSTTorqueOverSpeedCurve.AddPoint(
                new CurvePoint(model.RatedSpeedOperational, model.RatedTorqueOperational));

            model.Calculator.Result.SOSTCurrentOverSpeedCurve.AddPoint(
                new CurvePoint(model.RatedSpeedOperational, model.RatedCurrentOperational));
        }

        /// <summary>
        /// Replaces the time values with the differences between consecutive old values, giving one
        /// fewer entry than the thermal-validation curve part has points. With old values [0, 1, 3,
        /// 6] and 4 points, the result is [1, 2, 3]. The old list must hold at least as many
        /// entries as that curve part has points.
        /// </summary>
        private void UpdateSoftStarterTimeData(CalculationModel model)
        {
            var oldTimeValues = model.Calculator.Result.TimeValues.ToList();

            // The old values are copied first because the list is cleared before the differences
            // are computed from them.
            model.Calculator.Result.TimeValues.Clear();

            for (int i = 1; i < model.SOSTCurrentOverSpeedCurvePartUsedInThermalValidation.Count(); ++i)
            {
                model.Calculator.Result.TimeValues.Add(oldTimeValues[i] - oldTimeValues[i - 1]);
            }
        }

        private void UpdateLoadProperties(Load load)
        {
            // Single throws unless exactly one predefined load has the same LoadType.
            Load predefined = Load.PredefinedLoadTypes.Single(x => x.LoadType == load.LoadType);

            // The load takes the predefined load's Id, Designation becomes the enum name, and the
            // absolute torque is reset to NaN.
            UpdateId(load, predefined.Id);

            load.Designation = load.LoadType.ToString();
            load.AbsTorqueAtRatedSpeed = Double.NaN;

            // The DOL curve is replaced by a fresh curve built from the predefined load's curve
            // type.
            UpdateDOLTorqueOverSpeedCurve(load, predefined.DOLTorqueOverSpeedCurve.CurveType);
        }

        private static void UpdateDOLTorqueOverSpeedCurve(Load load, CurveType curveType)
        {
            typeof(Load).GetProperty("DOLTorqueOverSpeedCurve",
                                     BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance).SetValue(load, Curve.GetCurve(curveType),
                                                                                                                        null);
        }

        private static void UpdateId(Load load, Guid id)
        {
            typeof(Load).GetProperty("Id", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance).SetValue(load, id, null);
        }

        protected override UpdateRule OperateRule(SaveModel model)
        {

            return () =>
            {
                UpdateMotorCurvesTypes(model.CalculationModel.Motor);

                UpdateLoadProperties(model.CalculationModel.Load);

                // The soft-starter steps run only when a calculator result exists, and they run in
                // this order: curve types, curve points, time values.
                if (model.CalculationModel.Calculator.Result != null)
                {
                    UpdateSoftStarterCurvesTypes(model.CalculationModel);
                    UpdateSoftStarterCurvesData(model.CalculationModel);
                    UpdateSoftStarterTimeData(model.CalculationModel);
                }

                return NotificationMessage.Empty;
            };
        }
    }
}
