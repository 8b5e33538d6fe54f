using RALRANOR_3RW.Presenter;

namespace RALRANOR_3RW.ViewAbstraction
{
    /// <summary>
    /// This interface exists in the sole purpose of allowing
    /// presenter classes reference the view and casting it to
    /// a particular type in order to access stuff like
    /// UserInteraction service functions, which can only
    /// be implemented by form classes.
    /// Being the viewmodel in the typical MVVM pattern
    /// Presenters could only ever reference the actual
    /// "view" class as a user control, because they are
    /// declared inside the view.
    /// Introducing this interface allows referencing
    /// Both the form itself AND views declared inside.
    /// If not in need for those possibilities, don't use
    /// and stick to references to the actual class.
    /// TPresenter is there just because of the whole
    /// recursive definition thing.
    /// As the FormPresenterBase makes use of it in
    /// definition as well, needs to be provided.
    /// </summary>
    public interface IViewBase<TForm, TPresenter> 
        : IUserInteractionService
        where TForm : class, IViewBase<TForm, TPresenter>
        where TPresenter : FormPresenterBase<TForm, TPresenter>
    {
        /// <summary>
        /// Self-referencing constraints tie each view to exactly one presenter type, and because
        /// IUserInteractionService is inherited, the presenter can reach dialogs through the view.
        /// </summary>
        TPresenter Presenter { get; set; }
    }
}
