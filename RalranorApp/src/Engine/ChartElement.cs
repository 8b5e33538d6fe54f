namespace Ralranor.Engine
{
    /// <summary>
    /// A chart of named series of points, filled and cleared by the presenter through its view.
    /// Points that aren't finite numbers are left out, since JSON can't carry them.
    /// </summary>
    public class ChartElement : InputElementBase
    {
        private readonly List<ChartSeries> series;

        /// <summary>
        /// The series in drawing order, each with its legend text.
        /// </summary>
        public ChartElement(string id, params (string Name, string Label)[] series) : base(id, "chart", true)
        {
            this.series = series.Select(s => new ChartSeries(s.Name, s.Label)).ToList();
        }

        public IReadOnlyList<ChartSeries> Series => series;

        internal void AddPoint(string seriesName, double x, double y, bool showMarker, bool showValue, string value)
        {
            if (!double.IsFinite(x) || !double.IsFinite(y))
            {
                return;
            }
            Changing(nameof(Series), Copy);
            series.Single(s => s.Name == seriesName).Points.Add(new ChartPoint(x, y, showMarker, showValue, value));
        }

        /// <summary>
        /// Clears the named series, or all of them when none is named.
        /// </summary>
        internal void Clear(params string[] seriesNames)
        {
            var cleared = series.Where(s => seriesNames.Length == 0 || seriesNames.Contains(s.Name)).ToList();
            if (cleared.All(s => s.Points.Count == 0))
            {
                return;
            }
            Changing(nameof(Series), Copy);
            cleared.ForEach(s => s.Points.Clear());
        }

        protected override bool Same(string property, object original)
        {
            if (property != nameof(Series))
            {
                return base.Same(property, original);
            }
            var before = (List<ChartPoint>[])original;
            return series.Select((s, i) => s.Points.SequenceEqual(before[i])).All(same => same);
        }

        private List<ChartPoint>[] Copy()
        {
            return series.Select(s => s.Points.ToList()).ToArray();
        }
    }

    public sealed class ChartSeries
    {
        public ChartSeries(string name, string label)
        {
            Name = name;
            Label = label;
        }

        public string Name { get; }

        public string Label { get; }

        public List<ChartPoint> Points { get; } = new List<ChartPoint>();
    }

    /// <summary>
    /// A point, with whether its marker and its value label (Value) are shown.
    /// </summary>
    public sealed record ChartPoint(double X, double Y, bool ShowMarker, bool ShowValue, string Value);
}
