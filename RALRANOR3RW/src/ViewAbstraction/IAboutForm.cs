/*
 * About view bound to AboutFormPresenter; its Run returns void, unlike the Task-returning Run on
 * the other forms.
 */
using RALRANOR_3RW.Presenter;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IAboutForm : IViewBase<IAboutForm, AboutFormPresenter>, IUserInteractionService
    {
        void Run();
    }
}
