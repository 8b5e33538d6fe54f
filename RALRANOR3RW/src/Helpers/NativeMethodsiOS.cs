/*
 * Repeats the NativeMethods declarations with identical signatures but binds each thermal entry
 * point to __Internal. This resolves the symbol from code linked into the application's own
 * executable rather than from a separately loaded library. Parameter order, types and the by-ref
 * aus and visualization outputs must stay aligned with the other two native declaration classes.
 */
using RALRANOR_3RW.Model.ThermalData;
using System;
using System.Runtime.InteropServices;

namespace RALRANOR_3RW.Helpers
{
    public static class NativeMethodsiOS
    {
        #region user32.dll

        /// <summary>
        /// Windows-library imports are bound lazily on the first call, so they are looked up only
        /// if something calls them.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        #endregion

        #region shlwapi.dll

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern bool PathIsNetworkPath(string pszPath);

        #endregion

        #region kernel32.dll

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr LoadLibrary(string lpFileName);

        #endregion

        #region Ralranor.Thermal.dll entry points

        /// <summary>
        /// __Internal points the runtime at the main program image, so the native thermal code must
        /// be statically linked. No EntryPoint is given, so the method name must equal the exported
        /// symbol exactly.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern void therm_berech_3RW30_01(IntPtr[] ar_ti, lastsp_phas_iv lpiv,
            rb_allg_2 rbal, ThermalData3RW30 da, ref ausgabe aus, ref visualization_data visualization);

        /// <summary>
        /// 3RW40 and 3RW44 share the ThermalData3RW4X parameter type here too.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern void therm_berech_3RW40_01(IntPtr[] ar_ti, lastsp_phas_iv lpiv,
            rb_allg_2 rbal, ThermalData3RW4X da, ref ausgabe aus, ref visualization_data visualization);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern void therm_berech_3RW44_01(IntPtr[] ar_ti, lastsp_phas_iv lpiv,
            rb_allg_2 rbal, ThermalData3RW4X da, ref ausgabe aus, ref visualization_data visualization);

        /// <summary>
        /// This entry point and those that follow, through 3RW55_F, take ThermalData3RW5X.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern void therm_berech_3RW50_01(IntPtr[] ar_ti, lastsp_phas_iv lpiv,
            rb_allg_2 rbal, ThermalData3RW5X da, ref ausgabe aus, ref visualization_data visualization);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern void therm_berech_3RW51_01(IntPtr[] ar_ti, lastsp_phas_iv lpiv,
            rb_allg_2 rbal, ThermalData3RW5X da, ref ausgabe aus, ref visualization_data visualization);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern void therm_berech_3RW52_01(IntPtr[] ar_ti, lastsp_phas_iv lpiv,
            rb_allg_2 rbal, ThermalData3RW5X da, ref ausgabe aus, ref visualization_data visualization);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern void therm_berech_3RW55_01(IntPtr[] ar_ti, lastsp_phas_iv lpiv,
            rb_allg_2 rbal, ThermalData3RW5X da, ref ausgabe aus, ref visualization_data visualization);

        /// <summary>
        /// Keeps the 3RW55 parameter list unchanged; only the export name differs.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern void therm_berech_3RW55_F_01(IntPtr[] ar_ti, lastsp_phas_iv lpiv,
            rb_allg_2 rbal, ThermalData3RW5X da, ref ausgabe aus, ref visualization_data visualization);

        #endregion
    }
}
