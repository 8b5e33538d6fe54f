/*
 * Holds the 3RW30 device data handed to the native thermal routine, with its public fields in the
 * exact native order, four of them fixed-length arrays. The XML constructor leaves the shared
 * values to ThermalDataBase and adds only BareMinimumSupportedCurrent. That value is kept in a
 * private field after the native ones and exposed read-only.
 */
using System.Runtime.InteropServices;
using System.Xml.Linq;
using RALRANOR_3RW.Helpers;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// Device data of a 3RW30 for therm_berech_3RW30_01. The field order is the native layout;
    /// the CellNN values are device constants known only to the native side.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public sealed class ThermalData3RW30 : ThermalDataBase
    {
        /// <summary>
        /// With sequential layout, each field's offset depends on every field above it. Adding,
        /// removing, reordering or retyping a field (Cell62 and Cell63 are int, not double) shifts
        /// all later fields as the native code sees them.
        /// </summary>
        public double Cell2;
        public double Cell3;
        public double I_IEC_40;
        public double I_IEC_50;
        public double I_IEC_60;
        public double I_UL_40;
        public double I_UL_50;
        public double I_UL_60;
        public double Cell35;
        public double Cell36;
        public double Cell37;
        public double Cell38;
        public double Cell39;
        public double Cell40;
        public double Cell59;
        public double Cell60;
        public double h_NNmax;
        public int Cell62;
        public int Cell63;
        public double Cell64;
        public double Cell65;
        public double Cell66;
        public double Cell67;
        public double Cell68;
        public double Cell69;
        public double Cell70;
        public double Cell71;
        public double Cell72;
        public double Cell73;
        public double Cell74;
        public double Cell75;
        public double Cell76;
        public double Cell77;
        public double Cell78;
        public double Cell79;
        /// <summary>
        /// ByValArray embeds the array inline with exactly CellArrayLength elements. Any array
        /// assigned here must keep that length, or the class cannot be marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CellArrayLength)]
        public double[] Cell97 = new double[CellArrayLength];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CellArrayLength)]
        public double[] Cell96 = new double[CellArrayLength];
        public double Cell98;
        public double Cell99;
        public double Cell100;
        public double Cell101;
        public double Cell102;
        public double Cell103;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CellArrayLength)]
        public double[] Cell113 = new double[CellArrayLength];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CellArrayLength)]
        public double[] Cell112 = new double[CellArrayLength];
        public double Cell114;
        public double Cell115;
        public double Cell116;
        public double Cell117;
        public double Cell118;
        public double Cell119;
        public double Cell120;
        public double Cell121;

        /// <summary>
        /// Not native data; laid out last so that the native fields keep their offsets.
        /// </summary>
        private double bareMinimumSupportedCurrent;

        /// <summary>
        /// Field initializers run in this constructor too, so the four arrays exist filled with
        /// zeros, and bareMinimumSupportedCurrent stays 0.
        /// </summary>
        public ThermalData3RW30()
        {
        }

        public ThermalData3RW30(XElement starterXml) : base(starterXml)
        {
            // A starter without this element reads as NaN, not 0, through
            // XElementExtensions.AsDouble, so the property then returns NaN.
            bareMinimumSupportedCurrent = starterXml.Element(nameof(BareMinimumSupportedCurrent)).AsDouble();
        }

        public override double BareMinimumSupportedCurrent => bareMinimumSupportedCurrent;
    }
}
