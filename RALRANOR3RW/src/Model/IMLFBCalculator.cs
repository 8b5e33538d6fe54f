/*
 * Declares how to compute an exact MLFB string and an accessory MLFB result for a soft starter.
 */
using RALRANOR_3RW.Model.ThermalData;

namespace RALRANOR_3RW.Model
{
    public interface IMLFBCalculator
    {
        string CalculateExactMLFB(SoftStarter starter);

        AccessoryMLFBResult CalculateAccessoryMLFB(SoftStarter starter);
    }
}
