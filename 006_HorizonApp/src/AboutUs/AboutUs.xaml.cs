/*
 * Code-behind of a window that shows the app version. Once loaded, it centres itself on screen
 * unless the caller says it has an owner, and its button closes it.
 */
using Horizon.App.Services;
using System.Windows;

namespace Horizon.App.AboutUs
{
    /// <summary>
    /// The app's name and version (Statics.Version.AppVersion, shown dotted).
    /// </summary>
    public partial class AboutUs : Window
    {
        public AboutUs(bool hasOwner = false)
        {
            if (!hasOwner)
                Loaded += (s, a) => this.CenterWindowOnScreen();
            InitializeComponent();
            VersionText.Text = "Version " + Statics.Version.AppVersion.FormatVersion();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
