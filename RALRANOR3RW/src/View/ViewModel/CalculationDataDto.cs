/*
 * Carries the calculated starting values for the report as display strings, each numeric value
 * paired with its own unit string, plus two chart point lists, the simulation type and error text.
 */
using System;
using System.Collections.Generic;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.View.ViewModel
{
    [Serializable]
    public struct CalculationDataDto
    {
        public bool IsVisible { get; set; }
        public bool IsCurrentLimiting { get; set; }
        public string StartingVoltage { get; set; }
        public string StartingVoltageUnit { get; set; }
        public string MotorCurrentAtRatedSpeed { get; set; }
        public string MotorCurrentAtRatedSpeedUnit { get; set; }
        public string StartingTime { get; set; }
        public string StartingTimeUnit { get; set; }
        public string RealStartingTime { get; set; }
        public string RealStartingTimeUnit { get; set; }
        public string RelativeStartingTorque { get; set; }
        public string AbsoluteStartingTorque { get; set; }
        public string AbsoluteStartingTorqueUnit { get; set; }

        public string RelativeStartingCurrentLimit { get; set; }
        public string AbsoluteStartingCurrentLimit { get; set; }
        public string AbsoluteStartingCurrentLimitUnit { get; set; }
        /// <summary>
        /// List is a reference type, so copying this struct copies only the reference and both
        /// copies share the same point list; it is null in a default instance.
        /// </summary>
        public List<ChartSeriePoint> TorqueOverSpeedPoints { get; set; }
        public List<ChartSeriePoint> CurrentOverSpeedPoints { get; set; }
        public string ErrorNotifications { get; set; }
        public SimulationType SimulationType { get; set; }
        public string LoadClass { get; set; }
    }
}
