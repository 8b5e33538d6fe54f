/*
 * Lets the user pick a load through the load selection service and hands the chosen load back
 * through the callback in the command data.
 */
using System;
using System.Threading.Tasks;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Interface;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class SelectLoadCommand : ICommand<SelectLoadCommandData>
    {
        private readonly ILoadSelectionService selectionFormPresenter;
        public SelectLoadCommand(ILoadSelectionService presenter)
        {
            selectionFormPresenter = presenter;
        }

        public void Execute(SelectLoadCommandData commandData)
        {
            // Not awaited: Execute returns before the selection finishes, and the callback runs
            // afterwards.
            ExecuteAsync(commandData);
        }

        private async Task ExecuteAsync(SelectLoadCommandData commandData)
        {
            var load = await selectionFormPresenter.GetLoad(commandData.InputLoad, commandData.MotorSpeed);
            // Any other state, or null data, leaves the caller's load unchanged because UpdateLoad
            // is not called.
            if (load.State == ResultState.Ok && load.Data != null)
            {
                commandData.UpdateLoad(load.Data);
            }
        }
    }

    public class SelectLoadCommandData
    {
        #region properties
        public Load InputLoad { get; private set; }
        public double MotorSpeed { get; private set; }
        public Action<Load> UpdateLoad { get; private set; }
        #endregion

        #region constructor
        public SelectLoadCommandData(Load inputLoad, double motorSpeed, Action<Load> updateLoadAction)
        {
            InputLoad = inputLoad;
            MotorSpeed = motorSpeed;
            UpdateLoad = updateLoadAction;
        }
        #endregion
    }
}
