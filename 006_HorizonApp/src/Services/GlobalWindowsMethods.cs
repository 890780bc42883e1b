using HorizonApplication.Utilities;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Interop;
using Forms = System.Windows.Forms;

namespace Horizon.App.Services
{
    public static class GlobalWindowsMethods
    {
        /// <summary>
        /// Needs a window handle and a measured ActualWidth and ActualHeight, so call it from
        /// Loaded or later. Example: a screen at X=1920, 1920 wide, and an 800-wide window give
        /// Left = 1920 + 560 = 2480.
        /// </summary>
        public static void CenterWindowOnScreen(this Window window,double horizontalShift = 0,double verticalShift = 0)
        {
            // Screen.FromHandle picks the monitor that holds the largest part of the window.
            Forms.Screen screen = Forms.Screen.FromHandle(new WindowInteropHelper(window).Handle);
            window.Left = screen.Bounds.X + (screen.Bounds.Width - window.ActualWidth) / 2 + horizontalShift;
            window.Top = screen.Bounds.Y + (screen.Bounds.Height - window.ActualHeight) / 2 + verticalShift;
        }
    }
}
