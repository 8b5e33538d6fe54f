using System.Runtime.InteropServices;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// Load-cycle phases of the thermal call: how many (time, current) pairs of ar_ti belong to the
    /// start (ks), duty (kb), stop (kas) and pause (kp), and the peak current of the start.
    /// Passed by value to the native side, so the field order is the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct lastsp_phas_iv
    {
        public int ks;
        public int kb;
        public int kas;
        public int kp;
        public double i_max;

        /// <summary>
        /// The duty and the pause are one pair each, as ThermalValidator builds the cycle.
        /// </summary>
        public static lastsp_phas_iv Generate(int startPairs, int stoppingPairs, double rmsMaximumCurrent)
        {
            return new lastsp_phas_iv
            {
                ks = startPairs,
                kb = 1,
                kas = stoppingPairs,
                kp = 1,
                i_max = rmsMaximumCurrent
            };
        }
    }
}
