/*
 * Runs the monitor guarantee registration form. It checks field lengths as the user types and
 * checks the whole form again on send. It then posts the form as JSON to
 * Guarantees/RegisterMonitor with the API token and shows one message box for the outcome. Each
 * TextChanged handler goes through PublicTextChanged, which picks length or email checking by
 * mode. ValidateRegistrationForm repeats the same limits, so a limit changed in one place must
 * also be changed in the other. SendBtn_Click sends nothing unless that validation passes.
 */
using Horizon.App.Services;
using Horizon.App.Utilities;
using HorizonApplication.Models;
using HorizonApplication.Statics;
using HorizonApplication.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Horizon.App.Registration
{
    public partial class Registration : Window
    {
        public Registration() : this(false)
        {
        }
        public Registration(bool hasOwner = false)
        {
            // Without an owner, centering waits for Loaded so that ActualWidth and ActualHeight
            // are measured, because CenterWindowOnScreen subtracts them from the screen size.
            if (!hasOwner)
            {
                this.Loaded += (s, a) =>
                {
                    GlobalWindowsMethods.CenterWindowOnScreen(this, 0, 0);
                };
            }

            InitializeComponent();
            // This is set before the handlers below are attached, so ControlsMethods already has
            // the resources when any validator runs.
            ControlsMethods.Resources = Application.Current.Resources;

            // add valid text changed events
            txtFirstName.TextChanged += (object sender, TextChangedEventArgs args) =>
            {
                PublicTextChanged(sender, args, 2, 25);
            };
            txtLastName.TextChanged += (object sender, TextChangedEventArgs args) =>
            {
                PublicTextChanged(sender, args, 2, 25);
            };
            txtContactNumber.TextChanged += (object sender, TextChangedEventArgs args) =>
            {
                PublicTextChanged(sender, args, 5, 14);
            };
            txtEmail.TextChanged += (object sender, TextChangedEventArgs args) =>
            {
                // Mode 1 selects email checking, so the 2 and 25 passed here are never used.
                PublicTextChanged(sender, args, 2, 25, 1);
            };
            txtSerialNumber.TextChanged += (object sender, TextChangedEventArgs args) =>
            {
                // The serial number must be exactly 16 characters long.
                PublicTextChanged(sender, args, 16, 16);
            };
        }

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        private void CloseBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            HorizonMessageBoxWithYesNo msgBox = new HorizonMessageBoxWithYesNo("Are you sure about closing this window ?", "Yes", "No");
            msgBox.Owner = this;
            msgBox.ShowDialog();
            // ShowDialog blocks until the prompt closes, so confirmed is read only after the user
            // has answered; any answer other than true keeps the window open.
            if (msgBox.confirmed == true)
                this.Close();
        }

        private async void SendBtn_Click(object sender, RoutedEventArgs e)
        {
            if (ValidateRegistrationForm())
            {
                var dto = new CreateGuaranteeDTO() { 
                    Email = txtEmail.Text, 
                    PhoneNumber = txtContactNumber.Text, 
                    FirstName = txtFirstName.Text, 
                    LastName = txtLastName.Text, 
                    Serial = txtSerialNumber.Text,
                    RegisterationType = 1
                };
                // Starts as an empty object; ObjectToType fills it through ref and returns whether
                // the response could be read as this type.
                var result = new CreateGuaranteeResult();

                var headers = new Dictionary<string, string>();
                headers.Add("Authorization",Tokens.APIToken);

                var requestResult = await WebRequestMethods.PostRequest("Guarantees/RegisterMonitor", JsonConvert.SerializeObject(dto), headers);

                var displayingMessage = "";
                var isError = false;
                // A null response is treated as a failed request, not as a server error.
                if (requestResult == null)
                {
                    displayingMessage = "An error occured during your request, check your connection to the internet and try again.";
                    isError = true;
                }
                else if (WebRequestMethods.ObjectToType<CreateGuaranteeResult>(requestResult, ref result))
                {
                    // An error code of 0 is the only success; if expireDate is null, the ?. leaves
                    // the date out of the message.
                    if (result.errorCode == 0) // result is successful
                    {
                        displayingMessage = $"Monitor with serial {dto.Serial} guarantee has been enabled until {result.expireDate?.ToDateTime()} .";
                    }
                    else // user has already exist ,or it has any error messages
                    {
                        isError = true;
                        // Codes -20, -17 and -15 get their own messages; any other nonzero code
                        // uses the default message.
                        switch (result.errorCode)
                        {
                            case -20:
                                {
                                    displayingMessage = "Your monitor guarantee is already registered.";
                                    break;
                                }
                            case -17:
                                {
                                    displayingMessage = "Too late for registeration! \n Monitor has been sold more than two years ago.";
                                    break;
                                }
                            case -15:
                                {
                                    displayingMessage = "We could not register you as a user, Please check again or report the problem details through contact us menu.";
                                    break;
                                }
                            default:
                                {
                                    displayingMessage = "Could not register your monitor, Please check again or report the problem details through contact us menu.";
                                    break;
                                }
                        }
                    }
                }
                else
                {
                    isError = true;
                    displayingMessage = "Sorry, something went wrong, try again or report the problem details through contact us menu.";
                }
                // All three outcomes end here with one modal box, and isError chooses how it is
                // shown.
                new HorizonMessageBox(displayingMessage,0,true,isError) { Owner = this }.ShowDialog();
            }
        }
        private bool ValidateRegistrationForm()
        {
            // The first flag collects length failures and the second collects the email failure.
            // For example, a one-letter first name plus a bad email shows only the required-fields
            // message, and the method still returns false.
            bool atLeastProblem1 = false, atLeastProblem2 = false;

            // Each check runs on its own, without short-circuiting, so every field is checked even
            // after one has failed.
            if (!ControlsMethods.ValidateTextBoxLength(txtFirstName, 2, 25))
                atLeastProblem1 = true;
            if (!ControlsMethods.ValidateTextBoxLength(txtLastName, 2, 25))
                atLeastProblem1 = true;
            if (!ControlsMethods.ValidateTextBoxLength(txtContactNumber, 5, 14))
                atLeastProblem1 = true;
            if (!ControlsMethods.ValidateTextBoxLength(txtSerialNumber, 16, 16))
                atLeastProblem1 = true;
            if (!ControlsMethods.ValidateTextBoxEmail(txtEmail))
                atLeastProblem2 = true;

            if (atLeastProblem1)
                new HorizonMessageBox("Pay attention to the required fields.", -16, true, true) { Owner = this }.Show();
            else if (atLeastProblem2)
                new HorizonMessageBox("Email format is not correct.", -16, true, true) { Owner = this }.Show();
            return !(atLeastProblem1 || atLeastProblem2);
        }

        private void PublicTextChanged(object sender, TextChangedEventArgs e,
            int minLength = 0, int maxLength = 0 ,int mode = 0 ) // modes : 0-length text valid | 1 - email valid
        {
            // Any mode other than 1 falls back to length checking, the same as mode 0.
            switch (mode)
            {
                case 0:
                    {
                        ControlsMethods.ValidateTextBoxLength(sender, e, minLength, maxLength);
                        break;
                    }
                case 1:
                    {
                        ControlsMethods.ValidateTextBoxEmail(sender, e);
                        break;
                    }
                default:
                    {
                        ControlsMethods.ValidateTextBoxLength(sender, e, minLength, maxLength);
                        break;
                    }
            }
        }

        private void DoubleAnimation_Completed(object sender, EventArgs e)
        {

        }
    }
}
