using System.Windows;
using System.Windows.Controls;

namespace Horizon.App.Unboarding
{
    /// <summary>
    /// Interaction logic for Unboarding0.xaml
    /// </summary>
    public partial class Unboarding0 : UserControl
    {
        /// <summary>
        /// Walkthrough page 0, shown by UnboardingWindow at list index 0.
        /// </summary>
        public Unboarding0()
        {
            InitializeComponent();
        }
    }
}
