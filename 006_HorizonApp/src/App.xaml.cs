using System.Windows;

namespace Horizon.App
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Empty static constructor; the first window comes from StartupUri in App.xaml.
        /// </summary>
        static App()
        {
        }
    }
}
