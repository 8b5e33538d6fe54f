/*
 * Declares a controller contract that executes a command for command data of any type.
 */
namespace RALRANOR_3RW.Core
{
    public interface IApplicationController
    {
        void Execute<T>(T commandData);
    }
}
