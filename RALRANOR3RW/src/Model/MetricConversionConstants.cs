/*
 * Holds paired unit factors whose products are about 1. For example, 10 hp × HpToKw ≈ 7.457 kW,
 * and 7.457 × KwToHp ≈ 10 hp. Likewise, FeetToMeters is exact and MetersToFeet ≈ 1 / 0.3048.
 */
namespace RALRANOR_3RW.Model
{
    public static class MetricConversionConstants
    {
        // Kilowatt
        public const double HpToKw = 745.699871357078E-003;
        // Metric
        public const double LbftToNm = 1.3558179483314003;
        // Imperial
        public const double KwToHp = 1.34102209;
        // Imperial
        public const double NmToLbft = 0.7375621492772654;
        // Imperial
        public const double Kgm2ToLbft2 = 23.73036040637453;
        // Metric
        public const double Lbft2ToKgm2 = 0.04214011009;

        //Meter
        public const double MetersToFeet = 3.2808399;
        //Feet
        public const double FeetToMeters = 0.3048;
    }
}
