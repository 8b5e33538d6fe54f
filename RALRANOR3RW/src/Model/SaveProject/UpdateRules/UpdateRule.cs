/*
 * Declares the parameterless delegate that update rules return; invoking it applies the change and
 * yields a NotificationMessage.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public delegate NotificationMessage UpdateRule();
}
