/*
 * Lists terminal kinds; Screw is zero and therefore the default.
 */
namespace RALRANOR_3RW.Model
{
    public enum TerminalsType
    {
        Screw,
        SpringLoaded
    }
}
