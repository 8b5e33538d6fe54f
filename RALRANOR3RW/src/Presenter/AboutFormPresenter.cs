/*
 * Presenter for the about form: the constructor links the view back to this presenter, and Run
 * passes control to the view's own Run method.
 */
using RALRANOR_3RW.Core;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter
{
    public class AboutFormPresenter : FormPresenterBase<IAboutForm, AboutFormPresenter>
    {
        #region Constructors

        public AboutFormPresenter(IAboutForm view, IApplicationController controller) : base(view, controller)
        {
            this.view.Presenter = this;
        }

        #endregion

        #region Methods

        public void Run()
        {
            this.view.Run();
        }

        #endregion
    }
}
