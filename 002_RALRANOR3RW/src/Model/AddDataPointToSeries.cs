namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Callback that adds a point to a chart series. In the order of the views' AddDataPointTo...
    /// methods, labelIsVisible is their showMarker and pointIsVisible their showValue; pointLabel is
    /// the label shown when pointIsVisible is true.
    /// </summary>
    public delegate void AddDataPointToSeries(double xValue, double yValue, bool labelIsVisible, bool pointIsVisible, string pointLabel = "");
}
