/*
 * Resolves an ICommand<T> for the payload's compile-time type T from the container and runs it
 * with the payload; if resolution yields null, nothing is executed.
 */
namespace RALRANOR_3RW.Core
{
    public class ApplicationController : IApplicationController
    {
        private readonly IDependencyContainer container;

        public ApplicationController(IDependencyContainer container)
        {
            this.container = container;
        }

        public void Execute<T>(T commandData)
        {
            var command = container.GetInstance<ICommand<T>>();
            command?.Execute(commandData);
        }
    }
}
