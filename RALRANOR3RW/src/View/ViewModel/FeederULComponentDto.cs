/*
 * Holds up to four UL feeder option strings, each with a circuit-breaker flag of the same number,
 * plus an SCCR type and two status flags; every flag defaults to false and every string to null.
 */
using System;

namespace RALRANOR_3RW.View.ViewModel
{
    [Serializable]
    public struct FeederULComponentDto
    {
        public bool IsVisible { get; set; }
        public string SCCRType { get; set; }
        public string Option1 { get; set; }
        public string Option2 { get; set; }
        public string Option3 { get; set; }
        public string Option4 { get; set; }
        public bool IsOption1CircuitBreaker { get; set; }
        public bool IsOption2CircuitBreaker { get; set; }
        public bool IsOption3CircuitBreaker { get; set; }
        public bool IsOption4CircuitBreaker { get; set; }
        public bool ContactTechnicalAssistance { get; set; }
        public bool NotApplicable { get; set; }
    }
}
