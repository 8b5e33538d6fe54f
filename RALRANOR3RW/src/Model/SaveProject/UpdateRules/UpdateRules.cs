/*
 * Defines a parameterless rule that returns a NotificationMessage when invoked.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public delegate NotificationMessage UpdateRule();
}
