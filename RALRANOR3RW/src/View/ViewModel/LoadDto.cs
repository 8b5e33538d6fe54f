/*
 * Describes the driven load for the report: inertia, speed, power and torque values as display
 * strings with separate unit strings, plus flags saying how the inertia or simulation was derived.
 */
using System;

namespace RALRANOR_3RW.View.ViewModel
{
    [Serializable]
    public struct LoadDto
    {
        public bool IsVisible { get; set; }
        public string Type { get; set; }
        public string MomentOfInertia { get; set; }
        public string MomentOfInertiaUnit { get; set; }
        public string MomentOfInertiaEstimationMethod { get; set; }
        public string RatedSpeed { get; set; }
        public string RatedSpeedUnit { get; set; }
        public string RatedPower { get; set; }
        public string RatedPowerUnit { get; set; }
        public string RatedTorque { get; set; }
        public string RatedTorqueUnit { get; set; }
        public string TorqueAtRatedSpeed { get; set; }
        public string TorqueAtRatedSpeedUnit { get; set; }
        /// <summary>
        /// IsEstimatedBasedOnStartingTime and IsUserDefined are independent booleans, so nothing
        /// here stops both being true; the estimation starting-time fields below sit beside them.
        /// </summary>
        public bool IsEstimatedBasedOnStartingTime { get; set; }
        public bool IsUserDefined { get; set; }
        public string EstimationStartingTime { get; set; }
        public string EstimationStartingTimeUnit { get; set; }
        public string EstimationStartingTimeType { get; set; }
        public string ErrorNotifications { get; set; }
        public string Title { get; set; }
        public bool IsSimulationBasedOnLoadClass { get; set; }
        public string RelativeStartingCurrentLimit { get; set; }
        public string StartingTimeDescription { get; set; }
    }
}
