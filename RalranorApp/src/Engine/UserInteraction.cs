using RALRANOR_3RW.Model;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The engine's one place for what the desktop showed in message boxes, on elements
    /// "UserInteraction.*": a question (Label the title, Value the text) shown until the user
    /// answers with Yes or No, which run the callbacks the asker gave, and a message shown until
    /// CloseMessage. Notifications join those the presenters raised in the call; the file dialogs
    /// are the platform's. The form views and the engine's own commands share it.
    /// </summary>
    public sealed class UserInteraction : ViewBase, IUserInteractionService
    {
        private readonly IFileDialogService fileDialogService;
        private readonly Action<NotificationMessage> showNotification;
        private readonly InputElementBase question;
        private readonly InputElementBase message;
        private Action yesAction;
        private Action noAction;

        /// <summary>
        /// showNotification shows a notification with the presenters' ones.
        /// </summary>
        public UserInteraction(RalranorEngine engine, IFileDialogService fileDialogService, Action<NotificationMessage> showNotification) : base(engine, "UserInteraction")
        {
            this.fileDialogService = fileDialogService;
            this.showNotification = showNotification;
            question = Output("Question", null, "question");
            question.Visible = false;
            Button("Yes", () => Answer(yesAction));
            Button("No", () => Answer(noAction));
            message = Output("Message", null, "message");
            message.Visible = false;
            Button("CloseMessage", () => message.Visible = false);
        }

        public void ShowNotification(NotificationMessage notification)
        {
            showNotification(notification);
        }

        public void ShowMessageBox(string title, string msg)
        {
            message.Label = title;
            message.Value = msg;
            message.Visible = true;
        }

        /// <summary>
        /// A new question replaces one still open; the callbacks of that one are dropped.
        /// </summary>
        public void AskYesOrNo(string titleText, string msgText, Action okAction = null, Action cancelAction = null)
        {
            yesAction = okAction;
            noAction = cancelAction;
            question.Label = titleText;
            question.Value = msgText;
            question.Visible = true;
        }

        public string GetOpenFilePath(string folderPath, string filter)
        {
            return fileDialogService.GetOpenFilePath(folderPath, filter);
        }

        public string GetSaveFilePath(string folderPath, string filter, string suggestedFileName)
        {
            return fileDialogService.GetSaveFilePath(folderPath, filter, suggestedFileName);
        }

        /// <summary>
        /// An answer counts once, and only while the question is open; the question is closed
        /// before the callback runs, since the callback may ask again.
        /// </summary>
        private void Answer(Action answer)
        {
            if (!question.Visible)
            {
                return;
            }
            question.Visible = false;
            yesAction = noAction = null;
            answer?.Invoke();
        }
    }
}
