/*
 * Code-behind of the contact window. It fills the subject list, checks the fields when Send is
 * clicked, posts them as an EmailModel and shows the outcome in a HorizonMessageBox; it closes
 * only after a successful send.
 */
using Horizon.App.Models;
using Horizon.App.Services;
using Horizon.App.Statics;
using Horizon.App.Utilities;
using System.Windows;

namespace Horizon.App.ContactUs
{
    /// <summary>
    /// The contact form: name, e-mail, one of MailSubjects.Subjects and a message, sent through
    /// ContactUsServices.
    /// </summary>
    public partial class ContactUs : Window
    {
        public ContactUs(bool hasOwner = false)
        {
            if (!hasOwner)
                Loaded += (s, a) => this.CenterWindowOnScreen();
            InitializeComponent();
            ControlsMethods.Resources = Application.Current.Resources;
            cmbSubject.ItemsSource = MailSubjects.Subjects;
            cmbSubject.SelectedIndex = 0;
        }

        private async void SendBtn_Click(object sender, RoutedEventArgs e)
        {
            // &= is used instead of && so that every check runs and each invalid field is flagged,
            // not just the first one.
            bool valid = txtName.ValidateTextBoxLength(2, 50);
            valid &= txtEmail.ValidateTextBoxEmail();
            valid &= txtMessage.ValidateTextBoxLength(1, 4000);
            if (!valid)
            {
                new HorizonMessageBox("Pay attention to the required fields.", -16, true, true) { Owner = this }.ShowDialog();
                return;
            }

            // Send stays disabled while the request is awaited, so a second click can't post the
            // form twice.
            SendBtn.IsEnabled = false;
            var result = await new ContactUsServices().SendEmail(new EmailModel
            {
                Name = txtName.Text,
                Email = txtEmail.Text,
                Subject = cmbSubject.SelectedItem as string ?? "",
                Message = txtMessage.Text
            });
            SendBtn.IsEnabled = true;

            // Any non-zero ErrorCode shows the returned Error text with that code, and the window
            // stays open for another try.
            if (result.ErrorCode == 0)
            {
                new HorizonMessageBox("Your message has been sent.", 0, true, false) { Owner = this }.ShowDialog();
                Close();
            }
            else
                new HorizonMessageBox(result.Error, result.ErrorCode, true, true) { Owner = this }.ShowDialog();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
