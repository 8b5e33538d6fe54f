/*
 * Declares lookups that return one string per soft starter for line, IEC or ISO failsafe, and
 * reverse-braking contactors. The line and reverse-braking lookups also depend on the supply
 * voltage.
 */
using Core = RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Data
{
    public interface ILineContactorRepository
    {
        string GetLineContactor(SoftStarter starter, double supplyVoltage);
        string GetIecFailsafeContactor(SoftStarter starter);
        string GetIsoFailsafeContactor(SoftStarter starter);
        string GetReverseBrakingContactorCombination(SoftStarter starter, double supplyVoltage);
    }
}
