/*
 * Lists SCCR ratings None, Standard and High; None is zero.
 */
namespace RALRANOR_3RW.Model
{
    public enum SCCRType
    {
        None,
        Standard,
        High
    }
}
