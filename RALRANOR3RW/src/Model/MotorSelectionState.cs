/*
 * Records how a motor was chosen, automatically or manually, per motor source; NoSelection is
 * zero.
 */
namespace RALRANOR_3RW.Model
{
    public enum MotorSelectionState
    {
        NoSelection,
        AutoSelectionSiemens,
        ManualSelectionCustom,
        ManualSelectionSiemens,
        AutoSelectionCustom,
        ManualSelectionGarvotor,
        AutoSelectionGarvotor
    }
}
