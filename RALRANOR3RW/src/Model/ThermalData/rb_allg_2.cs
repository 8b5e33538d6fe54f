using System.Runtime.InteropServices;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// General conditions of the thermal call: site, motor currents and the switches of the
    /// starter's functions (the f_ fields are 0 or 1). Passed by value to the native side.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct rb_allg_2
    {
        public double TN;
        public double Ta;
        public double h_NN;
        public double Im_nenn;
        public double Ieinstell;
        public double f_Res01;
        public int f_ext_ueb;
        public double t_bis_ueb;
        public int f_UL_IEC;
        public int f_Wurzel_3;
        public int f_brems;
        public int f_Motorschutz_aktiv;
        public int f_int_Bypass_aktiv;
        public int f_I_begrenz_aktiv;

        /// <summary>
        /// Fills the conditions from the calculation. TN, f_UL_IEC and the reserved f_Res01 have no
        /// source in the program and stay 0.
        /// </summary>
        /// <param name="model">The calibrated calculation.</param>
        /// <param name="insideDelta">The starter is wired inside the delta (currents by √3).</param>
        /// <param name="motorOverloadProtection">The starter's motor overload protection is on.</param>
        /// <param name="braking">DC or dynamic braking is the stopping mode.</param>
        /// <param name="externalBypass">The current is carried by an external bypass after the start.</param>
        public static rb_allg_2 Generate(CalculationModel model, bool insideDelta, bool motorOverloadProtection, bool braking, bool externalBypass)
        {
            return new rb_allg_2
            {
                Ta = model.EnvironmentalCondition.Temperature,
                h_NN = model.EnvironmentalCondition.Altitude,
                Im_nenn = model.Motor.RatedCurrent,
                // The current set on the starter covers the motor's service factor.
                Ieinstell = model.Motor.RatedCurrent * model.Motor.ServiceFactor,
                f_ext_ueb = externalBypass ? 1 : 0,
                // The time until the bypass closes is the end of the start.
                t_bis_ueb = model.RealStartingTime,
                f_Wurzel_3 = insideDelta ? 1 : 0,
                f_brems = braking ? 1 : 0,
                f_Motorschutz_aktiv = motorOverloadProtection ? 1 : 0,
                // With an external bypass the internal one stays open.
                f_int_Bypass_aktiv = externalBypass ? 0 : 1,
                f_I_begrenz_aktiv = model.CalculatorType == CalculatorType.CurrentLimiting ? 1 : 0
            };
        }
    }
}
