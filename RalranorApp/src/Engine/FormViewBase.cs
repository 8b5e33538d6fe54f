using System.Text.Json;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The plumbing of a dialog: "View.Form" is visible while the dialog is open (its label is the
    /// header text, where the dialog has one) and the page shows the dialog's elements then. Run
    /// opens it and returns a task that CloseForm completes; the continuation of the presenter
    /// that awaits it runs at once, in the engine call of the button that closed it. Messages,
    /// questions and file dialogs go to the engine's UserInteraction.
    /// </summary>
    public abstract class FormViewBase : ViewBase, IUserInteractionService
    {
        private readonly UserInteraction userInteraction;
        private readonly InputElementBase form;
        private TaskCompletionSource closed;

        protected FormViewBase(RalranorEngine engine, string viewName, UserInteraction userInteraction) : base(engine, viewName)
        {
            this.userInteraction = userInteraction;
            form = Output("Form", null, "form");
            form.Visible = false;
        }

        /// <summary>
        /// A new task each time: the commands that loop open the dialog again as soon as it closed.
        /// </summary>
        public Task Run()
        {
            closed = new TaskCompletionSource();
            form.Visible = true;
            return closed.Task;
        }

        public void CloseForm()
        {
            form.Visible = false;
            closed.SetResult();
        }

        public void ShowNotification(NotificationMessage notification)
        {
            userInteraction.ShowNotification(notification);
        }

        public void ShowMessageBox(string title, string msg)
        {
            userInteraction.ShowMessageBox(title, msg);
        }

        public void AskYesOrNo(string titleText, string msgText, Action okAction = null, Action cancelAction = null)
        {
            userInteraction.AskYesOrNo(titleText, msgText, okAction, cancelAction);
        }

        public string GetOpenFilePath(string folderPath, string filter)
        {
            return userInteraction.GetOpenFilePath(folderPath, filter);
        }

        public string GetSaveFilePath(string folderPath, string filter, string suggestedFileName)
        {
            return userInteraction.GetSaveFilePath(folderPath, filter, suggestedFileName);
        }

        internal bool IsOpen => form.Visible;

        /// <summary>
        /// The header text of the dialog.
        /// </summary>
        protected string Header
        {
            set => form.Label = value;
        }

        /// <summary>
        /// A button of the dialog; it does nothing while the dialog is closed, as a closed desktop
        /// form could not be clicked (a late click would close it a second time).
        /// </summary>
        protected ActionElement FormButton(string member, Action clicked)
        {
            return Button(member, () =>
            {
                if (IsOpen)
                {
                    clicked();
                }
            });
        }

        /// <summary>
        /// The selection of a list: a JSON array of row keys, none while nothing is chosen.
        /// </summary>
        protected static IEnumerable<string> Keys(InputElementBase selection)
        {
            return string.IsNullOrEmpty(selection.Value) ? Array.Empty<string>() : JsonSerializer.Deserialize<string[]>(selection.Value);
        }

        protected static void SetKeys(InputElementBase selection, IEnumerable<string> keys)
        {
            selection.Value = JsonSerializer.Serialize(keys);
        }

        /// <summary>
        /// JSON has no NaN; a value a row lacks is null.
        /// </summary>
        protected static double? Finite(double value)
        {
            return double.IsFinite(value) ? value : null;
        }
    }
}
