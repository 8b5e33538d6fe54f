// Stands for Mono.Android's Android.Graphics namespace: Color, Rect and Paint, only the members the
// app calls.
namespace Android.Graphics
{
    public struct Color
    {
        /// <summary>
        /// ARGB 0, which is what the default value holds.
        /// </summary>
        public static Color Transparent => default;
    }

    public class Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    public class Paint
    {
    }
}
