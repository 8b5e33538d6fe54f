/*
 * Chooses whether a simulation is based on the load class or the load type.
 */
namespace RALRANOR_3RW.Model
{
    public enum SimulationType
    {
        BasedOnLoadClass,
        BasedOnLoadType
    }
}
