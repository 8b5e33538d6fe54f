/*
 * Opens the About form: Execute ignores its empty command data and calls Run on the presenter
 * given at construction.
 */
using RALRANOR_3RW.Core;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class OpenAboutFormCommand : ICommand<OpenAboutFormCommandData>
    {
        private readonly AboutFormPresenter aboutFormPresenter;
       
        public OpenAboutFormCommand(AboutFormPresenter presenter)
        {
            this.aboutFormPresenter = presenter;
            
        }
        /// <summary>
        /// Each call runs the same presenter instance again.
        /// </summary>
        public void Execute(OpenAboutFormCommandData commandData)
        {
           this.aboutFormPresenter.Run();   
        }
        
    }

    public class OpenAboutFormCommandData
    {
        #region constructor
        public OpenAboutFormCommandData()
        {
           
        }
        #endregion
    }
}
