/*
 * Lists curve types, both general shapes and named machine curves; None is zero.
 */
namespace RALRANOR_3RW.Model
{
    public enum CurveType
    {
        None,
        Quadratic,
        Constant,
        Linear,
        InverseProportional,
        Custom,
        Pump,
        Mill,
        Crusher,
        CompressorOpenValve
    }
}
