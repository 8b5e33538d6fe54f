/*
 * Holds the IEC feeder section of the report as display strings: a coordination type, two current
 * values and several article numbers, plus a disclaimer text and a visibility flag.
 */
using System;

namespace RALRANOR_3RW.View.ViewModel
{
    [Serializable]
    public struct FeederIECComponentDto
    {
        public bool IsVisible { get; set; }
        public string CoordinationType { get; set; }
        public string IqAllFuse { get; set; }
        public string IqMotorStarterProtector { get; set; }
        public string MotorStarterProtectorMLFB { get; set; }
        public string SemiconductorFuseMLFB { get; set; }
        public string LineProtectionFuseMLFB { get; set; }
        public string AllRangeFuseMLFB { get; set; }
        public string MotorStarterProtector3rv3vaDisclaimer { get; set; }
    }
}
