/*
 * One plotted point: numeric X and Y coordinates, a series id and name for grouping, display flags
 * for value and marker, and an optional label string.
 */
using System;

namespace RALRANOR_3RW.View.ViewModel
{
    [Serializable]
    public struct ChartSeriePoint
    {
        public string SerieName { get; set; }
        public double XValue { get; set; }
        public double YValue { get; set; }
        public int SerieId { get; set; }
        public bool ShowValue { get; set; }
        public bool ShowMarker { get; set; }
        public string Value { get; set; }
    }
}
