using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Net;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using System.Windows.Resources;
using System.Windows.Threading;
using Microsoft.Phone.Info;
using System.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using System.Device.Location;
using FensaTec.Resources;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Runtime.Serialization.Json;
using System.IO.IsolatedStorage;

namespace FensaTec.UI
{
    internal sealed partial class ChangeRecoveryEmail : ChildWindow, IFocusTracker
    {
        /// <summary>
        /// Kept so a cancelled upload can be resent from RecoveryEmailCompleted with the
        /// same PIN and e-mail.
        /// </summary>
        private Dictionary<string, string> clientValues;
        private ApplicationBar Movendappbar;
        private ApplicationBarIconButton OKButton;
        private ApplicationBarIconButton cancelButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeRecoveryEmail"/> class.
        /// </summary>
        internal ChangeRecoveryEmail()
        {
            InitializeComponent();

            // The sandbox logo is shown only when the environment string equals the SANDBOX name
            // exactly.
            if (FensaTecAPI.Environment == Environment.SANDBOX.ToString())
            {
                this.sandboxLogo.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.sandboxLogo.Visibility = System.Windows.Visibility.Collapsed;
            }
            InitializeFensatecAppBar();
        }

        /// <summary>
        /// Not read or written by any code in this class; the e-mail sent or stored is read
        /// straight from the first text box.
        /// </summary>
        private string pendingEmail;
        /// <summary>
        /// Tells OnClosing the dialog left on purpose, so it must not reopen the previous screen;
        /// OnClosing resets it to false every time.
        /// </summary>
        private bool completed = false;
        /// <summary>
        /// Set when the PIN box or either e-mail box gets focus and cleared when the second e-mail
        /// box loses focus or ClearInputFocus runs; while set, cancel only releases focus.
        /// </summary>
        private bool focusLocked = false;

        internal string GetPendingEmail()
        {
            return pendingEmail;
        }

        internal void SetPendingEmail(string value)
        {
            pendingEmail = value;
        }

        public bool IsFocusLocked()
        {
            return focusLocked;
        }

        public void SetFocusLocked(bool value)
        {
            focusLocked = value;
        }

        public bool IsCompleted()
        {
            return completed;
        }

        public void SetCompleted(bool value)
        {
            completed = value;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Controls.ChildWindow.Closed"/> event.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnOpened()
        {
            User myUser = FensaTecAPI.GetSharedInstance().ParentUser;
            // A non-empty e-mail on the parent means change mode, with the current PIN asked for
            // and checked; an empty or null one means step two of first-time setup.
            if (myUser.Email != null && myUser.Email != String.Empty)
            {
                this.titleText.Text = GeneralResources.FensaTec_Change_Recovery_Pin_Heading1;
                this.oldPinPasswordBox.Visibility = System.Windows.Visibility.Visible;
                this.oldPinLabel.Visibility = System.Windows.Visibility.Visible;
                this.OKButton.Text = GeneralResources.Fensatec_Button_Email;
                this.cancelButton.Text = GeneralResources.FensaTec_Button_Cancel;
            }
            else
            {
                this.titleText.Text = GeneralResources.FensaTec_Button_PC_Step2_Text;
                this.oldPinPasswordBox.Visibility = System.Windows.Visibility.Collapsed;
                this.oldPinLabel.Visibility = System.Windows.Visibility.Collapsed;
                this.OKButton.Text = GeneralResources.Fensatec_Button_Next;
                this.cancelButton.Text = GeneralResources.Fensatec_Button_Back;
            }
            // Clears the PIN and both e-mail boxes on every open, so nothing typed earlier carries
            // over.
            ResetForm();

            // The app bar goes on the page only while this window is on the shared window stack.
            if (FensaTecAPI.GetSharedInstance().windowStack.Contains(this))
                ((PhoneApplicationPage)FensaTecAPI.Client).ApplicationBar = this.Movendappbar;

            base.OnOpened();
        }

        /// <summary>
        /// Initiates the fensatec app bar.
        /// </summary>
        private void InitializeFensatecAppBar()
        {
            // Built once; OnOpened only changes the button text for each mode.
            Movendappbar = new ApplicationBar();
            //Set the properties  of the ApplicationBar
            Movendappbar.IsMenuEnabled = false;
            Movendappbar.IsVisible = true;
            //create buttons dynamically and add to the Application Bar
            OKButton = new ApplicationBarIconButton
            {
                IconUri =
                    new Uri("Resources/AppBar/appbar.check.rest.png", UriKind.RelativeOrAbsolute),
                IsEnabled = true,
                Text = GeneralResources.Fensatec_Button_Next
            };

            cancelButton = new ApplicationBarIconButton
            {
                IconUri =
                    new Uri("Resources/AppBar/appbar.back.rest.png", UriKind.RelativeOrAbsolute),
                IsEnabled = true,
                Text = GeneralResources.Fensatec_Button_Back
            };

            //Adding event listeners for the menu buttons
            OKButton.Click += new EventHandler(OKButton_Click);
            cancelButton.Click += new EventHandler(cancelButton_Click);
            //Adding the buttons and menus to the main application bar
            Movendappbar.Buttons.Add(cancelButton);
            Movendappbar.Buttons.Add(OKButton);
        }

        /// <summary>
        /// Resets the form.
        /// </summary>
        private void ResetForm()
        {
            oldPinPasswordBox.Password = string.Empty;
            emailTextBox1.Text = string.Empty;
            emailTextBox2.Text = string.Empty;
        }

        /// <summary>
        /// Called before the window closes.
        /// </summary>
        /// <param name="e">The data for the event.</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            ((PhoneApplicationPage)FensaTecAPI.Client).ApplicationBar = null;
            // Only a dialog left without finishing reopens the screen before it: the dashboard in
            // change mode, the PIN step in setup. The PIN box's visibility is the mode flag.
            if (!IsCompleted())
            {
                if (oldPinPasswordBox.Visibility == System.Windows.Visibility.Visible)
                {
                    DashboardHolder.GetInstance(null).Show();

                }
                else
                {
                    ChangePCPinDialogHost.ShowChangePCPin().Show();
                }

            }
            SetCompleted(false);
            base.OnClosing(e);
        }


        /// <summary>
        /// Handles the Click event of the cancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // The first press only drops focus and the keyboard; a second press leaves.
            if (HasFocusedInput())
            {
                ClearInputFocus();
                return;
            }
            ((PhoneApplicationPage)FensaTecAPI.Client).ApplicationBar = null;
            // Unlike the PIN dialog, nothing is reopened here; that is left to OnClosing, which
            // reopens the previous screen because the completed flag is false.
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
        }

        /// <summary>
        /// Handles the Click event of the OKButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OKButton_Click(object sender, EventArgs e)
        {
            DoRecoveryEmailSet();
        }

        /// <summary>
        /// Does the recovery email set.
        /// </summary>
        private void DoRecoveryEmailSet()
        {
            // Clears the lock first, so after a failed check cancel leaves at once.
            ClearInputFocus();
            if (GetValidation())
            {
                User myUser = FensaTecAPI.GetSharedInstance().ParentUser;

                // Change mode sends the current PIN and new e-mail to the server; setup mode
                // stores the e-mail only in the local model and moves to the transaction limit
                // step.
                if (myUser.Email != null && myUser.Email != String.Empty)
                {

                    clientValues = new Dictionary<string, string>();
                    clientValues[AppConstants.PARAMETER_PIN_KEY] = oldPinPasswordBox.Password;
                    clientValues["Recovery_Email"] = emailTextBox1.Text;
                    clientValues["displaySuppressions"] = "0";
                    ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint28,
                                             clientValues, new UploadStringCompletedEventHandler(RecoveryEmailCompleted),
                                             new UploadProgressChangedEventHandler(client_UploadProgressChanged));
                }
                else
                {
                    // Set before closing so OnClosing does not reopen the PIN step.
                    SetCompleted(true);
                    FensaTec.Model.ParentalControl.GetInstance().ParentEmail = emailTextBox1.Text;
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    TransactionLimitDialogHost.ShowChangeTransactionLimit().Show();
                }

            }


        }

        /// <summary>
        /// Gets the validation.
        /// </summary>
        /// <returns></returns>
        private bool GetValidation()
        {
            bool isvalid = false;
            // The current PIN is checked only in change mode, when its box is visible.
            if (oldPinPasswordBox.Visibility == System.Windows.Visibility.Visible)
            {
                isvalid = ServiceHelper.IsFourDigitPin(oldPinPasswordBox.Password);
                if (!isvalid)
                {
                    MessageBox.Show(GeneralResources.FensaTec_ERROR_InvalidPin_Text);
                    return false;
                }
            }
            // Empty fields and a bad format share the same message; emptiness is checked before
            // the match, so two blank boxes never count as matching.
            if (emailTextBox1.Text == String.Empty || emailTextBox2.Text == String.Empty)
            {
                MessageBox.Show(GeneralResources.FensaTec_Msg_InvalidEmailFormat);
                return false;
            }
            // The comparison is exact and case-sensitive, and surrounding spaces count.
            if (emailTextBox1.Text != emailTextBox2.Text)
            {
                MessageBox.Show(GeneralResources.FensaTec_ERROR_EMAIL_MISMATCH);
                return false;
            }

            // Only the first box is format-checked, because by now it equals the second.
            isvalid = ServiceHelper.IsValidEmail(emailTextBox1.Text);
            if (!isvalid)
            {
                MessageBox.Show(GeneralResources.FensaTec_Msg_InvalidEmailFormat);
                return false;
            }
            isvalid = true;
            return isvalid;
        }

        private void client_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            this.progressBar.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Handles the UploadStringCompleted event of the client control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Net.UploadStringCompletedEventArgs"/> instance containing the event data.</param>
        private void RecoveryEmailCompleted(object sender, System.Net.UploadStringCompletedEventArgs e)
        {
            // Set before the error check, so every reply, even a cancelled one that is resent,
            // marks the dialog as finished; a later close does not reopen the previous screen.
            SetCompleted(true);
            this.progressBar.Visibility = System.Windows.Visibility.Collapsed;
            if (e.Error == null)
            {
                bool result = ServiceHelper.HandleUploadCompleted(e);
                if (result)
                {
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    DashboardHolder.GetInstance(null).Show();

                }
                else
                {
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
            else
            {
                // A cancelled upload is resent with the stored values and this handler, so it
                // repeats until a reply arrives without cancellation.
                if (e.Cancelled)
                {
                    ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint28,
                                                clientValues, new UploadStringCompletedEventHandler(RecoveryEmailCompleted),
                                                new UploadProgressChangedEventHandler(client_UploadProgressChanged));
                }
                else
                {
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
        }

        /// <summary>
        /// Handles the KeyDown event of the emailTextBox1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        private void emailTextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is matched both as Key.Enter and as platform key code 10; the XAML wires only
            // the two e-mail boxes to this handler.
            if (Key.Enter == e.Key || e.PlatformKeyCode == 10)
            {
                DoRecoveryEmailSet();
            }
        }

        /// <summary>
        /// Determines whether an input box holds the focus.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the focus is locked; otherwise, <c>false</c>.
        /// </returns>
        public bool HasFocusedInput()
        {
            return IsFocusLocked();
        }

        /// <summary>
        /// Moves the focus to the window and releases the focus lock.
        /// </summary>
        public void ClearInputFocus()
        {
            // Focus moves to the window before the lock clears, so the text box loses focus and
            // the keyboard closes.
            this.Focus();
            SetFocusLocked(false);
        }

        /// <summary>
        /// Handles the GotFocus event of the oldPinPasswordBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void oldPinPasswordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.SetFocusLocked(true);
        }

        /// <summary>
        /// Handles the LostFocus event of the emailTextBox2 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void emailTextBox2_LostFocus(object sender, RoutedEventArgs e)
        {
            this.SetFocusLocked(false);
        }

    }
}
