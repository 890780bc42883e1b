using System.Windows;
using System.Windows.Controls;

namespace Horizon.App.Unboarding
{
    /// <summary>
    /// Interaction logic for Unboarding3.xaml
    /// </summary>
    public partial class Unboarding3 : UserControl
    {
        /// <summary>
        /// Walkthrough page 3, shown by UnboardingWindow at list index 3.
        /// </summary>
        public Unboarding3()
        {
            InitializeComponent();
        }
    }
}
