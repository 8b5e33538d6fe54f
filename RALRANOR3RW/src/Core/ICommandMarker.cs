namespace RALRANOR_3RW.Core
{
    /// <summary>
    /// Untyped marker of every command, so commands of any payload type can be held together.
    /// </summary>
    public interface ICommand
    {
    }
}
