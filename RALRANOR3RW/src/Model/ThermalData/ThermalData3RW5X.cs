using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// Device data of a 3RW50, 3RW51, 3RW52, 3RW55 or 3RW55 failsafe for their entry points. For
    /// 3RW55 and 3RW5F the starter also passes the motor's service factor on through it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public sealed class ThermalData3RW5X : ThermalData3RW4X5XBase
    {
        /// <summary>
        /// Laid out after the shared data; 1 until the starter sets it.
        /// </summary>
        private double serviceFactor = 1;

        public ThermalData3RW5X()
        {
        }

        public ThermalData3RW5X(XElement starterXml) : base(starterXml)
        {
        }

        /// <summary>
        /// The starter's ServiceFactor setter calls this. Clones of a starter share this object, so
        /// the value set last holds for all of them.
        /// </summary>
        public void ConfigureServiceFactor(double value)
        {
            serviceFactor = value;
        }
    }
}
