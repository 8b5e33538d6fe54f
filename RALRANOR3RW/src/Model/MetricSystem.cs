/*
 * Lists the two unit systems; SI is zero and therefore the default.
 */
namespace RALRANOR_3RW.Model
{
    public enum MetricSystem
    {
        SI,
        ASMS
    }
}
