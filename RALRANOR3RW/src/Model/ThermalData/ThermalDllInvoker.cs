/*
 * Packs the load cycle's (time, current) pairs into one unmanaged block, hands the native side one
 * pointer per row, and frees the block once the call is over. The platform chosen at construction
 * picks the set of bindings, and the starter's family picks the entry point within it. Each entry
 * point takes the starter's ThermalDetails cast to the data type of that family. The ausgabe and
 * visualization_data structs are passed by ref, so the values the native side writes come back to
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model.Application;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// Calls the native thermal calculation of the starter's family through the bindings of the
    /// platform: NativeMethods on Windows, NativeMethodsiOS on iOS and NativeMethodsDroid on
    /// Android. Every other platform also takes NativeMethodsDroid, whose library name "Thermal"
    /// is the one a .NET host outside Windows resolves to libThermal.so.
    /// </summary>
    public class ThermalDllInvoker : IThermalDllInvoker
    {
        /// <summary>
        /// Each ar_ti row is one (time in s, current in A) pair.
        /// </summary>
        private const int RowSize = 2 * sizeof(double);

        /// <summary>
        /// Set once in the constructor, so every call on this instance goes through the same set of
        /// bindings.
        /// </summary>
        private readonly RalranorApplicationPlatform platform;

        /// <param name="platform">The platform from IApplicationSettings.ApplicationPlatform.</param>
        public ThermalDllInvoker(RalranorApplicationPlatform platform)
        {
            this.platform = platform;
        }

        /// <summary>
        /// The native side takes ar_ti as one pointer per row, each row two doubles {time, current};
        /// it knows the row count from lpiv (ks + kb + kas + kp). The rows live in one unmanaged
        /// block that is freed when the call returns.
        /// </summary>
        public void CallThermalDll(SoftStarter starter, IEnumerable<Tuple<double, double>> arTi, lastsp_phas_iv lpiv, rb_allg_2 rbal, ref ausgabe aus, ref visualization_data visualization)
        {
            // Flattens the pairs in order, time before current; for example (0 s, 300 A), (5 s,
            // 120 A) gives {0, 300, 5, 120}. The length is therefore always even.
            double[] values = arTi.SelectMany(pair => new[] { pair.Item1, pair.Item2 }).ToArray();
            // One double per value: the four values above need 4 * 8 = 32 bytes.
            IntPtr block = Marshal.AllocHGlobal(values.Length * sizeof(double));
            try
            {
                // The values must be in the block before the call, because the native side reads
                // them only through the row pointers.
                Marshal.Copy(values, 0, block, values.Length);
                // Row n starts n * RowSize bytes into the block; in the example, row 0 is at block
                // and row 1 at block + 16, which holds {5, 120}.
                IntPtr[] rows = Enumerable.Range(0, values.Length / 2).Select(row => block + row * RowSize).ToArray();
                // Any platform other than Win and iOS takes the Android bindings, as the class
                // summary describes.
                switch (platform)
                {
                    case RalranorApplicationPlatform.Win:
                        // aus and visualization are forwarded by ref so that what the native side
                        // fills reaches the caller's variables.
                        CallWindows(starter, rows, lpiv, rbal, ref aus, ref visualization);
                        break;
                    case RalranorApplicationPlatform.iOS:
                        CalliOS(starter, rows, lpiv, rbal, ref aus, ref visualization);
                        break;
                    default:
                        CallDroid(starter, rows, lpiv, rbal, ref aus, ref visualization);
                        break;
                }
            }
            finally
            {
                // Runs even when a cast or the native call throws, so the block is never left
                // allocated. The row pointers are valid only until this point.
                Marshal.FreeHGlobal(block);
            }
        }

        /// <summary>
        /// The cast has to match the family: a ThermalDetails of another data type throws
        /// InvalidCastException before any native code runs.
        /// </summary>
        private static void CallWindows(SoftStarter starter, IntPtr[] rows, lastsp_phas_iv lpiv, rb_allg_2 rbal, ref ausgabe aus, ref visualization_data visualization)
        {
            // 3RW40 and 3RW44 share ThermalData3RW4X. 3RW50, 3RW51, 3RW52, 3RW55 and 3RW5F share
            // ThermalData3RW5X, the type that also carries the service factor.
            switch (starter.Family)
            {
                case SoftStarterFamily._3RW30:
                    NativeMethods.therm_berech_3RW30_01(rows, lpiv, rbal, (ThermalData3RW30)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW40:
                    NativeMethods.therm_berech_3RW40_01(rows, lpiv, rbal, (ThermalData3RW4X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW44:
                    NativeMethods.therm_berech_3RW44_01(rows, lpiv, rbal, (ThermalData3RW4X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW50:
                    NativeMethods.therm_berech_3RW50_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW51:
                    NativeMethods.therm_berech_3RW51_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW52:
                    NativeMethods.therm_berech_3RW52_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW55:
                    NativeMethods.therm_berech_3RW55_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                // 3RW5F has no entry point of its own name; it goes to the 3RW55_F function.
                case SoftStarterFamily._3RW5F:
                    NativeMethods.therm_berech_3RW55_F_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                default:
                    // A family without a case stops here with the starter named as the argument,
                    // and the native library is never called.
                    throw new ArgumentOutOfRangeException(nameof(starter));
            }
        }

        /// <summary>
        /// Keeps the same family-to-function mapping as CallWindows, but uses the iOS bindings. A
        /// new family must be added to all three switches, otherwise it throws on the platforms
        /// that lack it.
        /// </summary>
        private static void CalliOS(SoftStarter starter, IntPtr[] rows, lastsp_phas_iv lpiv, rb_allg_2 rbal, ref ausgabe aus, ref visualization_data visualization)
        {
            switch (starter.Family)
            {
                case SoftStarterFamily._3RW30:
                    NativeMethodsiOS.therm_berech_3RW30_01(rows, lpiv, rbal, (ThermalData3RW30)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW40:
                    NativeMethodsiOS.therm_berech_3RW40_01(rows, lpiv, rbal, (ThermalData3RW4X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW44:
                    NativeMethodsiOS.therm_berech_3RW44_01(rows, lpiv, rbal, (ThermalData3RW4X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW50:
                    NativeMethodsiOS.therm_berech_3RW50_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW51:
                    NativeMethodsiOS.therm_berech_3RW51_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW52:
                    NativeMethodsiOS.therm_berech_3RW52_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW55:
                    NativeMethodsiOS.therm_berech_3RW55_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW5F:
                    NativeMethodsiOS.therm_berech_3RW55_F_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(starter));
            }
        }

        /// <summary>
        /// Serves Android and every platform not matched above, with the same mapping as
        /// CallWindows.
        /// </summary>
        private static void CallDroid(SoftStarter starter, IntPtr[] rows, lastsp_phas_iv lpiv, rb_allg_2 rbal, ref ausgabe aus, ref visualization_data visualization)
        {
            switch (starter.Family)
            {
                case SoftStarterFamily._3RW30:
                    NativeMethodsDroid.therm_berech_3RW30_01(rows, lpiv, rbal, (ThermalData3RW30)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW40:
                    NativeMethodsDroid.therm_berech_3RW40_01(rows, lpiv, rbal, (ThermalData3RW4X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW44:
                    NativeMethodsDroid.therm_berech_3RW44_01(rows, lpiv, rbal, (ThermalData3RW4X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW50:
                    NativeMethodsDroid.therm_berech_3RW50_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW51:
                    NativeMethodsDroid.therm_berech_3RW51_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW52:
                    NativeMethodsDroid.therm_berech_3RW52_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW55:
                    NativeMethodsDroid.therm_berech_3RW55_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                case SoftStarterFamily._3RW5F:
                    NativeMethodsDroid.therm_berech_3RW55_F_01(rows, lpiv, rbal, (ThermalData3RW5X)starter.ThermalDetails, ref aus, ref visualization);
                    break;
                default:
                    // An unknown family throws here too, so every platform rejects it the same
                    // way.
                    throw new ArgumentOutOfRangeException(nameof(starter));
            }
        }
    }
}
