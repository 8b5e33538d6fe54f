using System;
using System.Runtime.InteropServices;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// Result of the thermal call, filled by the native side. aus_1 is the return code (0: the
    /// starter withstands the cycle), aus_2 the motor protection output, aus_3 the overload class
    /// the cycle needs as its number (5 to 40; 0 when the family has no class) and aus_4 the peak
    /// thermal load in percent; the others are only logged.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ausgabe
    {
        public double aus_1;
        public double aus_2;
        public double aus_3;
        public double aus_4;
        public double aus_5;
        public double aus_6;
        public double aus_7;
        public double aus_8;
        public double aus_9;
        public double aus_10;

        /// <summary>
        /// Takes the values in order; a shorter file leaves the remaining fields 0.
        /// </summary>
        public ausgabe(double[] elements) : this()
        {
            double At(int index) => index < elements.Length ? elements[index] : 0;
            aus_1 = At(0);
            aus_2 = At(1);
            aus_3 = At(2);
            aus_4 = At(3);
            aus_5 = At(4);
            aus_6 = At(5);
            aus_7 = At(6);
            aus_8 = At(7);
            aus_9 = At(8);
            aus_10 = At(9);
        }

        public double ResultCode => aus_1;

        public bool IsSuccess => aus_1 == 0;

        /// <summary>
        /// The class number in aus_3 as the enum; any other number means the family has no class.
        /// </summary>
        public OverloadClassType OverloadClass
        {
            get
            {
                switch ((int)Math.Round(aus_3))
                {
                    case 5: return OverloadClassType.Class_5;
                    case 10: return OverloadClassType.Class_10;
                    case 15: return OverloadClassType.Class_15;
                    case 20: return OverloadClassType.Class_20;
                    case 25: return OverloadClassType.Class_25;
                    case 30: return OverloadClassType.Class_30;
                    case 35: return OverloadClassType.Class_35;
                    case 40: return OverloadClassType.Class_40;
                    default: return OverloadClassType.Class_NotApplicable;
                }
            }
        }
    }
}
