/*
 * Lists stopping modes; CoastDown is zero and therefore the default.
 */
namespace RALRANOR_3RW.Model
{
    public enum StoppingMode
    {
        CoastDown,
        VoltageRamp,
        PumpStop,
        TorqueControl,
        DCBraking,
        ReverseBraking,
        DynamicBraking
    }
}
