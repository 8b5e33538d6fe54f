/*
 * Writes the current project to a .ralranor file. Execute asks the view for a target path, and the
 * base class visitor collects state from the tab presenters. A SaveModel is then built and
 * serialized with BinaryFormatter, after which the command reports the save location and remembers
 * that folder for the next save. The shared simulation state is passed as null, since this command
 * does not touch it.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    /// <summary>
    /// Command that enables saving .ralranor file that contains all necessary state so that simulation can be continued on opening the .ralranor file.
    /// Also saves the currently selected ui metric unit and also the selected soft starter type.
    /// </summary>
    public class SaveFileCommand : SaveStateCommand, ICommand<SaveFileCommandData>
    {
        #region constructor
        public SaveFileCommand(IApplicationSettings settings, IUserInteractionService interactionService) : base(settings, interactionService, null) { }
        #endregion


        #region methodes
        public void Execute(SaveFileCommandData commandData)
        {
            tabPresenters = commandData.Presenters;

            // Timestamp down to the minute, so two saves in the same minute suggest the same name.
            var defaultFileName = $"{DateTime.Now:yyyyMMdd_HHmm}_RALRANOR_Project";
            var filePath = view.GetSaveFilePath(applicationSettings.ProjectFileFolder, applicationSettings.RalranorFilesFilter, defaultFileName);
            try
            {
                // A returned path equal to "duplicate", ignoring case and surrounding spaces,
                // marks a duplicate project; nothing is written then.
                if(filePath.Trim().Equals("duplicate".Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    ShowNotification(NotificationMessage.DuplicateProject());   
                }
                else
                { 
                    SaveProjectFile(filePath);
                }
            }
            catch (Exception)
            {
                ShowNotification(NotificationMessage.SaveProjectFailed);
            }
            finally
            {
                // References are dropped after every attempt so the command keeps no project
                // between saves.
                calculationModel = null; viewMotor = null;
                softStarterFilterer = null; reportHeaderData = null;
                qualityModel = null; tabPresenters = null;
            }
        }

        private void SaveProjectFile(string filePath)
        {
            // An empty or whitespace path saves nothing and shows no notification.
            if (string.IsNullOrWhiteSpace(filePath)) { return; }
            // A path such as "Projects\Pump" becomes "Projects\Pump.ralranor"; one already ending
            // in the extension is kept.
            filePath = filePath.EndsWith(".ralranor") ? filePath : filePath + ".ralranor";
            // Visiting must come first: GenerateSaveModel reads the fields the presenters fill in.
            VisitPresenters();
            SerializeSaveModel(GenerateSaveModel(), filePath);
            if (applicationSettings.ApplicationPlatform == RalranorApplicationPlatform.iOS)
            {
                ShowNotification(NotificationMessage.ProjectSavedToLocalStorageNotification());
            }
            else
            {
                ShowNotification(NotificationMessage.ProjectSaved(System.IO.Path.GetDirectoryName(filePath)));
            }
            applicationSettings.ProjectFileFolder = System.IO.Path.GetDirectoryName(filePath);
        }

        private void SerializeSaveModel(SaveModel model, string filePath)
        {
            // FileMode.Create overwrites an existing file, and FileShare.None keeps others from
            // opening it while it is written.
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                var serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                serializer.Serialize(stream, model);
            }
        }
        #endregion
    }

    public class SaveFileCommandData : SaveStateCommandData
    {
        #region constructor
        public SaveFileCommandData(System.Collections.Generic.IEnumerable<IVisitablePresenter> tabPresenters) : base(tabPresenters)
        {
        }
        #endregion
    }
}
