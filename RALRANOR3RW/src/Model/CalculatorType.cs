/*
 * Lists calculator kinds; None is zero and therefore the default.
 */
namespace RALRANOR_3RW.Model
{
    public enum CalculatorType
    {
        None,
        CurrentLimiting,
        VoltageRamp
    }
}
