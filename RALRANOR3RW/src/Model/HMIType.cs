/*
 * Lists HMI options; None is zero and therefore the default value.
 */
namespace RALRANOR_3RW.Model
{
    public enum HMIType
    {
        None,
        Standard,
        HighFeature
    }
}
