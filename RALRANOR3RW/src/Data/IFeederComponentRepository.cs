/*
 * Declares lookups that return string arrays of feeder components for a soft starter. IEC
 * components depend on the coordination type, while UL components and circuit breakers depend on
 * the SCCR type and the operational voltage.
 */
using Core = RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Data
{
    public interface IFeederComponentRepository
    {
        string[] GetIECComponents(SoftStarter starter, CoordinationType cType);

        string[] GetULComponents(SoftStarter starter, SCCRType sccrType, double operationalVoltage);

        string[] GetCircuitBreakers(SoftStarter starter, SCCRType sccrType, double operationalVoltage);
    }
}
