using Horizon.App.Models;
using Horizon.App.Services;
using LogHandler;
using System.Windows;
using System.Windows.Controls;

namespace Horizon.App
{
    /// <summary>
    /// Interaction logic for HorizonMessageBox.xaml
    /// </summary>
    public partial class HorizonMessageBox : Window
    {
        public bool confirmed = false;
        public bool hasOwner = true;

        /// <summary>
        /// Shows a single message with an OK button. The window never sets confirmed itself. An
        /// error shows the warning icon; shouldLog also writes the message and code to the error log.
        /// </summary>
        public HorizonMessageBox(string message, int errorCode, bool hasOwner = true, bool isError = true, bool shouldLog = false)
        {
            this.InitializeComponent();
            if (shouldLog)
                ErrorLogger.LogError(nameof(HorizonMessageBox), new List<StatusModel> { new StatusModel { ErrorCode = errorCode, Error = message } });
            MessageTextBlock.Text = message;
            this.hasOwner = hasOwner;

            // Without an owner, CenterOwner in the XAML has nothing to centre on. The window
            // therefore centres itself on screen once it is loaded.
            if (!hasOwner)
                Loaded += (s, a) => { this.CenterWindowOnScreen(); };
            // Collapsed rather than Hidden, so the icon's 32-pixel column and margin take no
            // space.
            WarningImage.Visibility = isError ? Visibility.Visible : Visibility.Collapsed;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
