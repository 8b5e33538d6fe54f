/*
 * Marks a value as Signed, which is 0, or Unsigned, which is 1.
 */
namespace RALRANOR_3RW.Model
{
    public enum ValueSign
    {
        Signed = 0,
        Unsigned = 1
    }
}
