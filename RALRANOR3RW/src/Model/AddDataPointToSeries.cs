namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Callback that adds a point to a chart series. The parameters follow the views'
    /// AddDataPointTo... methods; pointLabel is the label shown when showValue is true.
    /// </summary>
    public delegate void AddDataPointToSeries(double xValue, double yValue, bool showMarker, bool showValue, string pointLabel = "");
}
