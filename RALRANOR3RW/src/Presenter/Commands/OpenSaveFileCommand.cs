/*
 * Opens a saved project file: the path and form come in a data object, the file is read through a
 * BinaryFormatter limited by a nested binder, and the resulting model is opened on a worker task.
 * Switching the unit system may need the user's consent, so the remaining steps sit in a delegate
 * that either runs at once or is handed to the view. Those steps store the unit system, apply
 * update rules, resolve the custom motor and load, then publish ProjectOpened. Failures end in the
 * OpenProjectFailed notification.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Model.SaveProject;
using RALRANOR_3RW.Model.SaveProject.UpdateRules;
using RALRANOR_3RW.Model.SoftStarterFilter;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class OpenSaveFileCommand : LoadSavedStateCommand, ICommand<OpenSaveFileCommandData>
    {
        #region constructor
        public OpenSaveFileCommand(IApplicationSettings settings, IImportService<Motor> motorImportService, IImportService<Load> loadImportService, IList<ISoftStarterFilter> filterList, ISoftStarterStartsMaximizer softStarterMaximizer, IList<SaveModelUpdateRule> updateRules) : base(settings, motorImportService, loadImportService, filterList, softStarterMaximizer, updateRules, null) { }
        #endregion

        #region methodes
        public void Execute(OpenSaveFileCommandData commandData)
        {
            // Reset for each run so that notifications from an earlier opening are not published
            // again with this project.
            notificationsToBeRaised = new List<NotificationMessage>();
            var filePath = commandData.FilePath; view = commandData.View;
            // A blank or whitespace path ends the command silently, with no notification.
            if (string.IsNullOrWhiteSpace(filePath)) { return; }
            try
            {
                // Reads the file on the calling thread, so a missing file or a rejected type
                // throws straight into the catch below.
                var save = DeserializeSaveFile(filePath);
                // Wait blocks the caller, and an exception thrown inside the task comes back
                // wrapped in an AggregateException, which the catch below also takes.
                Task.Run(() =>
                {
                    OpenSaveModel(save);
                }
                ).Wait();
            }
            catch (Exception)
            {
                ShowNotification(NotificationMessage.OpenProjectFailed);
            }
        }

        private void OpenSaveModel(SaveModel save)
        {
            // An invalid model stops here without a notification from this method.
            if (!IsModelValidToOpen(save)) { return; }

            // The delegate is async, so an exception raised after its first await does not reach
            // Execute; this inner catch handles those.
            Action metricChange = async delegate
            {
                try
                {
                    // The unit system is stored and shown before the update rules run.
                    applicationSettings.SaveMetricSystem(save.CalculationModel.Metric);
                    view.ActiveMetricSystem = applicationSettings.ActiveMetricSystem.Key.ToString();

                    var updateNotes = UpdateSaveModel(save).ToArray();
                    var customMotorStatus = await HandleCustomMotor(save);
                    var customLoadStatus = await HandleCustomLoad(save);
                    // ProjectOpened is published only when both custom motor and custom load
                    // handling report true.
                    if (customMotorStatus && customLoadStatus)
                    {
                        EventAggregator.Instance.Publish(new ProjectOpened(save, notificationsToBeRaised));
                        // Update notes are shown only after a successful publish.
                        if (updateNotes.Any())
                        {
                            view.ShowUpdateNotice(updateNotes);
                        }
                    }
                }
                catch (Exception)
                {
                    ShowNotification(NotificationMessage.OpenProjectFailed);
                }
            };

            // When the units already match, the steps run here; otherwise the delegate goes to the
            // view instead of running.
            if (applicationSettings.ActiveMetricSystem.Key == save.CalculationModel.Metric)
            {
                metricChange();
            }
            else
            {
                this.view.IsMetricSystemChangeOk(metricChange);
            }
        }

        private SaveModel DeserializeSaveFile(string filePath)
        {
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var deserializer = new BinaryFormatter { Binder = new SaveModelBinder() };
                return (SaveModel)deserializer.Deserialize(stream);
            }
        }
        #endregion

        /// <summary>
        /// Binds only the types a saved project is made of: those of this program, Guid, and lists
        /// of them. Any other type in the file fails the opening. Assemblies are found by their
        /// simple name, so files of other program versions still bind.
        /// </summary>
        private sealed class SaveModelBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // throwOnError is true, so a type that cannot be resolved throws here before the
                // check. The resolver loads by simple name only.
                var type = Type.GetType(typeName + ", " + assemblyName, name => Assembly.Load(name.Name), null, true);
                if (!IsSaveModelType(type))
                {
                    throw new SerializationException("A project file does not hold " + type + ".");
                }
                return type;
            }

            private static bool IsSaveModelType(Type type)
            {
                if (type.IsGenericType)
                {
                    var definition = type.GetGenericTypeDefinition();
                    // Checks each generic argument recursively, e.g. List<List<Guid>> passes
                    // (List, then List<Guid>, then Guid), while Dictionary<Guid, Guid> fails on
                    // its definition.
                    return (definition == typeof(List<>) || definition == typeof(Collection<>)) && type.GetGenericArguments().All(IsSaveModelType);
                }
                // A generic type declared in the program's own assembly never gets here, so it is
                // rejected unless it is List or Collection.
                return type.Assembly == typeof(SaveModel).Assembly || type.IsPrimitive || type == typeof(Guid);
            }
        }
    }

    /// <summary>
    /// Carries the form and path for one Execute call; private setters fix both after construction.
    /// </summary>
    public class OpenSaveFileCommandData
    {
        #region properties
        public IProjectFileForm View { get; private set; }
        public string FilePath { get; private set; }
        #endregion

        #region constructor
        public OpenSaveFileCommandData(IProjectFileForm form, string filePath)
        {
            View = form;
            FilePath = filePath;
        }
        #endregion
    }

}
