namespace RALRANOR_3RW.Core
{
    /// <summary>
    /// Marker of the messages that the event aggregator delivers.
    /// </summary>
    public interface IApplicationEvent
    {
    }
}
