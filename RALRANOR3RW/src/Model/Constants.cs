/*
 * Exposes fixed integers as get-only static properties: three small counts, five voltage levels
 * and eight starter sizes. Each property is set once by its initializer and cannot be reassigned,
 * so all callers compare against the same shared values.
 */
namespace RALRANOR_3RW.Model
{
    public static class Constants
    {
        public static int Int2 { get; } = 2;

        public static int Int8 { get; } = 8;

        public static int Int9 { get; } = 9;

        public static int Voltage400 { get; } = 400;

        public static int Voltage440 { get; } = 440;
        
        public static int Voltage480 { get; } = 480;
        
        public static int Voltage500 { get; } = 500;

        public static int Voltage690 { get; } = 690;

        public static int StarterSize22 { get; } = 22;

        public static int StarterSize30 { get; } = 30;

        public static int StarterSize47 { get; } = 47;

        public static int StarterSize48 { get; } = 48;

        public static int StarterSize53 { get; } = 53;

        public static int StarterSize57 { get; } = 57;

        public static int StarterSize58 { get; } = 58;

        public static int StarterSize66 { get; } = 66;
    }
}
