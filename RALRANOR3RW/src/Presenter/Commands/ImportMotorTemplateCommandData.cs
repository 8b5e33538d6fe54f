/*
 * Carries the user-interaction service and the initial motor into an import command; both are set
 * only through the constructor.
 */
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class ImportMotorTemplateCommandData
    {
        public IUserInteractionService UserInteractionService { get; private set; }

        public Motor InitialItem { get; private set; }

        public ImportMotorTemplateCommandData(Motor item, IUserInteractionService showService)
        {
            this.UserInteractionService = showService;
            this.InitialItem = item;
        }
    }
}
