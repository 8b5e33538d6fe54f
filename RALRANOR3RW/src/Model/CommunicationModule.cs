/*
 * Lists communication modules; None is zero and therefore the default value.
 */
namespace RALRANOR_3RW.Model
{
    public enum CommunicationModule
    {
        None,
        ProfinetStandard,
        ProfinetHighFeature,
        ProfibusDp,
        ModbusTcp,
        ModbusRtu,
        EthernetIP
    }
}
