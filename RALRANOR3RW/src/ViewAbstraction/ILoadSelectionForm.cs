/*
 * Load list dialog: SetLoads fills rows of ViewLoad and SelectedCustomLoads carries the selection
 * as strings. The header units are optional and default to empty, and five bool flags toggle the
 * import, edit, delete, copy and create actions.
 */
using RALRANOR_3RW.Presenter;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface ILoadSelectionForm : IViewBase<ILoadSelectionForm, LoadSelectionFormPresenter>, IUserInteractionService
    {
        IEnumerable<string> SelectedCustomLoads { get; set; }

        void SetLoads(IEnumerable<ViewLoad> loads);
        void InsertUnitsIntoDataGridViewHeaders(string ratedPowerUnit = "", string ratedSpeedUnit = "", string torqueAtRatedSpeedUnit = "", string momentOfInertiaUnit = "");

        bool ImportEnabled { get; set; }
        bool EditEnabled { get; set; }
        bool DeleteEnabled { get; set; }
        bool CreateCopyEnabled { get; set; }
        bool CreateNewEnabled { get; set; }
        void CloseForm();
        Task Run();
    }
}
