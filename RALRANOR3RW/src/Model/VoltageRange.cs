/*
 * An immutable voltage band with lower and upper bounds and an MlfbAffix. The constructor is
 * private, so callers use Create. ToString takes a localized description, removes "230 V" from it,
 * trims it, and appends the bounds as "lower - upper V".
 */
namespace RALRANOR_3RW.Model
{
    using System;
    using System.Globalization;
    using Helpers;

    [Serializable]
    public struct VoltageRange
    {
        public readonly double Lower;
        public readonly double Upper;
        public readonly string MlfbAffix;

        VoltageRange( double lower, double upper, string mlfbAffix )
        {
            this.Lower = lower;
            this.Upper = upper;
            this.MlfbAffix = mlfbAffix;
        }

        public static VoltageRange Create(double lower, double upper, string mlfbAffix )
        {
            return new VoltageRange(lower, upper, mlfbAffix);
        }

        public string ToString(CultureInfo culture = null)
        {
            var desc = LocalizationHelper.GetString("ControlSupplyVoltageType.AC_230V_Description", culture).Replace("230 V", "").Trim();
            return desc + " " + Lower.ToStringCultureSpecific() + " - " + Upper.ToStringCultureSpecific() + " V";
        }
    }
}
