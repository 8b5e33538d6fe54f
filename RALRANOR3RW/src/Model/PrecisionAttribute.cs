/*
 * Attribute that tags a property with a scale and a ValueSign; AllowMultiple lets one property
 * carry several such tags.
 */
using System;

namespace RALRANOR_3RW.Model
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class PrecisionAttribute : Attribute
    {
        public int Scale { get; set; }

        public ValueSign Sign { get; set; }

        public PrecisionAttribute(int scale, ValueSign sign)
        {
            Scale = scale;
            Sign = sign;
        }
    }
}
