/*
 * Simple input checks for forms. An email is valid when MailAddress accepts it. A text box is
 * valid when its text is non-empty and its length lies within inclusive bounds, 1–32 by default.
 */
using System;
using System.Net.Mail;
using System.Windows.Controls;

namespace Horizon.App.Utilities
{
    public static class Verifications
    {
        public static bool IsValidEmail(this string email)
        {
            try
            {
                // MailAddress throws on null, empty or malformed input, so any exception means
                // invalid.
                MailAddress m = new MailAddress(email);
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }
        public static bool HasValidData(this TextBox field, int minVal = 1, int maxVal = 32)
        {
            try
            {
                string text = field.Text;
                return (text != null && text != "" && text.Length >= minVal && text.Length <= maxVal);
            }
            catch (Exception e)
            {
                return false;
            }
        }
    }
}
