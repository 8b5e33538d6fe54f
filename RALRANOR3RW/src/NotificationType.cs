/*
 * Three notification kinds whose declaration order gives underlying values 0, 1 and 2.
 */
namespace RALRANOR_3RW
{
    public enum NotificationType
    {
        Warning,
        Information,
        Error
    }
}
