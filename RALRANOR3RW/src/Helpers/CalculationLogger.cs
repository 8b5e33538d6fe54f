using System.Collections.Generic;
using System.Text;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Helpers
{
    /// <summary>
    /// Sibling of ThermalLogger for the start simulation: turns one run of the calculator into log
    /// text. Everything it does is switched by flags on Logger.
    /// </summary>
    public static class CalculationLogger
    {
        /// <summary>
        /// Same indent as ThermalLogger, so the values sit under their heading.
        /// </summary>
        private const string LineSpace = "      ";

        /// <summary>
        /// Nothing is logged while this is null. Assigning it turns the logger on for the whole
        /// process, because the property is static.
        /// </summary>
        public static ILogger Logger { get; set; }

        /// <summary>
        /// Logs the settings and the result of the calculation the model holds, as one entry. The
        /// long flag adds the simulated curves and time steps.
        /// </summary>
        public static void Log(CalculationModel model)
        {
            if (Logger == null || !Logger.IsCalculationEnabled)
            {
                return;
            }

            // A builder per call, so concurrent calculations do not write into each other's text.
            var logBuilder = new StringBuilder();
            logBuilder.AppendLine("Calculation was done with " + model.CalculatorType + ", simulation type = " + model.simulationType + ":");
            logBuilder.AppendLine(LineSpace + "SOSTRelStartingVoltage = " + model.SOSTRelStartingVoltage.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "SOSTRelStartingCurrent = " + model.SOSTRelStartingCurrent.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "SOSTRelStartingTorque = " + model.SOSTRelStartingTorque.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "StartingTime = " + model.StartingTime.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "RealStartingTime = " + model.RealStartingTime.ToStringInvariant());
            if (Logger.IsLongInfoEnabled)
            {
                AppendPoints(logBuilder, "SOSTCurrentOverSpeedCurve", model.SOSTCurrentOverSpeedCurve.Points);
                AppendPoints(logBuilder, "SOSTTorqueOverSpeedCurve", model.SOSTTorqueOverSpeedCurve.Points);
                logBuilder.Append(LineSpace + "TimeValues = (");
                foreach (double time in model.TimeValues)
                {
                    logBuilder.Append(time.ToStringInvariant() + ";");
                }
                logBuilder.AppendLine(")");
            }
            Logger.Log(logBuilder.ToString());
        }

        /// <summary>
        /// Writes every point as "[x;y]" on one line, as ThermalLogger writes its pairs.
        /// </summary>
        private static void AppendPoints(StringBuilder logBuilder, string curveName, IEnumerable<CurvePoint> points)
        {
            logBuilder.Append(LineSpace + curveName + " = ");
            foreach (CurvePoint point in points)
            {
                logBuilder.Append("[" + point.XValue.ToStringInvariant() + ";" + point.YValue.ToStringInvariant() + "]");
            }
            logBuilder.AppendLine();
        }
    }
}
