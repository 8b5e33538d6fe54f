/*
 * Base of the 3RW4x and 3RW5x device data handed to the native thermal routines; ThermalData3RW4X
 * adds nothing to it. Its public fields are the native layout in order, including the
 * rated-current table and four fixed-length arrays, and they must match the native side exactly.
 * The XML constructor leaves the shared values to ThermalDataBase and reads only
 * BareMinimumSupportedCurrent. That value sits in a private field after the native ones and is
 * returned through the override.
 */
using System.Runtime.InteropServices;
using System.Xml.Linq;
using RALRANOR_3RW.Helpers;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// Device data shared by the 3RW4x and 3RW5x entry points: the rated currents per overload
    /// class and ambient (I_CLxx_40C/50C/60C) and the device constants CellNN known only to the
    /// native side. The field order is the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public abstract class ThermalData3RW4X5XBase : ThermalDataBase
    {
        /// <summary>
        /// With sequential layout, each field's offset depends on every field before it. Any change
        /// in order, count or type shifts every later field as the native code reads it. Cell55,
        /// Cell62 and Cell63 are int, so turning one into a double moves everything after it.
        /// </summary>
        public double Cell2;
        public double Cell3;
        public double Cell4;
        public double I_CL05_40C;
        public double I_CL05_50C;
        public double I_CL05_60C;
        public double I_CL10_40C;
        public double I_CL10_50C;
        public double I_CL10_60C;
        public double I_CL15_40C;
        public double I_CL15_50C;
        public double I_CL15_60C;
        public double I_CL20_40C;
        public double I_CL20_50C;
        public double I_CL20_60C;
        public double I_CL25_40C;
        public double I_CL25_50C;
        public double I_CL25_60C;
        public double I_CL30_40C;
        public double I_CL30_50C;
        public double I_CL30_60C;
        public double I_CL35_40C;
        public double I_CL35_50C;
        public double I_CL35_60C;
        public double I_CL40_40C;
        public double I_CL40_50C;
        public double I_CL40_60C;
        public double Cell35;
        public double Cell36;
        public double Cell37;
        public double Cell38;
        public double Cell39;
        public double Cell40;
        public double Cell41;
        public double Cell42;
        public double Cell43;
        public double Cell44;
        public double Cell45;
        public double Cell46;
        public double Cell47;
        public double Cell48;
        public double Cell49;
        public double Cell50;
        public double Cell51;
        public double Cell52;
        public double Cell53;
        public double Cell54;
        public int Cell55;
        public double Cell56;
        public double Cell57;
        public double Cell58;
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
        /// ByValArray embeds each array inline with exactly CellArrayLength elements. An array
        /// assigned to any of these four fields must keep that length, or marshalling the object
        /// fails.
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
        /// Not native data; laid out after the native fields so that they keep their offsets.
        /// </summary>
        private double bareMinimumSupportedCurrent;

        /// <summary>
        /// Protected, so only a derived family is ever built. The field initializers still create
        /// the four zero-filled arrays here, and bareMinimumSupportedCurrent stays 0.
        /// </summary>
        protected ThermalData3RW4X5XBase()
        {
        }

        protected ThermalData3RW4X5XBase(XElement starterXml) : base(starterXml)
        {
            // A starter without this element reads as NaN, not 0, through
            // XElementExtensions.AsDouble, so the property returns NaN for it.
            bareMinimumSupportedCurrent = starterXml.Element(nameof(BareMinimumSupportedCurrent)).AsDouble();
        }

        /// <summary>
        /// Returns the value read at construction. The field is private and only this class's
        /// constructors set it, so callers cannot change it afterwards.
        /// </summary>
        public override double BareMinimumSupportedCurrent => bareMinimumSupportedCurrent;
    }
}
