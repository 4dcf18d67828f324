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
    internal sealed partial class ChangePCPin : ChildWindow, IFocusTracker
    {
        /// <summary>
        /// Built in DoPCSet and kept so a cancelled upload can be resent from PCCudCompleted with
        /// the same current and new PIN.
        /// </summary>
        private Dictionary<string, string> clientValues;
        private ApplicationBar Movendappbar;
        private ApplicationBarIconButton OKButton;
        private ApplicationBarIconButton cancelButton;

        // Constructor
        internal ChangePCPin()
        {
            InitializeComponent();

            // The sandbox logo is shown only when the environment string equals the SANDBOX name
            // exactly; any other value hides it.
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
        /// Not read or written by any code in this class; the PIN that goes to the server is read
        /// straight from the password boxes.
        /// </summary>
        private string pendingPin;

        internal string GetPendingPin()
        {
            return pendingPin;
        }

        internal void SetPendingPin(string value)
        {
            pendingPin = value;
        }

        /// <summary>
        /// Set when any of the three PIN boxes gets focus and cleared when the confirm box loses
        /// focus or ClearInputFocus runs; while set, the cancel button only drops focus (hiding
        /// the keyboard) and does not leave.
        /// </summary>
        private bool focusLocked;

        public bool IsFocusLocked()
        {
            return focusLocked;
        }

        public void SetFocusLocked(bool value)
        {
            focusLocked = value;
        }

        /// <summary>
        /// Tells OnClosing that the dialog left on purpose (saved locally or got a server reply),
        /// so it must not reopen the previous screen; OnClosing resets it to false every time.
        /// </summary>
        private bool completed;

        public bool IsCompleted()
        {
            return completed;
        }

        public void SetCompleted(bool value)
        {
            completed = value;
        }

        /// <summary>
        /// A parent with a non-empty e-mail is taken as already set up, so the dialog asks for the
        /// current PIN and sends a change; with no e-mail it is step one of first-time setup and
        /// the current PIN box is hidden.
        /// </summary>
        protected override void OnOpened()
        {
            User myUser = FensaTecAPI.GetSharedInstance().ParentUser;
            if (myUser.Email != null && myUser.Email != String.Empty)
            {
                this.titleText.Text = GeneralResources.FensaTec_Change_Pin_Text;
                this.oldPinLabel.Visibility = System.Windows.Visibility.Visible;
                this.oldPinPasswordBox.Visibility = System.Windows.Visibility.Visible;
                this.OKButton.Text = GeneralResources.Fensatec_Button_ChangePin;
                this.cancelButton.Text = GeneralResources.FensaTec_Button_Cancel;
            }
            else
            {
                this.titleText.Text = GeneralResources.FensaTec_Button_PC_Step1_Text;
                this.oldPinLabel.Visibility = System.Windows.Visibility.Collapsed;
                this.oldPinPasswordBox.Visibility = System.Windows.Visibility.Collapsed;
                this.OKButton.Text = GeneralResources.Fensatec_Button_Next;
                this.cancelButton.Text = GeneralResources.Fensatec_Button_Back;
            }

            // Clears the boxes on every open, so reopening the same instance never shows the last
            // PIN typed.
            ResetForm();
            // The page's app bar is swapped in only when this window is on the shared window
            // stack; otherwise the page keeps the bar it had.
            if (FensaTecAPI.GetSharedInstance().windowStack.Contains(this))
                ((PhoneApplicationPage)FensaTecAPI.Client).ApplicationBar = Movendappbar;
            base.OnOpened();
        }

        /// <summary>
        /// Initiates the fensatec app bar.
        /// </summary>
        private void InitializeFensatecAppBar()
        {
            // Built once in the constructor; OnOpened only relabels the buttons, so both modes
            // share this bar and its handlers.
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
            // Cancel is added before OK, so it appears first on the bar.
            Movendappbar.Buttons.Add(OKButton);
        }

        /// <summary>
        /// Resets the form.
        /// </summary>
        private void ResetForm()
        {
            oldPinPasswordBox.Password = string.Empty;
            newPinPasswordBox.Password = string.Empty;
            newPin2PasswordBox.Password = string.Empty;
        }

        /// <summary>
        /// Called before the window closes.
        /// </summary>
        /// <param name="e">The data for the event.</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            ((PhoneApplicationPage)FensaTecAPI.Client).ApplicationBar = null;
            // Only a dialog left without finishing reopens the screen before it: the dashboard in
            // change mode, the setup intro in setup mode. The current PIN box's visibility is used
            // as the mode flag.
            if (!IsCompleted())
            {
                if (this.oldPinPasswordBox.Visibility == System.Windows.Visibility.Visible)
                {
                    DashboardHolder.GetInstance(null).Show();

                }
                else
                {
                    PcIntroLauncher.Show().Show();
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
            // A first press while a PIN box holds focus only releases focus; a second press
            // actually leaves.
            if (HasFocusedInput())
            {
                ClearInputFocus();
                return;
            }
           
            // Closed before the next screen is shown; the previous screen is reopened by hand
            // here, so it is marked completed first and OnClosing does not reopen it too.
            SetCompleted(true);
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            if (this.oldPinPasswordBox.Visibility == System.Windows.Visibility.Visible)
            {
                DashboardHolder.GetInstance(null).Show();

            }
            else
            {
                PcIntroLauncher.Show().Show();
            }
        }

        /// <summary>
        /// Handles the Click event of the OKButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OKButton_Click(object sender, EventArgs e)
        {
            DoPCSet();
        }

        /// <summary>
        /// Does the PC set.
        /// </summary>
        private void DoPCSet()
        {
            // Read before validation so the mode test below uses the same user as OnOpened.
            User myUser = FensaTecAPI.GetSharedInstance().ParentUser;

            // Clears the focus lock first, so after a failed check the cancel button leaves at
            // once.
            ClearInputFocus();
            bool validationResult = GetValidation();
            if (validationResult)
            {
                // Change mode: the current and new PIN go to the server. Setup mode: the new PIN
                // is only kept in the local model and the flow moves on to the recovery e-mail
                // step.
                if (myUser.Email != null && myUser.Email != String.Empty)
                {
                    clientValues = new Dictionary<string, string>();
                    clientValues[AppConstants.PARAMETER_PIN_KEY] = oldPinPasswordBox.Password;
                    clientValues["New_PCpin"] = newPinPasswordBox.Password;
                    clientValues["displaySuppressions"] = "0";

                    ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint28,
                                             clientValues, new UploadStringCompletedEventHandler(PCCudCompleted),
                                             new UploadProgressChangedEventHandler(client_UploadProgressChanged));
                }
                else
                {
                    // Set before closing so OnClosing does not also reopen the setup intro.
                    SetCompleted(true);
                    FensaTec.Model.ParentalControl.GetInstance().PIN = newPinPasswordBox.Password;
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    RecoveryEmailWindowProvider.ShowRecoveryEmail().Show();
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
            // The current PIN is checked only when its box is visible, i.e. in change mode; in
            // setup it is blank and skipped.
            if (this.oldPinPasswordBox.Visibility == System.Windows.Visibility.Visible)
            {
                isvalid = ServiceHelper.IsFourDigitPin(oldPinPasswordBox.Password);
                if (!isvalid)
                {
                    MessageBox.Show(GeneralResources.FensaTec_ERROR_InvalidPin_Text);
                    return false;
                }
            }
            isvalid = ServiceHelper.IsFourDigitPin(newPinPasswordBox.Password);
            if (!isvalid)
            {
                MessageBox.Show(GeneralResources.FensaTec_ERROR_InvalidPin_Text);
                return false;
            }
            isvalid = ServiceHelper.IsFourDigitPin(newPin2PasswordBox.Password);
            if (!isvalid)
            {
                MessageBox.Show(GeneralResources.FensaTec_ERROR_InvalidPin_Text);
                return false;
            }
            // Runs only after both new PINs pass the four-digit check, so a mismatch message
            // always means two well-formed PINs that differ.
            isvalid = ServiceHelper.IsMatchingPin(newPinPasswordBox.Password, newPin2PasswordBox.Password);
            if (!isvalid)
            {
                MessageBox.Show(GeneralResources.FensaTec_Msg_PasswdMismatch);
                return false;
            }
            return isvalid;
        }

        /// <summary>
        /// Client_s the upload progress changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Net.UploadProgressChangedEventArgs"/> instance containing the event data.</param>
        private void client_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            // The bar is only ever shown here; PCCudCompleted hides it again when the upload ends.
            this.progressBar.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Processes the PC CUD completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Net.UploadStringCompletedEventArgs"/> instance containing the event data.</param>
        private void PCCudCompleted(object sender, System.Net.UploadStringCompletedEventArgs e)
        {
            // Hidden first so the bar never stays on whatever the outcome.
            this.progressBar.Visibility = System.Windows.Visibility.Collapsed;
            if (e.Error == null)
            {
                // Set before any close, so a close after a server reply does not reopen the
                // previous screen.
                SetCompleted(true);
                bool result = ServiceHelper.HandleUploadCompleted(e);
                if (result)
                {
                    // A reply holding "Save_Pin" returns early and leaves this dialog open without
                    // closing or going to the dashboard.
                    if (e.Result.Contains("Save_Pin"))
                    {
                        return;

                    }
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
                // A cancelled upload is resent with the same stored values and this same handler,
                // so it repeats until a reply arrives without cancellation.
                if (e.Cancelled)
                {
                    ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint28,
                                                clientValues, new UploadStringCompletedEventHandler(PCCudCompleted),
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
        /// Handles the KeyDown event of the oldPinPasswordBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        private void oldPinPasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is matched both as Key.Enter and as platform key code 10, so either form of
            // the keyboard's enter key submits.
            if (Key.Enter == e.Key || e.PlatformKeyCode == 10)
            {
                DoPCSet();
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
            // Focus is moved to the window before the lock is cleared, so the password box loses
            // focus and the keyboard closes.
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
        /// Handles the LostFocus event of the newPin2passwordBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void newPin2passwordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.SetFocusLocked(false);
        }
    }
}
