using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// Device data of a 3RW40 or 3RW44 for therm_berech_3RW40_01 and therm_berech_3RW44_01.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public sealed class ThermalData3RW4X : ThermalData3RW4X5XBase
    {
        public ThermalData3RW4X()
        {
        }

        public ThermalData3RW4X(XElement starterXml) : base(starterXml)
        {
        }
    }
}
