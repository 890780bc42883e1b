/*
 * Centers a WPF window on the monitor that holds it. It converts the monitor's pixel bounds into
 * device-independent units before using them, then adds the optional shifts.
 */
using HorizonApplication.Utilities;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Forms = System.Windows.Forms;

namespace Horizon.App.Services
{
    public static class GlobalWindowsMethods
    {
        public static void CenterWindowOnScreen(this Window window,double horizontalShift = 0,double verticalShift = 0)
        {
            Forms.Screen screen = Forms.Screen.FromHandle(new WindowInteropHelper(window).Handle);
            PresentationSource source = PresentationSource.FromVisual(window);
            // Screen bounds are in device pixels while Left and Top are device-independent. Before
            // the window is presented, the identity matrix makes the pixel bounds be used
            // unchanged.
            Matrix fromDevice = source?.CompositionTarget?.TransformFromDevice ?? Matrix.Identity;
            Point topLeft = fromDevice.Transform(new Point(screen.Bounds.Left, screen.Bounds.Top));
            Point bottomRight = fromDevice.Transform(new Point(screen.Bounds.Right, screen.Bounds.Bottom));
            // Example: a screen from 0 to 1920 units and a window 800 wide with no shift gives
            // Left = (1920 - 800) / 2 = 560.
            window.Left = topLeft.X + (bottomRight.X - topLeft.X - window.ActualWidth) / 2 + horizontalShift;
            window.Top = topLeft.Y + (bottomRight.Y - topLeft.Y - window.ActualHeight) / 2 + verticalShift;
        }
    }
}
