/*
 * Implements a child window that asks for a PIN and posts it, together with a device
 * identification value, to a service endpoint. The window builds its own application bar with
 * Cancel and OK buttons. OnOpened attaches that bar only if the window is in the shared
 * windowStack, and OnClosing removes it. When a post succeeds, the shared ParentUser is replaced
 * by a fresh User and the dashboard opens. A flag kept up to date by the PIN box's focus events
 * lets Cancel first take focus off the PIN box before it closes anything. The Enter key submits
 * the PIN the same way the OK button does.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Ink;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using System.Collections.Generic;
using FensaTec.Model;
using FensaTec.Resources;
using FensaTec.UI;
using FensaTec;
using Microsoft.Phone.Shell;

namespace FensaTec.UI
{
    internal sealed partial class TurnOffPC : ChildWindow, IFocusTracker
    {

        #region Constructors
        internal TurnOffPC()
        {

            InitializeComponent();
            // The logo is set once, at construction. It is visible only in the sandbox
            // environment.
            if (FensaTecAPI.Environment == Environment.SANDBOX.ToString())
            {
                this.Logo.Visibility = Visibility.Visible;
            }
            else
            {
                this.Logo.Visibility = Visibility.Collapsed;
            }
            // The bar is built once per instance; OnOpened hangs it on the page again on each
            // open.
            createApplicationBar();
        }

        #endregion

        #region Methods

        internal string GetNote()
        {
            return note;
        }

        internal void SetNote(string note)
        {
            this.note = note;
        }

        /// <summary>
        /// The flag is set by passwordBox1_GotFocus and cleared by passwordBox1_LostFocus and by
        /// ReleaseInputFocus.
        /// </summary>
        public bool IsPinFocused()
        {
            return pinFocused;
        }

        public void SetPinFocused(bool focused)
        {
            pinFocused = focused;
        }

        protected override void OnOpened()
        {

            // Reset the App-Bar button texts

            this.okayBtn.Text = GeneralResources.Fensatec_Button_OK;
            // The OK button is created with the set-PIN text, and on every open it is switched to
            // the plain OK text.
            this.cancelBtn.Text = GeneralResources.FensaTec_Button_Cancel;

            // Reset Pass field
            PinPasswordBox.Password = string.Empty;

            // Add again the AppBar when navigating back
            if (FensaTecAPI.GetSharedInstance().windowStack.Contains(this))
            {
                ((PhoneApplicationPage)FensaTecAPI.Client).ApplicationBar = theAppBar;
            }
            base.OnOpened();
        }

        /// <summary>
        /// Cancel is added before OK, so it comes first in the bar's button order. The menu is
        /// disabled, so the bar shows only these two buttons.
        /// </summary>
        private void createApplicationBar()
        {
            theAppBar = new ApplicationBar();
            theAppBar.IsMenuEnabled = false;
            theAppBar.IsVisible = true;

            okayBtn = new ApplicationBarIconButton()
            {
                IconUri = new Uri("/FensaTecImages/Buttons/appbar.save.png", UriKind.Relative),
                IsEnabled = true,
                Text = GeneralResources.Fensatec_Button_SetPin
            };
            cancelBtn = new ApplicationBarIconButton()
            {
                IconUri = new Uri("/FensaTecImages/Buttons/appbar.cancel.png", UriKind.Relative),
                IsEnabled = true,
                Text = GeneralResources.FensaTec_Button_Cancel
            };
            okayBtn.Click += new EventHandler(okayBtn_Click);
            cancelBtn.Click += new EventHandler(cancelBtn_Click);

            theAppBar.Buttons.Add(cancelBtn);
            theAppBar.Buttons.Add(okayBtn);

        }

        /// <summary>
        /// The page app bar is shared with other FensaTec windows, so it is cleared on every close
        /// to keep these buttons from leaking into the next screen.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Clear the AppBar when navigating away
            ((PhoneApplicationPage)FensaTecAPI.Client).ApplicationBar = null;
            base.OnClosing(e);
        }

        #endregion

        #region Events

         void cancelBtn_Click(object sender, EventArgs e)
        {
            // The first Cancel press while the PIN box has focus only takes that focus away. A
            // second press clears the app bar and closes the FensaTec screen.
            if (IsInputFocused())
            {
                ReleaseInputFocus();
            }
            else
            {
                ((PhoneApplicationPage)FensaTecAPI.Client).ApplicationBar = null;
                FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            }
        }
         void okayBtn_Click(object sender, EventArgs e)
        {
            okayBtnAction();
        }

         private void okayBtnAction()
         {

             // Focus is released before validation, so the flag is false whichever branch runs.
             ReleaseInputFocus();
             // The PIN is sent only if ServiceHelper.IsFourDigitPin accepts it; otherwise a
             // message box shows the invalid-PIN text and nothing is sent.
             if (ServiceHelper.IsFourDigitPin(PinPasswordBox.Password))
             {

                 // A new dictionary is built on each attempt and kept in the field, so a cancelled
                 // upload can be resent with exactly the same parameters.
                 postActionParams = new Dictionary<string, string>();
                 postActionParams[AppConstants.PARAMETER_PIN_KEY] = PinPasswordBox.Password;
                 // The device identification parameter is filled from the
                 // Helper.DEVICE_IDENTIFICATION_IOS constant.
                 postActionParams[Helper.DEVICE_IDENTIFICATION_PARAMETER] = Helper.DEVICE_IDENTIFICATION_IOS;

                 ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint28,
                 postActionParams,
                 new UploadStringCompletedEventHandler(TurnOffCompleted),
                 new UploadProgressChangedEventHandler(client_UploadProgressChanged));

             }
             else
             {
                 MessageBox.Show(GeneralResources.FensaTec_ERROR_InvalidPin_Text);
             }

         }

        void client_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            // Every progress event shows the bar; only TurnOffCompleted hides it again.
            ProgressBar.Visibility = Visibility.Visible;
        }


        void TurnOffCompleted(object sender, UploadStringCompletedEventArgs e)
        {

            // The bar is hidden on every completion, including a cancellation. A resent request
            // shows it again through its own progress events.
            ProgressBar.Visibility = Visibility.Collapsed;

            if (e.Error == null)
            {
                bool success = ServiceHelper.HandleUploadCompleted(e);
                // When HandleUploadCompleted returns false, nothing further happens and this
                // window stays open.
                if (success)
                {

                    ((PhoneApplicationPage)FensaTecAPI.Client).ApplicationBar = null;

                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);

                    // Replacing ParentUser with a new User gives later checks of ParentUser.Email
                    // the values of that new object.
                    FensaTecAPI.GetSharedInstance().ParentUser = new User();

                    DashboardHolder.GetInstance(null).Show();

                }


            }
            else
            {

                if (e.Cancelled)
                {
                   // A cancelled upload is resent with the stored postActionParams and the same
                   // two handlers.
                   ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint28,
                   postActionParams,
                   new UploadStringCompletedEventHandler(TurnOffCompleted),
                   new UploadProgressChangedEventHandler(client_UploadProgressChanged));

                }

                else
                {

                    // For any other error, the screen is closed before the connection error is
                    // shown on the client page.
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client,
                    ResultType.INFO,
                    GeneralResources.FensaTec_ERROR_Connection);
                }

            }
        }

         #region KBD FIX

        void passwordBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Either Key.Enter or a platform key code of 10 submits through the same path as the
            // OK button.
            if (e.Key == System.Windows.Input.Key.Enter
             || e.PlatformKeyCode == 10)
            {

                okayBtnAction();
            }
        }

        #endregion

        #region FOCUS FIX

       

        public bool IsInputFocused()
        {
            return IsPinFocused();
        }
        public void ReleaseInputFocus()
        {
            // Focusing the window itself pulls focus off the PasswordBox. The flag is cleared here
            // too, without waiting for LostFocus.
            this.Focus();
            SetPinFocused(false);
        }

        /// <summary>
        /// The explicit IFocusTracker members simply forward to the public focus methods.
        /// </summary>
        bool IFocusTracker.HasFocusedInput()
        {
            return IsInputFocused();
        }

        void IFocusTracker.ClearInputFocus()
        {
            ReleaseInputFocus();
        }

        void passwordBox1_GotFocus(object sender, RoutedEventArgs e)
        {
            SetPinFocused(true);
        }

        void passwordBox1_LostFocus(object sender, RoutedEventArgs e)
        {
            SetPinFocused(false);
        }

        #endregion

        #endregion
        #region Variables


        /// <summary>
        /// Kept between calls so a cancelled upload can be resent with the same values.
        /// </summary>
        private Dictionary<string, string> postActionParams;
        /// <summary>
        /// This bar is assigned to the client page in OnOpened and removed on close and on a
        /// successful post.
        /// </summary>
        private ApplicationBar theAppBar; // IsMenuEnabled="False" IsVisible="True"
        private ApplicationBarIconButton okayBtn;
        private ApplicationBarIconButton cancelBtn;
        private bool pinFocused;
        private string note;

        #endregion


    }
}
