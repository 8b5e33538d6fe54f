/*
 * Holds the accessory article-number strings for one report section as a serializable value type,
 * with a visibility flag alongside them.
 */
using System;

namespace RALRANOR_3RW.View.ViewModel
{
    [Serializable]
    public struct AccessoryMLFBDto
    {
        /// <summary>
        /// Defaults to false in a default-constructed struct, just as every string property here
        /// defaults to null.
        /// </summary>
        public bool IsVisible { get; set; }
        public string CommunicationModuleMLFB { get; set; }
        public string ComConnectionCableMLFB { get; set; }
        public string ExternalDisplayMLFB { get; set; }
        public string ExternalDisplayConnectionCableMLFB { get; set; }
        public string IP65DoorMountingKitMLFB { get; set; }
        public string IntegratedDisplayMLFB { get; set; }
        public string IntegratedDisplayConnectionCableMLFB { get; set; }
        public string HingedLidMLFB { get; set; }
        public string Q91BrakingContactorMLFB { get; set; }
        public string Q92BrakingContactorMLFB { get; set; }
        /// <summary>
        /// The second Q91 option is a separate property, so both Q91 strings can be filled or left
        /// null independently.
        /// </summary>
        public string Q91BrakingContactorMLFBOption2 { get; set; }
        public string BypassContactorOption1 { get; set; }
        public string BypassContactorOption2 { get; set; }
        public string AdditionalFanMLFB { get; set; }
        public string PushInLugsForWallMountingMLFB { get; set; }
        public string ExternalDisplayConnectionCableDescriptionWithLength { get; set; }
    }
}
