/*
 * Declares the dialogs and notices a presenter can ask the view for, including file path prompts.
 */
using RALRANOR_3RW.Model;
using System;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IUserInteractionService
    {
        void ShowNotification(NotificationMessage notification);
        void ShowMessageBox(string title, string msg);
        /// <summary>
        /// Both callbacks default to null, so a caller may pass only the actions it needs.
        /// </summary>
        void AskYesOrNo(string titleText, string msgText, Action okAction = null, Action cancelAction = null);
        string GetOpenFilePath(string folderPath, string filter);
        string GetSaveFilePath(string folderPath, string filter, string suggestedFileName);
    }
}
