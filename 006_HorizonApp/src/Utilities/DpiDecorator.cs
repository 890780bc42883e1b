/*
 * Once loaded, scales its content by the inverse of the display's DPI factor, so the content keeps
 * its size in device pixels.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Horizon.App.Utilities
{
    public class DpiDecorator : Decorator
    {
        public DpiDecorator()
        {
            Loaded += (s, e) =>
            {
                Matrix m = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;
                // Example: at 150% scaling M11 is 1.5, so the content is scaled by about 0.667.
                var dpiTransform = new ScaleTransform(1 / m.M11, 1 / m.M22);
                if (dpiTransform.CanFreeze)
                    dpiTransform.Freeze();
                LayoutTransform = dpiTransform;
            };
        }
    }
}
