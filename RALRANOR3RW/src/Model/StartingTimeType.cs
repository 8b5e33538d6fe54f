/*
 * Maps SD to 0 and DOL to 1 through explicit values.
 */
namespace RALRANOR_3RW.Model
{
    public enum StartingTimeType
    {
        SD = 0,
        DOL = 1
    }
}
