namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// The starter values that identify one thermal run, saved beside its visualization file.
    /// </summary>
    public class SimulationSettings
    {
        public int StartsPerHour { get; set; }
        public StoppingMode StoppingMode { get; set; }
        public double AmbientTemperature { get; set; }
        public string SoftstarterFamily { get; set; }
        public double InsideDeltaCurrentFaktor { get; set; }
        public string SoftstarterModel { get; set; }
        public double OnPeriod { get; set; }
        public double ThermalLoadPeriod { get; set; }
    }
}
