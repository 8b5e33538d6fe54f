using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The about box on elements "AboutForm.*": the program's version, and Close.
    /// </summary>
    public class AboutFormView : FormViewBase, IAboutForm
    {
        public AboutFormView(RalranorEngine engine, UserInteraction userInteraction, string applicationVersion) : base(engine, "AboutForm", userInteraction)
        {
            Output("Version").Value = applicationVersion;
            FormButton("Close", CloseForm);
        }

        public AboutFormPresenter Presenter { get; set; }

        /// <summary>
        /// Nobody awaits the about box.
        /// </summary>
        void IAboutForm.Run()
        {
            Run();
        }
    }
}
