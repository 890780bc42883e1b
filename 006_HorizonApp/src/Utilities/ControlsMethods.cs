/*
 * Checks WPF text boxes and switches their style between a normal look and an error look. Both
 * styles come from the shared Resources dictionary. The event-handler overloads cast the sender to
 * a TextBox and only restyle it. The extension overloads restyle the box and also return the
 * result. Length checks go through Verifications.HasValidData and email checks through
 * Verifications.IsValidEmail.
 */
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
namespace Horizon.App.Utilities
{

    public static class ControlsMethods
    {
        /// <summary>
        /// Must be assigned before any validation runs. A null dictionary makes ChangeTextboxState
        /// throw.
        /// </summary>
        public static ResourceDictionary Resources { get; set; }
        /// <summary>
        /// The error look and the normal look are two separate styles, so setting one fully
        /// replaces the other.
        /// </summary>
        public static void ChangeTextboxState(this TextBox textbox, bool errored = false)
        {
            if (errored == false)
                textbox.Style = (Style)Resources["RegistrationTextBox"];
            else textbox.Style = (Style)Resources["RegistrationTextBoxWithError"];
        }
        /// <summary>
        /// The extra bounds mean this can't be attached to TextChanged directly; it is reached
        /// through a lambda that supplies them. The sender must be a TextBox or the cast throws.
        /// </summary>
        public static void ValidateTextBoxLength(object sender, TextChangedEventArgs e, int minLength, int maxLength)
        {
            TextBox textbox = (TextBox)sender;
            if (Verifications.HasValidData(textbox, minLength, maxLength))
                textbox.ChangeTextboxState();
            else textbox.ChangeTextboxState(true);
        }
        public static void ValidateTextBoxEmail(object sender, TextChangedEventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            if (Verifications.IsValidEmail(textbox.Text))
                textbox.ChangeTextboxState();
            else textbox.ChangeTextboxState(true);
        }
        /// <summary>
        /// Returns the verdict as well as restyling, so a form can combine the results of several
        /// fields before submitting.
        /// </summary>
        public static bool ValidateTextBoxLength(this TextBox textbox, int minLength, int maxLength)
        {
            if (Verifications.HasValidData(textbox, minLength, maxLength))
            {
                textbox.ChangeTextboxState();
                return true;
            }
            else
            {
                textbox.ChangeTextboxState(true);
                return false;
            }
        }
        public static bool ValidateTextBoxEmail(this TextBox textbox)
        {
            if (Verifications.IsValidEmail(textbox.Text))
            {
                textbox.ChangeTextboxState();
                return true;
            }
            else
            {
                textbox.ChangeTextboxState(true);
                return false;
            }
        }
    }
}
