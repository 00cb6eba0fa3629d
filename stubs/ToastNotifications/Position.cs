// Stand-in for ToastNotifications.Position (ToastNotifications package): WindowPositionProvider and
// Corner. It places the toast window in the given corner of the parent window (the whole work area
// when the parent is maximized or missing), moved by the two offsets.
using System.Windows;

namespace ToastNotifications.Position
{
    public enum Corner
    {
        BottomCenter,
    }

    public class WindowPositionProvider
    {
        private readonly Corner _corner;
        private readonly double _offsetX;
        private readonly double _offsetY;

        public WindowPositionProvider(Window parentWindow, Corner corner, double offsetX, double offsetY)
        {
            ParentWindow = parentWindow;
            _corner = corner;
            _offsetX = offsetX;
            _offsetY = offsetY;
        }

        internal Window ParentWindow { get; }

        /// <summary>Top-left point of a toast window of the given size.</summary>
        internal Point GetPosition(double width, double height)
        {
            Rect area = ParentWindow == null || !ParentWindow.IsVisible || ParentWindow.WindowState == WindowState.Maximized
                ? SystemParameters.WorkArea
                : new Rect(ParentWindow.Left, ParentWindow.Top, ParentWindow.ActualWidth, ParentWindow.ActualHeight);
            switch (_corner)
            {
                default: // Corner.BottomCenter: centred, offsetX to the right, offsetY up from the bottom edge
                    return new Point(area.Left + (area.Width - width) / 2 + _offsetX, area.Bottom - height - _offsetY);
            }
        }
    }
}
