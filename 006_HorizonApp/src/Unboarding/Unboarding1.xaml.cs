using System.Windows;
using System.Windows.Controls;

namespace Horizon.App.Unboarding
{
    /// <summary>
    /// Interaction logic for Unboarding1.xaml
    /// </summary>
    public partial class Unboarding1 : UserControl
    {
        /// <summary>
        /// Walkthrough page 1, shown by UnboardingWindow at list index 1.
        /// </summary>
        public Unboarding1()
        {
            InitializeComponent();
        }
    }
}
