/*
 * Dialog whose public confirmed flag tells the caller which button closed it: Save sets it true,
 * Cancel sets it false, and closing it any other way leaves its initial false.
 */
using System.Windows;
using System.Windows.Controls;

namespace Horizon.App
{
    /// <summary>
    /// Interaction logic for ConfirmCloseDialog.xaml
    /// </summary>
    public partial class ConfirmCloseDialog : Window
    {
        public bool confirmed = false;

        public ConfirmCloseDialog()
        {
            this.InitializeComponent();
        }
        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            confirmed = true;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            confirmed = false;
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
