/*
 * Recommends the overload class the same way for both calculator types. SoftStarterFamily._3RW30
 * gets empty text. Other families get the Class_OFF name when the clone's MotorOverloadProtection
 * is false, and otherwise the name of the starter's VisualOverloadClassType. A family value
 * missing from the switch throws ArgumentOutOfRangeException.
 */
namespace RALRANOR_3RW.Model.SoftStarterRecommendedSettings
{
    using System;

    public class OverloadClassSetting : RecommendedSetting
    {
        protected override string CurrentLimitingSetting()
        {
            return RecommendedOverloadClass();
        }

        protected override string VoltageRampSetting()
        {
            return RecommendedOverloadClass();
        }

        string RecommendedOverloadClass()
        {
            switch (starterInstance.Family)
            {
                case SoftStarterFamily._3RW30:
                    return "";
                case SoftStarterFamily._3RW40:
                case SoftStarterFamily._3RW44:
                case SoftStarterFamily._3RW51:
                case SoftStarterFamily._3RW52:
                case SoftStarterFamily._3RW55:
                case SoftStarterFamily._3RW5F:
                case SoftStarterFamily._3RW50:
                    // Protection that is switched off overrides whatever VisualOverloadClassType
                    // the starter carries.
                    if (starterInstance.AdditionalFunctions.MotorOverloadProtection is false)
                    {
                       return OverloadClassType.Class_OFF.ToString();
                    }
                    return starterInstance.VisualOverloadClassType.ToString();
            }
            throw new ArgumentOutOfRangeException();
        }
    }
}
