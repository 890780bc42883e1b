/*
 * Yes/No dialog with configurable button captions. Yes sets the public confirmed flag true, No
 * sets it false, and both close the window, so the caller reads confirmed after the window closes.
 * Without an owner, which is the default, the window centers itself on screen once it has loaded.
 */
using Horizon.App.Services;
using System.Windows;
using System.Windows.Controls;

namespace Horizon.App
{
    /// <summary>
    /// Interaction logic for HorizonMessageBoxWithYesNo.xaml
    /// </summary>
    public partial class HorizonMessageBoxWithYesNo : Window
    {
        public bool confirmed = false;

        public HorizonMessageBoxWithYesNo(string message, string yesButtonText = "Yes", string noButtonText = "No", double left = 0, double top = 0,bool hasOwner =false)
        {
            this.InitializeComponent();
            MessageTextBlock.Text = message;
            YesButton.Content = yesButtonText;
            NoButton.Content = noButtonText;

            if(!hasOwner)
                Loaded += (s,a) => { this.CenterWindowOnScreen(); };
        }
        private void YesButton_OnClick(object sender, RoutedEventArgs e)
        {
            confirmed = true;
            this.Close();
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            confirmed = false;
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
