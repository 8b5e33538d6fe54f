/*
 * Lists load types with partly explicit numbers. None to ConveyorBeltEmpty run 0 to 9, 20 to 23
 * are unused, and Custom is 26. Every member's number therefore has to stay fixed when the list is
 * edited.
 */
namespace RALRANOR_3RW.Model
{
    public enum LoadType
    {
        None,
        Pump,
        HydraulicPump,
        SmallVentilatorFanBlower,
        LargeVentilatorFanBlower,
        MillFull,
        CrusherFull,
        CompressorClosedValve,
        Lathe,
        ConveyorBeltEmpty,
        /// <summary>
        /// Although declared after ConveyorBeltEmpty, this member is numbered 27. The @ prefix does
        /// not change its name.
        /// </summary>
        @ConveyorBeltFull = 27,

        /// <summary>
        /// Resets numbering to 10, so Escalator through Calander take 10 to 19.
        /// </summary>
        Escalator = 10,
        Extruder,
        CircularSaw,
        Bandsaw,
        RollerConveyor,
        ChainConveyor,
        PressHydraulic,
        AgitatorFull,
        DrillingMachine,
        Calander,

        /// <summary>
        /// Jumps to 24, giving CentrifugeFull 25 and Custom 26; MillingMachine takes 28 to step
        /// over ConveyorBeltFull.
        /// </summary>
        CentrifugeEmpty = 24,
        CentrifugeFull,
        Custom,
        MillingMachine = 28,
        MillEmpty,
        CrusherEmpty,
        AgitatorEmpty
    }
}
