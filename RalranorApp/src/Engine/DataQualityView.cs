using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The data quality on elements "DataQuality.*": the percentage and the messages that explain
    /// it and tell how to improve it.
    /// </summary>
    public class DataQualityView : ViewBase, IDataQualityControl
    {
        private readonly InputElementBase dataQualityPercentage;
        private readonly ListElement infoMessage;

        public DataQualityView(RalranorEngine engine) : base(engine, "DataQuality")
        {
            dataQualityPercentage = Output(nameof(DataQualityPercentage), "DataQualityTotalTitle_Description");
            dataQualityPercentage.Unit = "%";
            infoMessage = List("InfoMessage");
        }

        public DataQualityPresenter Presenter { get; set; }

        public int DataQualityPercentage
        {
            get => int.TryParse(dataQualityPercentage.Value, out var percentage) ? percentage : 0;
            set => dataQualityPercentage.Value = Text(value);
        }

        public void SetInfoMessage(string[] message)
        {
            infoMessage.Rows = message.Cast<object>().ToArray();
        }
    }
}
