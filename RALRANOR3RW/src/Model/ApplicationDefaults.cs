using System.Linq;

namespace RALRANOR_3RW.Model
{

    /// <summary>
    /// This object acts as the current SimCAx soft state and provides access to all of the nonpersistent
    /// application state.
    /// </summary>
	public class ApplicationDefaults : ModelBase< ApplicationDefaults >
    {
        public Supply Supply { get; private set; }
        public EnvironmentalCondition EnvironmentalCondition { get; private set; }

        /// <summary>
        /// The initial load id is the id of the one predefined load with type None; Single throws
        /// if there is not exactly one.
        /// </summary>
        public ApplicationDefaults( MetricSystem metric ) : base()
        {
            this.Metric = metric;
            this.Supply = new Supply( metric );
            this.EnvironmentalCondition = new EnvironmentalCondition(metric);
            this.ReportHeaderData = new ReportHeaderData();
            // Motor selection starts in the mode that is not based on rated current.
            this.MotorSelectionTypeIsRatedCurrent = false;
            this.LoadId = Load.PredefinedLoadTypes.Single( s => s.LoadType == LoadType.None ).Id.ToString();
        }

        public ReportHeaderData ReportHeaderData { get; set; }

        public bool MotorSelectionTypeIsRatedCurrent { get; set; }
        public string LoadId { get; set; }
    }
}
