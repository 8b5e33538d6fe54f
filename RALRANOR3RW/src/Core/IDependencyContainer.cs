/*
 * Declares a container that returns, injects and lists instances by their type.
 */
namespace RALRANOR_3RW.Core
{
    public interface IDependencyContainer
    {
        T GetInstance<T>();

        void InjectInstance<T>(T instance);

        T[] GetAll<T>() where T : class;
    }
}
