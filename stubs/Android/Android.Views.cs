// Stands for Mono.Android's Android.Views namespace: View, ViewTreeObserver, Window and the enums the
// app passes them, only the members the app and the host call.
using Android.Graphics;
using Android.StandIn;

namespace Android.Views
{
    public enum LayerType
    {
        Software = 1,
        Hardware = 2
    }

    public enum OverScrollMode
    {
        Never = 2
    }

    [Flags]
    public enum WindowManagerFlags
    {
        HardwareAccelerated = 0x01000000
    }

    /// <summary>
    /// A view. Drawing settings are taken and have no effect; its size is what Layout gave it.
    /// </summary>
    public class View
    {
        private int top;
        private int bottom;

        public int Id { get; set; }

        public int Height => bottom - top;

        /// <summary>
        /// Views here have no parent, so a view is its own root.
        /// </summary>
        public View RootView => this;

        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();

        public OverScrollMode OverScrollMode { get; set; }

        public bool VerticalScrollBarEnabled { get; set; }

        public void SetBackgroundColor(Color color)
        {
        }

        public void SetLayerType(LayerType layerType, Paint paint)
        {
        }

        public void Layout(int l, int t, int r, int b)
        {
            top = t;
            bottom = b;
        }

        /// <summary>
        /// The part of the screen the window can show: below the status bar and above the keyboard
        /// (<see cref="Device.KeyboardHeight"/>).
        /// </summary>
        public void GetWindowVisibleDisplayFrame(Rect outRect)
        {
            outRect.Left = 0;
            outRect.Top = Device.StatusBarHeight;
            outRect.Right = Device.ScreenWidth;
            outRect.Bottom = Device.ScreenHeight - Device.KeyboardHeight;
        }
    }

    public sealed class ViewTreeObserver
    {
        private readonly List<IOnGlobalLayoutListener> listeners = new List<IOnGlobalLayoutListener>();

        public interface IOnGlobalLayoutListener
        {
            void OnGlobalLayout();
        }

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            listeners.Add(listener);
        }

        /// <summary>
        /// Tells the listeners that a layout pass happened. Android calls it on the UI thread after
        /// each layout, for example when the keyboard opens or closes; so does a test after changing
        /// <see cref="Device.KeyboardHeight"/>.
        /// </summary>
        public void DispatchOnGlobalLayout()
        {
            foreach (var listener in listeners.ToArray())
            {
                listener.OnGlobalLayout();
            }
        }
    }

    /// <summary>
    /// The activity's window; its decor view is the content view the activity set.
    /// </summary>
    public class Window
    {
        public View DecorView { get; internal set; }

        public void SetBackgroundDrawableResource(int resId)
        {
        }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
        }
    }
}
