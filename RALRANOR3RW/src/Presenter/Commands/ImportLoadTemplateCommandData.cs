/*
 * Carries the dialog service and the motor rated speed into ImportLoadTemplateCommand, which
 * passes the speed on to item creation; it defaults to 0.
 */
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class ImportLoadTemplateCommandData
    {
        public IUserInteractionService UserInteractionService { get; }
        public double MotorRatedSpeed  { get; }

        public ImportLoadTemplateCommandData(IUserInteractionService showService, double motorRatedSpeed = 0)
        {
            UserInteractionService = showService;
            MotorRatedSpeed = motorRatedSpeed;
        }
    }
}
