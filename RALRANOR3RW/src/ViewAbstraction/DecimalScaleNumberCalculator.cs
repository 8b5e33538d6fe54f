/*
 * Maps a double to an int decimal scale; text box setup methods accept it as an optional
 * calculatorFunction.
 */
namespace RALRANOR_3RW.ViewAbstraction
{
    public delegate int DecimalScaleNumberCalculator(double value);
}
