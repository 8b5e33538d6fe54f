/*
 * Lists coordination types; None is zero and therefore the default value.
 */
namespace RALRANOR_3RW.Model
{
    public enum CoordinationType
    {
        None,
        Type1,
        Type2
    }
}
