/*
 * Carries the motor's nameplate and torque-curve data for the report; every value is a
 * pre-formatted string, with units kept in separate properties so text and unit can be laid out
 * apart.
 */
using System;

namespace RALRANOR_3RW.View.ViewModel
{
    [Serializable]
    public struct MotorDto
    {
        public bool IsVisible { get; set; }
        public string Manufacturer { get; set; }
        public string OrderNo { get; set; }
        public string RatedPower { get; set; }
        public string RatedPowerUnit { get; set; }
        public string RatedTorque { get; set; }
        public string RatedTorqueUnit { get; set; }
        public string RatedSpeed { get; set; }
        public string RatedSpeedUnit { get; set; }
        public string RatedCurrent { get; set; }
        public string RatedCurrentUnit { get; set; }
        public string NumberOfPoles { get; set; }
        public string StartingCurrentFactor { get; set; }
        public string EfficiencyClass { get; set; }
        public string ServiceFactor { get; set; }
        public string MomentOfInertia { get; set; }
        public string MomentOfInertiaUnit { get; set; }
        public string TorqueCurveType { get; set; }
        /// <summary>
        /// The relative torque and speed values for starting, breakdown and pull-up are strings
        /// too, so any parsing or range check has to happen where the DTO is filled or read.
        /// </summary>
        public string RelStartingTorque { get; set; }
        public string RelBreakdownTorque { get; set; }
        public string RelBreakdownSpeed { get; set; }
        public string RelBreakdownSpeedUnit { get; set; }
        public string RelPullUpSpeed { get; set; }
        public string RelPullUpSpeedUnit { get; set; }
        public string RelPullUpTorque { get; set; }
        public string ErrorNotifications { get; set; }
        /// <summary>
        /// These description strings pair with the pull-up and service-factor values above.
        /// </summary>
        public string RelPullUpSpeedDescription { get; set; }
        public string RelPullUpTorqueDescription { get; set; }
        public string ServiceFactorDescription { get; set; }
    }
}
