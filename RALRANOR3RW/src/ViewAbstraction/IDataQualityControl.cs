/*
 * Data quality panel contract: an int percentage, lines of info messages and its presenter.
 */
using RALRANOR_3RW.Presenter;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IDataQualityControl
    {
        DataQualityPresenter Presenter { get; set; }
        
        int DataQualityPercentage { get; set; }
        void SetInfoMessage(string[] message);
    }
}
