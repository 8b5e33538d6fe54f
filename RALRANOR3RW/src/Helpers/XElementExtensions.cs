using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace RALRANOR_3RW.Helpers
{
    /// <summary>
    /// Reads the values of the catalogue and user data files. A missing element reads as "not
    /// set": null, NaN, false or Guid.Empty.
    /// </summary>
    public static class XElementExtensions
    {
        public static string AsString(this XElement element)
        {
            return element?.Value;
        }

        /// <summary>
        /// Numbers are written in the invariant culture; XmlConvert also reads "INF", "-INF" and
        /// "NaN" (what XElement writes for a double) and "Infinity". Empty reads as NaN.
        /// </summary>
        public static double AsDouble(this XElement element)
        {
            return string.IsNullOrEmpty(element?.Value) ? double.NaN : XmlConvert.ToDouble(element.Value);
        }

        /// <summary>
        /// The writers use bool.ToString ("True"/"False"); "1" is true as well. Anything else is
        /// false.
        /// </summary>
        public static bool AsBoolean(this XElement element)
        {
            string text = element?.Value.Trim();
            return text == "1" || string.Equals(text, bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// An empty or invalid id reads as Guid.Empty, which the repositories treat as "no id".
        /// </summary>
        public static Guid AsGuid(this XElement element)
        {
            return Guid.TryParse(element?.Value, out Guid id) ? id : Guid.Empty;
        }

        /// <summary>
        /// The values of the child elements (&lt;d&gt;), in order.
        /// </summary>
        public static double[] AsArray(this XElement element)
        {
            return element.Elements().Select(AsDouble).ToArray();
        }

        /// <summary>
        /// The first count values; 0 (or less) means all of them.
        /// </summary>
        public static double[] AsArray(this XElement element, int count)
        {
            double[] values = element.AsArray();
            return count > 0 ? values.Take(count).ToArray() : values;
        }

        /// <summary>
        /// Enum members are written by name.
        /// </summary>
        public static T AsEnum<T>(this XElement element) where T : struct
        {
            return element.Value.AsEnum<T>();
        }
    }
}
