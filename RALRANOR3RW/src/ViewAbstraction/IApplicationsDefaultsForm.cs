/*
 * Defaults dialog exposing two tab controls, each with its own presenter, and an int ActiveTab;
 * Run returns a Task to await.
 */
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter;
using System.Threading.Tasks;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IApplicationsDefaultsForm : IViewBase<IApplicationsDefaultsForm, ApplicationDefaultsFormPresenter>, IUserInteractionService
    {
        IDataTabDefaultsControl DataTabDefaultsControl { get; }
        IReportTabDefaultsControl ReportTabDefaultsControl { get; }

        int ActiveTab { get; set; }
        Task Run();
        void CloseForm();
    }
}
