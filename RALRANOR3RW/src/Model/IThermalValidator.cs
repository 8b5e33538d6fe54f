/*
 * Declares thermal checks of a soft starter against a calculation model and an estimated ramp-down
 * time. One variant searches for a maximum and defaults the expected overload class to Class_OFF;
 * the other also takes the starts per hour.
 */
using RALRANOR_3RW.Model.ThermalData;

namespace RALRANOR_3RW.Model
{
    public interface IThermalValidator
    {
        bool ValidateAndSearchForMaximum(CalculationModel calculationModel,
            SoftStarter starter, double rampDownTimeEstimated,
            OverloadClassType expectedOverloadClass = OverloadClassType.Class_OFF);

        bool Validate(CalculationModel calculationModel, SoftStarter starter, int startsPerHour, double rampDownTimeEstimated);
    }
}
