using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using RALRANOR_3RW.Helpers;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// Device data of a starter for the thermal call. A reference type: clones of a starter share
    /// it. It declares no field, because a field here would come first in every derived layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public abstract class ThermalDataBase
    {
        /// <summary>
        /// The fixed length of the CellNN arrays as the native side lays them out.
        /// </summary>
        public const int CellArrayLength = 8;

        protected ThermalDataBase()
        {
        }

        /// <summary>
        /// Reads every public field from the catalogue element of the same name: a number, or for
        /// an array its &lt;d&gt; children, up to CellArrayLength of them. A missing element leaves
        /// the field at 0. The arrays are already allocated here, because the field initialisers of
        /// the derived classes run before this constructor.
        /// </summary>
        protected ThermalDataBase(XElement starterXml)
        {
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                XElement element = starterXml.Element(field.Name);
                if (element == null)
                {
                    continue;
                }
                if (field.FieldType == typeof(double[]))
                {
                    // The array keeps its fixed length; the marshaller rejects a shorter one.
                    var values = (double[])field.GetValue(this);
                    element.Elements("d").Take(values.Length).Select(d => d.AsDouble()).ToArray().CopyTo(values, 0);
                }
                else if (field.FieldType == typeof(int))
                {
                    field.SetValue(this, (int)element.AsDouble());
                }
                else
                {
                    field.SetValue(this, element.AsDouble());
                }
            }
        }

        /// <summary>
        /// The lowest motor current the starter supports with its motor overload protection on;
        /// SoftStarter derives the family's limit without it.
        /// </summary>
        public abstract double BareMinimumSupportedCurrent { get; }
    }
}
