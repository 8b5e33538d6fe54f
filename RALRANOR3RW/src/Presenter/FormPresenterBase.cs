using RALRANOR_3RW.Presenter.Commands;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter
{
    /// <summary>
    /// Shared base for form presenters; the constraint ties each form view to the presenter type
    /// that drives it.
    /// </summary>
    public class FormPresenterBase<TForm, TPresenter> : PresenterBase where TForm : class, IViewBase<TForm, TPresenter> where TPresenter : FormPresenterBase<TForm, TPresenter>
    {
        protected readonly TForm view;
        protected readonly Core.IApplicationController applicationController;

        protected Model.NotificationMessage lastRaisedNotification;

        protected FormPresenterBase(TForm view, Core.IApplicationController controller)
        {
            this.view = view;
            this.applicationController = controller;
        }

        protected void ShowHelpImp(HelpFileTopic topicId)
        {
            // None maps to a null topic id; any other topic is passed as its enum number in
            // text, e.g. a value of 12 becomes "12".
            string topicIdString = topicId == HelpFileTopic.None ? null : ((int)topicId).ToString();
            // The callback passed here does nothing.
            applicationController.Execute<ShowHelpFileCommandData>(new ShowHelpFileCommandData(() => { }, topicIdString));
        }
    }
}
