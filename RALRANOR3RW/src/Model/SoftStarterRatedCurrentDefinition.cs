/*
 * Holds the rated current of one soft starter, read from an XML element, and answers queries for
 * it by family, ambient temperature and overload class. The constructor stores the readings for
 * 40, 50 and 60 degrees, and the 45 and 55 values are computed as the midpoint of their
 * neighbours. GetRatedCurrent turns the three query inputs into the name of a private member, such
 * as I_CL10_50C or I_IEC_50, and then reads that field or property by reflection. The member names
 * and the name builder below must therefore stay in step.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using RALRANOR_3RW.Helpers;

namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Data definitions for each specific overload class setting, the base values: 3rw30, 3rw52, 3rw44
    /// </summary>
    [Serializable]
    public struct SoftStarterRatedCurrentDefinition
    {
        /// <summary>
        /// Maps each overload class to the class segment of a member name. Class_OFF shares CL10
        /// with Class_10, and Class_NotApplicable selects the IEC members. Looking up a class that
        /// is absent from this map throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<OverloadClassType, string> classSuffixes = new()
        {
            {OverloadClassType.Class_NotApplicable, "IEC"},
            {OverloadClassType.Class_OFF, "CL10"},
            {OverloadClassType.Class_5, "CL05"},
            {OverloadClassType.Class_10, "CL10"},
            {OverloadClassType.Class_15, "CL15"},
            {OverloadClassType.Class_20, "CL20"},
            {OverloadClassType.Class_25, "CL25"},
            {OverloadClassType.Class_30, "CL30"},
            {OverloadClassType.Class_35, "CL35"},
            {OverloadClassType.Class_40, "CL40"},
        };

        private readonly double I_IEC_40;
        private readonly double I_IEC_50;
        private readonly double I_IEC_60;
        /// <summary>
        /// The 45-degree value is the mean of the 40 and 50 readings: 40 A and 36 A give 38 A.
        /// These midpoints are properties rather than fields, which is why the reflection lookup
        /// also searches properties.
        /// </summary>
        private double I_IEC_45 => (I_IEC_40 + I_IEC_50) / 2d;
        private double I_IEC_55 => (I_IEC_50 + I_IEC_60) / 2d;
        private readonly double I_UL_40;
        private readonly double I_UL_50;
        private readonly double I_UL_60;
        private readonly double I_CL05_40C;
        private readonly double I_CL05_50C;
        private readonly double I_CL05_60C;
        private double I_CL05_45C => (I_CL05_40C + I_CL05_50C) / 2d;
        private double I_CL05_55C => (I_CL05_50C + I_CL05_60C) / 2d;
        private readonly double I_CL10_40C;
        private readonly double I_CL10_50C;
        private readonly double I_CL10_60C;
        private double I_CL10_45C => (I_CL10_40C + I_CL10_50C) / 2d;
        private double I_CL10_55C => (I_CL10_50C + I_CL10_60C) / 2d;
        private readonly double I_CL15_40C;
        private readonly double I_CL15_50C;
        private readonly double I_CL15_60C;
        private double I_CL15_45C => (I_CL15_40C + I_CL15_50C) / 2d;
        private double I_CL15_55C => (I_CL15_50C + I_CL15_60C) / 2d;
        private readonly double I_CL20_40C;
        private readonly double I_CL20_50C;
        private readonly double I_CL20_60C;
        private double I_CL20_45C => (I_CL20_40C + I_CL20_50C) / 2d;
        private double I_CL20_55C => (I_CL20_50C + I_CL20_60C) / 2d;
        private readonly double I_CL25_40C;
        private readonly double I_CL25_50C;
        private readonly double I_CL25_60C;
        private double I_CL25_45C => (I_CL25_40C + I_CL25_50C) / 2d;
        private double I_CL25_55C => (I_CL25_50C + I_CL25_60C) / 2d;
        private readonly double I_CL30_40C;
        private readonly double I_CL30_50C;
        private readonly double I_CL30_60C;
        private double I_CL30_45C => (I_CL30_40C + I_CL30_50C) / 2d;
        private double I_CL30_55C => (I_CL30_50C + I_CL30_60C) / 2d;
        private readonly double I_CL35_40C;
        private readonly double I_CL35_50C;
        private readonly double I_CL35_60C;
        private double I_CL35_45C => (I_CL35_40C + I_CL35_50C) / 2d;
        private double I_CL35_55C => (I_CL35_50C + I_CL35_60C) / 2d;
        private readonly double I_CL40_40C;
        private readonly double I_CL40_50C;
        private readonly double I_CL40_60C;
        private double I_CL40_45C => (I_CL40_40C + I_CL40_50C) / 2d;
        private double I_CL40_55C => (I_CL40_50C + I_CL40_60C) / 2d;

        /// <summary>The constructor that does all the work.</summary>
        public SoftStarterRatedCurrentDefinition(XElement el)
        {
            // Every element name matches its field name exactly, so the XML must use the same
            // spelling that the reflection lookup later builds.
            I_IEC_40 = el.Element("I_IEC_40").AsDouble();
            I_IEC_50 = el.Element("I_IEC_50").AsDouble();
            I_IEC_60 = el.Element("I_IEC_60").AsDouble();
            I_UL_40 = el.Element("I_UL_40").AsDouble();
            I_UL_50 = el.Element("I_UL_50").AsDouble();
            I_UL_60 = el.Element("I_UL_60").AsDouble();
            I_CL05_40C = el.Element("I_CL05_40C").AsDouble();
            I_CL05_50C = el.Element("I_CL05_50C").AsDouble();
            I_CL05_60C = el.Element("I_CL05_60C").AsDouble();
            I_CL10_40C = el.Element("I_CL10_40C").AsDouble();
            I_CL10_50C = el.Element("I_CL10_50C").AsDouble();
            I_CL10_60C = el.Element("I_CL10_60C").AsDouble();
            I_CL15_40C = el.Element("I_CL15_40C").AsDouble();
            I_CL15_50C = el.Element("I_CL15_50C").AsDouble();
            I_CL15_60C = el.Element("I_CL15_60C").AsDouble();
            I_CL20_40C = el.Element("I_CL20_40C").AsDouble();
            I_CL20_50C = el.Element("I_CL20_50C").AsDouble();
            I_CL20_60C = el.Element("I_CL20_60C").AsDouble();
            I_CL25_40C = el.Element("I_CL25_40C").AsDouble();
            I_CL25_50C = el.Element("I_CL25_50C").AsDouble();
            I_CL25_60C = el.Element("I_CL25_60C").AsDouble();
            I_CL30_40C = el.Element("I_CL30_40C").AsDouble();
            I_CL30_50C = el.Element("I_CL30_50C").AsDouble();
            I_CL30_60C = el.Element("I_CL30_60C").AsDouble();
            I_CL35_40C = el.Element("I_CL35_40C").AsDouble();
            I_CL35_50C = el.Element("I_CL35_50C").AsDouble();
            I_CL35_60C = el.Element("I_CL35_60C").AsDouble();
            I_CL40_40C = el.Element("I_CL40_40C").AsDouble();
            I_CL40_50C = el.Element("I_CL40_50C").AsDouble();
            I_CL40_60C = el.Element("I_CL40_60C").AsDouble();
        }

        /// <summary>
        /// Gets the value of the rated current according to the desired overload class
        /// </summary>
        /// <param name="family">The indicated soft starter family.</param>
        /// <param name="ambientTemperature">Ambient temperature: 40-60.</param>
        /// <param name="overloadClass">The desired overload class.</param>
        public double GetRatedCurrent(SoftStarterFamily family, int ambientTemperature, OverloadClassType overloadClass)
        {
            // For example, family _3RW44 at 50 degrees with Class_10 yields I_CL10_50C. Family
            // _3RW30 at 45 degrees with any class yields I_IEC_45, which is an interpolated
            // property.
            string memberName = GetRatedPowerMemberName(family, ambientTemperature, overloadClass);
            return GetBaseValueFrom(memberName);
        }

        /// <summary>
        /// Extracts the field value from the "Rated Base" reference point.
        /// </summary>
        /// <param name="memberName">The normalized field name.</param>
        private double GetBaseValueFrom(string memberName)
        {
            Type type = typeof(SoftStarterRatedCurrentDefinition);
            // Non-public instance fields are tried first, then properties. The stored readings are
            // fields, and the 45 and 55 midpoints are properties.
            var refPoint = type.GetField(memberName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance) as System.Reflection.MemberInfo
                ?? type.GetProperty(memberName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // If the name matches neither a field nor a property, refPoint is null and the
            // GetValue call throws. Only 40, 45, 50, 55 and 60 have members, so any other
            // temperature inside the clamp range finds none.
            return Convert.ToDouble(refPoint is System.Reflection.FieldInfo fieldRefpoint ? fieldRefpoint.GetValue(this) : ((System.Reflection.PropertyInfo)refPoint).GetValue(this, null));
        }
        private string GetRatedPowerMemberName(SoftStarterFamily family, int ambientTemperature, OverloadClassType overloadClass)
        {
            string classPart = RatedPowerMemberNameClassPart(family, overloadClass);
            string temperaturePart = RatedPowerMemberNameTemperaturePart(family, ambientTemperature);
            // An IEC class segment selects members that have no C suffix, so the suffix added for
            // non-3RW30 families is trimmed. For example, _3RW44 with Class_NotApplicable at 60
            // gives 60C, which is trimmed to 60, resulting in I_IEC_60.
            if (classPart == "IEC")
            {
                temperaturePart = temperaturePart.TrimEnd('C');
            }
            return string.Join("_", new[] { "I", classPart, temperaturePart });
        }
        private string RatedPowerMemberNameClassPart(SoftStarterFamily family, OverloadClassType overloadClass)
        {
            // For the _3RW5x families listed here, Class_OFF reads the CL05 values. For any other
            // family, Class_OFF falls through to the map and becomes CL10.
            if(overloadClass is OverloadClassType.Class_OFF 
                && family is SoftStarterFamily._3RW52 or SoftStarterFamily._3RW51 or SoftStarterFamily._3RW55 or SoftStarterFamily._3RW5F or SoftStarterFamily._3RW50)
            {
                return "CL05";
            }

            // _3RW30 always uses the IEC members, whatever class is requested.
            return family is SoftStarterFamily._3RW30 ? "IEC" : classSuffixes[overloadClass];
        }
        private string RatedPowerMemberNameTemperaturePart(SoftStarterFamily family, int ambientTemperature)
        {
            // The temperature is clamped to the range 40 to 60, so 35 becomes 40 and 70 becomes
            // 60.
            int cappedAmbientTemperature = Math.Min(Math.Max(ambientTemperature, 40), 60);
            // The IEC members carry no "C" suffix, but the CL members do. The member name drops it
            // again for an IEC class part of any other family.
            return family is SoftStarterFamily._3RW30 ? cappedAmbientTemperature.ToString() : cappedAmbientTemperature.ToString() + "C";
        }
    }
}
