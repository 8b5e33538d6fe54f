/*
 * Records where a moment of inertia value came from; NoValue is zero.
 */
namespace RALRANOR_3RW.Model
{
    public enum MomentOfInertiaState
    {
        NoValue,
        LoadTypeEstimated,
        StartingTimeEstimated,
        ManualInput
    }
}
