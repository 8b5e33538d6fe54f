using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.Presenter.Commands;
using RALRANOR_3RW.Presenter.Interface;

namespace Ralranor.Engine
{
    /// <summary>
    /// The dialogs: additional functions, the motor catalogue and the custom motor editor, the load
    /// library, the load and curve editors, the user defaults and the about box, with the commands
    /// that open them, the import of motors and loads from templates, and the questions and
    /// messages of UserInteraction. The dialogs open from the main tabs' buttons
    /// (DataTab.SelectMotor, DataTab.SelectLoad, SelectionTab.SelectAdditionalFunctions) and from
    /// Engine.OpenApplicationDefaults and Engine.OpenAbout.
    /// </summary>
    public sealed partial class RalranorEngine
    {
        private readonly MotorImportErrorContainer motorImportErrorContainer = new MotorImportErrorContainer();
        private readonly ExcelTemplateReadingService templateReadingService = new ExcelTemplateReadingService();

        /// <summary>
        /// The questions, messages, notifications and file dialogs of the dialogs and of the
        /// engine's own commands.
        /// </summary>
        private UserInteraction userInteraction;
        private AdditionalFunctionsFormView additionalFunctionsFormView;
        private MotorSelectionFormView motorSelectionFormView;
        private MotorDataFormView motorDataFormView;
        private LoadSelectionFormView loadSelectionFormView;
        private LoadDataFormView loadDataFormView;
        private CurveDataFormView curveDataFormView;
        private ApplicationsDefaultsFormView applicationsDefaultsFormView;
        private AboutFormView aboutFormView;
        private AdditionalFunctionsFormPresenter additionalFunctionsFormPresenter;

        /// <summary>
        /// The form presenters live as long as the simulation; each command opens its presenter's
        /// dialog. The load and motor editors come before the libraries, which subscribe to what
        /// the editors publish.
        /// </summary>
        partial void CreateDialogs()
        {
            if (userInteraction == null)
            {
                CreateDialogViews();
            }

            additionalFunctionsFormPresenter = new AdditionalFunctionsFormPresenter(additionalFunctionsFormView, applicationController);
            var motorDataFormPresenter = new MotorDataFormPresenter(motorDataFormView, customMotorRepository, applicationController, motorImportErrorContainer);
            var motorSelectionFormPresenter = new MotorSelectionFormPresenter(motorSelectionFormView, siemensMotorRepository, customMotorRepository, applicationController, motorImportErrorContainer);
            var curveDataFormPresenter = new CurveDataFormPresenter(curveDataFormView, applicationController);
            var loadDataFormPresenter = new LoadDataFormPresenter(loadDataFormView, customLoadRepository, applicationController);
            var loadSelectionFormPresenter = new LoadSelectionFormPresenter(loadSelectionFormView, customLoadRepository, applicationController);
            var applicationDefaultsFormPresenter = new ApplicationDefaultsFormPresenter(applicationsDefaultsFormView, applicationController, settings, customLoadRepository);
            var aboutFormPresenter = new AboutFormPresenter(aboutFormView, applicationController);
            foreach (var presenter in new PresenterBase[] { additionalFunctionsFormPresenter, motorDataFormPresenter, motorSelectionFormPresenter, curveDataFormPresenter, loadDataFormPresenter, loadSelectionFormPresenter, applicationDefaultsFormPresenter })
            {
                ShowNotificationsOf(presenter);
            }

            container.InjectInstance<ICommand<SelectAdditionalFunctionsCommandData>>(new SelectAdditionalFunctionsCommand(additionalFunctionsFormPresenter));
            container.InjectInstance<ICommand<SelectMotorManualCommandData>>(new SelectMotorManualCommand(motorSelectionFormPresenter));
            container.InjectInstance<ICommand<CreateItemCommandData<Motor>>>(new CreateItemCommand<Motor>(motorDataFormPresenter));
            container.InjectInstance<ICommand<ImportMotorTemplateCommandData>>(new ImportMotorTemplateCommand(settings, motorDataFormPresenter, templateReadingService, motorImportErrorContainer));
            container.InjectInstance<ICommand<CheckCustomMotorRepositoryStateCommandData>>(new CheckCustomMotorRepositoryStateCommand(customMotorRepository, userInteraction));
            container.InjectInstance<ICommand<SelectLoadCommandData>>(new SelectLoadCommand(loadSelectionFormPresenter));
            container.InjectInstance<ICommand<CreateItemCommandData<Load>>>(new CreateItemCommand<Load>(loadDataFormPresenter));
            container.InjectInstance<ICommand<EditCurveCommandData>>(new EditCurveCommand(curveDataFormPresenter));
            container.InjectInstance<ICommand<ImportLoadTemplateCommandData>>(new ImportLoadTemplateCommand(settings, loadDataFormPresenter, templateReadingService));
            container.InjectInstance<ICommand<ApplicationDefaultsCommandData>>(applicationDefaultsFormPresenter);
            container.InjectInstance<ICommand<OpenAboutFormCommandData>>(new OpenAboutFormCommand(aboutFormPresenter));
            container.InjectInstance<IImportService<Motor>>(new ImportService<Motor>(customMotorRepository, motorDataFormPresenter));
            container.InjectInstance<IImportService<Load>>(new ImportService<Load>(customLoadRepository, loadDataFormPresenter));
        }

        /// <summary>
        /// The reset asks the additional functions presenter to open its dialog with the functions
        /// it sets (the reset is applied at once); it is a reset, not a choice of the user, so the
        /// dialog is closed again.
        /// </summary>
        partial void CloseAdditionalFunctionsAfterReset()
        {
            if (additionalFunctionsFormView.IsOpen)
            {
                additionalFunctionsFormPresenter.CancelButtonClicked();
            }
        }

        /// <summary>
        /// The views of the dialogs, made once with the engine's elements.
        /// </summary>
        private void CreateDialogViews()
        {
            userInteraction = new UserInteraction(this, dependencies.FileDialogService, ShowNotification);
            additionalFunctionsFormView = new AdditionalFunctionsFormView(this, userInteraction);
            motorSelectionFormView = new MotorSelectionFormView(this, userInteraction);
            motorDataFormView = new MotorDataFormView(this, userInteraction);
            loadSelectionFormView = new LoadSelectionFormView(this, userInteraction);
            loadDataFormView = new LoadDataFormView(this, userInteraction);
            curveDataFormView = new CurveDataFormView(this, userInteraction);
            applicationsDefaultsFormView = new ApplicationsDefaultsFormView(this, userInteraction);
            aboutFormView = new AboutFormView(this, userInteraction, settings.ApplicationVersion);
            Register(new ActionElement("Engine.OpenApplicationDefaults") { Changed = OpenApplicationDefaults });
            Register(new ActionElement("Engine.OpenAbout") { Changed = () => applicationController.Execute(new OpenAboutFormCommandData()) });
        }

        /// <summary>
        /// The defaults offer the loads the data tab offers.
        /// </summary>
        private void OpenApplicationDefaults()
        {
            var loadOptions = elements.Single(e => e.Id == "DataTab.LoadType").Options;
            applicationController.Execute(new ApplicationDefaultsCommandData(loadOptions));
        }

        /// <summary>
        /// A notification given to the user directly is shown with those the presenters raised.
        /// </summary>
        private void ShowNotification(NotificationMessage message)
        {
            var notification = new Notification();
            notification.AddNotification(message);
            OnNotificationRaised(this, new NotificationRaisedEventArgs { Notification = notification });
        }
    }
}
