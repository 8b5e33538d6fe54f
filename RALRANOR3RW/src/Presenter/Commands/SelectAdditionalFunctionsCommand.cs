/*
 * Shows the additional functions dialog through the selection service and publishes each accepted
 * selection as AdditionalFunctionsSelected. A result in the Wait state publishes its data and
 * reopens the dialog, so the loop runs until any other state comes back. Only the first call is
 * flagged as the first opening.
 */
using System.Threading.Tasks;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class SelectAdditionalFunctionsCommand : ICommand<SelectAdditionalFunctionsCommandData>
    {
        private readonly IAdditionalFunctionsSelectionService selectionService;
        
        public SelectAdditionalFunctionsCommand(IAdditionalFunctionsSelectionService selectionService)
        {
            this.selectionService = selectionService;
        }

        public void Execute(SelectAdditionalFunctionsCommandData commandData)
        {
            // The task is not awaited, so Execute returns at the first pending await and any
            // exception stays in that task.
            ExecuteAsync(commandData);
        }

        public async Task ExecuteAsync(SelectAdditionalFunctionsCommandData commandData)
        {
            bool isFirstTimeOpening = true;
            FormResult<AdditionalFunctions> formResult;
            do
            {
                formResult = await selectionService.GetAdditionalFunctions(commandData.InitialSelection, commandData.RampUpTime, commandData.ShouldValidate, isFirstTimeOpening);
                // Results Wait, Wait, Ok give three dialogs and three publications; any state
                // other than Ok or Wait publishes nothing and ends the loop.
                if (formResult.State == ResultState.Ok || formResult.State == ResultState.Wait)
                {
                    EventAggregator.Instance.Publish(new AdditionalFunctionsSelected(formResult.Data));
                }
                isFirstTimeOpening = false;
            }
            while (formResult.State == ResultState.Wait);
        }
    }

    public class SelectAdditionalFunctionsCommandData
    {
        public AdditionalFunctions InitialSelection { get; private set; }
        public double RampUpTime { get; private set; }
        public bool ShouldValidate { get; private set; }
        
        public SelectAdditionalFunctionsCommandData(AdditionalFunctions initialSelection, double rampUpTime, bool shouldValidate = false)
        {
            InitialSelection = initialSelection;
            RampUpTime = rampUpTime;
            ShouldValidate = shouldValidate;
        }
    }
}
