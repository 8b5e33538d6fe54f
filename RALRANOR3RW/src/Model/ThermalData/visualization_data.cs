using System.Runtime.InteropServices;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// Curves of the thermal call for the visualization file. generate_visualization asks the
    /// native side to fill them; it fills at most ItemCount points of each array and gives the
    /// number in bipolar_junktion_valid_items_count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct visualization_data
    {
        /// <summary>
        /// The fixed length of every array as the native side lays it out.
        /// </summary>
        public const int ItemCount = 1000;

        /// <summary>
        /// Marshalled as a 4-byte BOOL.
        /// </summary>
        public bool generate_visualization;
        public int bipolar_junktion_valid_items_count;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ItemCount)]
        public double[] bipolar_junktion_time;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ItemCount)]
        public double[] bipolar_junktion_temp;
        public double bipolar_junktion_temp_max;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ItemCount)]
        public double[] thyristor_power_loss_temp_addition;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ItemCount)]
        public double[] thyristor_power_loss_temp_addition_parts;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ItemCount)]
        public double[] relais_power_loss_temp_addition;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ItemCount)]
        public double[] controll_voltage_power_loss_addition;
        public double duration_starting_phase;
        public double duration_duty_phase;
        public double duration_stopping_phase;
        public double duration_pause_phase;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ItemCount)]
        public double[] motor_power_loss;
        public double trigger_threshold_sym;
        public double trigger_threshold_asym;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ItemCount)]
        public double[] thyristor_current;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ItemCount)]
        public double[] relais_current;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ItemCount)]
        public double[] device_current;
        public int thermal_calculation_return_code;
    }
}
