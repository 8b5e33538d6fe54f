using System;
using System.Threading.Tasks;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    /// <summary>
    /// Short version: Creates an item..
    /// </summary>
    /// <typeparam name="T">Type of item.</typeparam>
    /// <seealso cref="RALRANOR_3RW.Core.ICommand{CreateItemCommandData{T}}" />
    public class CreateItemCommand<T> : ICommand<CreateItemCommandData<T>> where T : IPersistableObject
    {
        private readonly IItemCreationService<T> creationService;

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="service">Service to create the item.</param>
        public CreateItemCommand(IItemCreationService<T> service)
        {
            creationService = service;
        }

        /// <summary>
        /// Executes internal implementation.
        /// </summary>
        /// <param name="commandData">Command data needed for creating a motor.</param>
        public void Execute(CreateItemCommandData<T> commandData)
        {
            // The task is not awaited; the call returns before the form closes, and any exception
            // from the async part is not seen by the caller.
            ExecuteAsync(commandData);
        }

        /// <summary>
        /// Executes implementation of showing item creation form.
        /// For editing an item, the result will be an ItemUpdated event.
        /// For other kind of creation, the result will be an ItemCreated event.
        /// </summary>
        public async Task ExecuteAsync(CreateItemCommandData<T> commandData)
        {
            // The id is read before the service runs, so the update event refers to the item as it
            // was before editing.
            Guid initialItemId = commandData.InitialItem.Id;
            FormResult<T> result = await creationService.CreateItem(commandData.Type, commandData.InitialItem, commandData.CoupledItemSpeed, commandData.IsSelectedOnDataTab);

            // A cancelled form or a null result publishes nothing.
            if (result.State == ResultState.Ok && result.Data != null)
            {
                // A copy is published as a new item, not an update of its source.
                if (commandData.Type == FormType.CreateNew || commandData.Type == FormType.CreateCopy)
                {
                    EventAggregator.Instance.Publish(new ItemCreated<T>(result.Data));
                }

                // Any other form type publishes no event.
                if (commandData.Type == FormType.Edit)
                {
                    EventAggregator.Instance.Publish(new ItemUpdated<T>(initialItemId, result.Data));
                }
            }

        }
    }

    /// <summary>
    /// Command data needed for creating a motor.
    /// </summary>
    public class CreateItemCommandData<T> where T : IPersistableObject
    {
        /// <summary>
        /// Gets a value indicating whether this instance is selected on data table.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected on data table; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelectedOnDataTab { get; private set; }

        /// <summary>
        /// Initial properties of motor.
        /// </summary>
        public T InitialItem { get; private set; }

        /// <summary>
        /// Form view type of editor selection. 
        /// </summary>
        public FormType Type { get; private set; }

        /// <summary>
        /// The coupled item parameter.
        /// </summary>
        public Double CoupledItemSpeed { get; private set; }

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="type">Type of editor selection.</param>
        /// <param name="initialItem">Initial properties of the item.</param>
        /// <param name="coupledItemSpeed">Speed of the coupled item.</param>
        public CreateItemCommandData(FormType type, T initialItem, Double coupledItemSpeed=Double.NaN, bool isSelectedOnDataTab = false)
        {
            // CoupledItemSpeed defaults to NaN when no coupled item speed is supplied.
            IsSelectedOnDataTab = isSelectedOnDataTab;
            InitialItem = initialItem;
            Type = type;
            CoupledItemSpeed = coupledItemSpeed;
        }
    }
}
