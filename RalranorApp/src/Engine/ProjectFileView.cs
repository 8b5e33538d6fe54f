using RALRANOR_3RW.Core;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Presenter.Commands;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The project file part of the main window, on elements "ProjectFile.*": Save writes the
    /// simulation to the file the page named with SaveProjectFilename, Open reads the file the user
    /// picks, and ActiveMetricSystem is the unit system. The question whether an opened project may
    /// switch the unit system, the notice of what the update of an old project changed and the
    /// other messages go to the engine's UserInteraction.
    /// </summary>
    public sealed class ProjectFileView : ViewBase, IProjectFileForm
    {
        private readonly UserInteraction userInteraction;
        private readonly IApplicationController controller;
        private readonly InputElementBase activeMetricSystem;

        /// <summary>
        /// presenters gives the presenters of the simulation under way, which the save visits;
        /// metricSystemChanged runs when the user picks another unit system.
        /// </summary>
        public ProjectFileView(RalranorEngine engine, UserInteraction userInteraction, IApplicationController controller, IApplicationSettings settings,
            Func<IEnumerable<IVisitablePresenter>> presenters, Action metricSystemChanged) : base(engine, "ProjectFile")
        {
            this.userInteraction = userInteraction;
            this.controller = controller;
            Button("Save", () => controller.Execute(new SaveFileCommandData(presenters())));
            Button("Open", () => OpenProjectFile(GetOpenFilePath(settings.ProjectFileFolder, settings.RalranorFilesFilter)));
            activeMetricSystem = Field("ActiveMetricSystem", "select", null, metricSystemChanged);
            activeMetricSystem.Options = settings.AvailableMetricSystems.Select(m => new KeyValuePair<string, string>(m.Key.ToString(), m.Value)).ToArray();
        }

        /// <summary>
        /// The name of the MetricSystem member.
        /// </summary>
        public string ActiveMetricSystem
        {
            get => activeMetricSystem.Value;
            set => activeMetricSystem.Value = value;
        }

        /// <summary>
        /// No leaves the units and the simulation as they are.
        /// </summary>
        public void IsMetricSystemChangeOk(Action okAction)
        {
            userInteraction.AskYesOrNo(LocalizationHelper.GetString("ProjectFile_MetricSystemChange_Title"), LocalizationHelper.GetString("ProjectFile_MetricSystemChange_Question"), okAction);
        }

        /// <summary>
        /// The notes come as lines: blank ones part them, a tab indents the changed values.
        /// </summary>
        public void ShowUpdateNotice(IEnumerable<string> messages)
        {
            userInteraction.ShowMessageBox(LocalizationHelper.GetString("ProjectFile_UpdateNotice_Title"), string.Join("\n", messages));
        }

        /// <summary>
        /// An empty path (the user cancelled) opens nothing.
        /// </summary>
        public void OpenProjectFile(string filePath)
        {
            controller.Execute(new OpenSaveFileCommandData(this, filePath));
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
    }
}
