/*
 * Declares a text logger along with flags that tell callers which kinds of output, such as
 * calculation or serialization logging, are switched on.
 */
namespace RALRANOR_3RW.Helpers
{
    public interface ILogger
    {
        void Log(string logText);

        bool IsCalculationEnabled { get; }

        bool IsLongInfoEnabled { get; }

        bool IsShortInfoEnabled { get; }

        bool IsObjectSerializationEnabled { get; }

        bool IsVisualizationSerializationEnabled { get; }
    }
}
