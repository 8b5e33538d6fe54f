/*
 * Lists efficiency classes: IEC IE1 to IE4 first, then other ratings and the NEMA classes.
 */
namespace RALRANOR_3RW.Model
{
    public enum EfficiencyClassType
    {
        IE1,
        IE2,
        IE3,
        IE4,
        LowEfficiency,
        StandardEfficiency,
        NEMAEnergyEfficient,
        NEMAPremiumEfficient,
        NEMAPremiumPlus
    }
}
