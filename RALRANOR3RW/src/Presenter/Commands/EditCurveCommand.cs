using System.Threading.Tasks;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    /// <summary>
    /// Short description: Service to edit a curve.
    /// </summary>
    /// <seealso cref="RALRANOR_3RW.Core.ICommand{RALRANOR_3RW.Presenter.Commands.EditCurveCommandData}" />
    public class EditCurveCommand : ICommand<EditCurveCommandData>
    {
        private readonly ICurveEditService editService;

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="service">Service to edit the curve.</param>
        public EditCurveCommand(ICurveEditService service)
        {
            editService = service;
        }

        /// <summary>
        /// Executes command.
        /// </summary>
        /// <param name="commandData">Command data to execute.</param>
        public void Execute(EditCurveCommandData commandData)
        {
            // Not awaited; the editing loop keeps running after Execute returns.
            ExecuteAsync(commandData);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="commandData">Command data to execute.</param>
        private async Task ExecuteAsync(EditCurveCommandData commandData)
        {
            FormResult<Curve> result;
            // The service is asked again while it reports Wait, so intermediate curves are
            // published as the user edits and the loop ends on OK or any other state.
            do
            {
                result = await editService.GetCurve(commandData.InputCurve);
                if (result.State == ResultState.Ok || result.State == ResultState.Wait)
                {
                    // A null curve is not published, but a Wait state still keeps the loop going.
                    if (result.Data != null)
                        EventAggregator.Instance.Publish(new CurveSelected(result.Data));
                }
            }
            while (result.State == ResultState.Wait);
        }
    }

    /// <summary>
    /// Command data for obtaining a curve.
    /// </summary>
    public class EditCurveCommandData
    {
        /// <summary>
        /// The same input curve is passed on every pass of the loop, not the last published result.
        /// </summary>
        public Curve InputCurve { get; private set; }

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="inputCurve">Curve to edit.</param>
        public EditCurveCommandData(Curve inputCurve)
        {
            InputCurve = inputCurve;
        }
    }
}
