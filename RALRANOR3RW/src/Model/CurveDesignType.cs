/*
 * Lists curve design types; DesignA is zero and therefore the default.
 */
namespace RALRANOR_3RW.Model
{
    public enum CurveDesignType
    {
        DesignA,
        DesignBCE,
        DesignD
    }
}
