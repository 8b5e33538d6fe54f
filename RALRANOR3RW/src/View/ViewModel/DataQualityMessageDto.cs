/*
 * Holds quality message strings for the total, motor, load and inertia, plus a flag for whether
 * the section is shown.
 */
using System;

namespace RALRANOR_3RW.View.ViewModel
{
    [Serializable]
    public struct DataQualityMessageDto
    {
        public bool IsVisible { get; set; }
        public string Total { get; set; }
        public string Motor { get; set; }
        public string Load { get; set; }
        public string Inertia { get; set; }
    }
}
