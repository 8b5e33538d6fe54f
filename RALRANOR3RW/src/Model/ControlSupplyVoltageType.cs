/*
 * Lists control supply voltage options; AC_DC_24V is zero and therefore the default.
 */
namespace RALRANOR_3RW.Model
{
    public enum ControlSupplyVoltageType
    {
        AC_DC_24V,
        AC_DC_110_230V,
        AC_115V,
        AC_230V,
        AC_110_250V
    }
}
