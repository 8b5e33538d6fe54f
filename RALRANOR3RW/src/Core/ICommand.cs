/*
 * Declares a command that takes typed data and extends the non-generic ICommand base.
 */
namespace RALRANOR_3RW.Core
{
    public interface ICommand<T> : ICommand
    {
        void Execute(T commandData);
    }
}
