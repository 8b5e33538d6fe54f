/*
 * Holds recommended soft starter settings as display strings; unlike the other DTOs it has no
 * separate unit properties.
 */
using System;

namespace RALRANOR_3RW.View.ViewModel
{
    [Serializable]
    public struct RecommendedSettingsDto
    {
        public bool IsVisible { get; set; }
        public string StartingVoltage { get; set; }
        public string StartingTorque { get; set; }
        public string LimitingTorque { get; set; }
        public string StartingTime { get; set; }
        public string RelativeStartingCurrent { get; set; }
        public string RatedOperationalCurrent { get; set; }
        public string OverloadClass { get; set; }
    }
}
