/*
 * Holds a fixed list of motor order numbers in a static read-only array.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules;

public static class UpdatedGarvotorMotorList
{
    /// <summary>
    /// readonly stops the array reference from being replaced but not its fifteen entries from
    /// being overwritten.
    /// </summary>
    public static readonly string[] OrderNumbers =
        {
            "1TL0001-0DA22-1",
            "1TL0001-0DA32-1",
            "1TL0001-0EA02-1",
            "1TL0001-0EA42-1",
            "1TL0001-0DB32-1",
            "1TL0001-0EB02-1",
            "1TL0001-0EB42-1",
            "1TL0001-1AB42-1",
            "1TL0001-1AB52-1",
            "1TL0001-0DC32-1",
            "1TL0001-0EC02-1",
            "1TL0001-0EC42-1",
            "1TL0001-1AC42-1",
            "1TL0001-1BC22-1",
            "1TL0001-1CC02-1",
        };
}
