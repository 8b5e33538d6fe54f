/*
 * Lets the user pick a motor through the motor selection service, given the supply, the view motor
 * and a selector expression. The chosen motor is handed back through UpdateMotor only for an Ok
 * result with data. Execute does not await the selection, so it returns before the user has
 * chosen.
 */
using System;
using System.Threading.Tasks;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Interface;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class SelectMotorManualCommand : ICommand<SelectMotorManualCommandData>
    {
        private readonly IMotorSelectionService motorSelectionService;
        public SelectMotorManualCommand(IMotorSelectionService selectionService)
        {
            motorSelectionService = selectionService;
        }

        public void Execute(SelectMotorManualCommandData manualCommandData)
        {
            ExecuteAsync(manualCommandData);
        }

        private async Task ExecuteAsync(SelectMotorManualCommandData manualCommandData)
        {
            var motor = await this.motorSelectionService.GetMotor(manualCommandData.SupplyData, manualCommandData.ViewMotor, manualCommandData.SelectorExpression);
            if (motor.State == ResultState.Ok && motor.Data != null)
            {
                manualCommandData.UpdateMotor(motor.Data);
            }
        }
    }
}
