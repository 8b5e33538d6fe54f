/*
 * Passes existing values of saves from versions 01.01 to 01.03 back through UpdateProperty. The
 * view motor is always processed this way. The calculation motor, the load and the environmental
 * conditions are processed only when the project metric is ASMS, and in that case the filterer's
 * private isModelChanged flag is also cleared through reflection. No notice is reported.
 */
using System.Reflection;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class MetricSystemLogicChangeUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            if (modelVersion == SaveModelVersions.Version_01_01 || modelVersion == SaveModelVersions.Version_01_02 ||
                modelVersion == SaveModelVersions.Version_01_03)
                return true;

            return false;
        }

        protected override UpdateRule OperateRule(SaveModel model)
        {
            return
               () =>
               {
                   UpdateViewMotor(model.ViewMotor);

                   if (model.CalculationModel.Metric == MetricSystem.ASMS)
                   {
                       UpdateMotor(model.CalculationModel.Motor);
                       UpdateLoad(model.CalculationModel.Load);
                       UpdateEnvironmentalConditions(model.CalculationModel.EnvironmentalCondition);
                       DisableModelChangeOnFilterer(model.Filterer);
                   }

                   return NotificationMessage.Empty;
               };
        }

        /// <summary>
        /// Sets the private isModelChanged field to false. The step is skipped silently when no
        /// such field is declared on SoftStarterFilterer.
        /// </summary>
        private static void DisableModelChangeOnFilterer(SoftStarterFilterer filterer)
        {
            var isModelChangedField = typeof(SoftStarterFilterer).GetField("isModelChanged", BindingFlags.NonPublic |
                                     BindingFlags.DeclaredOnly | BindingFlags.Instance);
            if (isModelChangedField != null)
            {
                isModelChangedField.SetValue(filterer, false);
            }
        }

        /// <summary>
        /// The load's current moment of inertia is passed back through UpdateProperty.
        /// </summary>
        private static void UpdateLoad(Load load)
        {
            load.UpdateProperty(l => l.MomentOfInertia, load.MomentOfInertia);
        }

        private static void UpdateEnvironmentalConditions(EnvironmentalCondition environmentalCondition)
        {
            // Altitude and temperature are both passed back through UpdateProperty with their
            // current values.
            environmentalCondition.UpdateProperty(s => s.Altitude, environmentalCondition.Altitude);
            environmentalCondition.UpdateProperty(s => s.Temperature, environmentalCondition.Temperature);
        }

        private void UpdateMotor(Motor motor)
        {
            motor.UpdateProperty(s => s.RatedTorque, motor.RatedTorque);
            motor.UpdateProperty(s => s.MomentOfInertia, motor.MomentOfInertia);
        }

        /// <summary>
        /// Rated power is read from the private ratedPower field, not from the property, and then
        /// passed through UpdateProperty. It is skipped when the field is absent, and the rated
        /// torque and inertia are updated in both cases.
        /// </summary>
        private void UpdateViewMotor(Motor viewMotor)
        {
            var ratedPowerField = typeof(Motor).GetField("ratedPower", BindingFlags.NonPublic | BindingFlags.DeclaredOnly |
                                    BindingFlags.Instance);
            if (ratedPowerField != null)
            {
                double value = (double)ratedPowerField.GetValue(viewMotor);

                viewMotor.UpdateProperty(s => s.RatedPower, value);
            }

            UpdateMotor(viewMotor);
        }
    }
}
