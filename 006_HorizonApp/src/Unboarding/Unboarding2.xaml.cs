using System.Windows;
using System.Windows.Controls;

namespace Horizon.App.Unboarding
{
    /// <summary>
    /// Interaction logic for Unboarding2.xaml
    /// </summary>
    public partial class Unboarding2 : UserControl
    {
        /// <summary>
        /// Walkthrough page 2, shown by UnboardingWindow at list index 2.
        /// </summary>
        public Unboarding2()
        {
            InitializeComponent();
        }
    }
}
