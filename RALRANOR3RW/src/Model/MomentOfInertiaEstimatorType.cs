/*
 * Lists ways of estimating inertia, by load type or by starting time; None is zero.
 */
namespace RALRANOR_3RW.Model
{
    public enum MomentOfInertiaEstimatorType
    {
        None,
        MomentOfInertiaEstimatorWithKnownTypeOfLoad,
        MomentOfInertiaEstimatorWithKnownStartingTime
    }
}
