/*
 * Tells the user through a notification when the custom motor repository is read-only, and
 * otherwise does nothing. The command data type holds no values.
 */
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class CheckCustomMotorRepositoryStateCommand : ICommand<CheckCustomMotorRepositoryStateCommandData>
    {
        private readonly IUserInteractionService view;
        private readonly ICustomMotorRepository customRepository;

        public CheckCustomMotorRepositoryStateCommand(ICustomMotorRepository repo, IUserInteractionService interactionService)
        {
            view = interactionService;
            customRepository = repo;
        }

        public void Execute(CheckCustomMotorRepositoryStateCommandData commandData)
        {
            // The command data is not read; only the repository's current state decides whether
            // the notification appears.
            if(customRepository.IsReadOnly)
            {
                view.ShowNotification(NotificationMessage.CustomRepositoryIsReadOnlyInfo);
            }
        }
    }

    public class CheckCustomMotorRepositoryStateCommandData
    {
        public CheckCustomMotorRepositoryStateCommandData() { }
    }

}
