/*
 * Lists cable options with explicit values that skip 1, so the numbers are not contiguous.
 */
namespace RALRANOR_3RW.Model
{
    public enum DisplayConnectionCable
    {
        None = 0,
        Round0Point5 = 2,
        Round1 = 3,
        Round2Point5 = 4,
        Round5 = 5
    }
}
