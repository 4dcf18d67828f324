/*
 * Shows an introductory step before the PIN change dialog, as a ChildWindow with its own
 * application bar. The constructor sets the sandbox logo's visibility and builds the bar. OnOpened
 * installs the bar on the client page once the window is on the shared window stack. Next sets the
 * confirmed flag, closes the screen and opens the change-PIN dialog. A close without that flag
 * returns to the dashboard, and OnClosing clears the flag so the next use starts unconfirmed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.ComponentModel;
using FensaTec.Resources;
using FensaTec.Model;

namespace FensaTec.UI {
    internal sealed partial class PCIntro : ChildWindow {

        internal PCIntro() {
            InitializeComponent();            

            // The logo shows only when the configured environment string equals the SANDBOX enum
            // name; any other value, null included, collapses it.
            if (FensaTecAPI.Environment == Environment.SANDBOX.ToString()) {
                Logo.Visibility = Visibility.Visible;
            } else {
                Logo.Visibility = Visibility.Collapsed;
            }
            
            SetApplicationBar();
        }

        internal string GetPinCode() {
            return pin;
        }

        internal void SetPinCode(string s) {
            pin = s;        
        }

        public bool IsConfirmed() {
            return confirmed;
        }

        public void SetConfirmed(bool d) {
            confirmed = d;
        }

        /// <summary>
        /// Represents the custom logic for the ChildWindow when user is redirected to the PIN screen.
        /// </summary>
        protected override void OnOpened() {
            // These texts replace the ones given to the buttons in SetApplicationBar, so the bar's
            // labels change once the window opens.
            nextAppBarButton.Text = GeneralResources.Fensatec_Button_Next;
            backAppBarButton.Text = GeneralResources.Fensatec_Button_Back;

            // The bar is attached to the client page only while this window is on the shared
            // window stack.
            if (FensaTecAPI.GetSharedInstance().windowStack.Contains(this)) {
                (FensaTecAPI.Client as PhoneApplicationPage).ApplicationBar = applicationBar;
            }
            base.OnOpened();
        }

        private void SetApplicationBar() {
            
            applicationBar = new ApplicationBar();
            applicationBar.IsMenuEnabled = false;
            applicationBar.IsVisible = true;

            nextAppBarButton = new ApplicationBarIconButton() { IconUri = new Uri("/FensaTec;component/Resources/icons/check.png", UriKind.Relative), IsEnabled = true, Text = GeneralResources.Fensatec_Button_SetPin };
            backAppBarButton = new ApplicationBarIconButton() { IconUri = new Uri("/FensaTec;component/Resources/icons/cancel.png", UriKind.Relative), IsEnabled = true, Text = GeneralResources.FensaTec_Button_Cancel };            

            nextAppBarButton.Click += NextApplicationBarButton_Click;
            backAppBarButton.Click += BackApplicationBarButton_Click;

            // Back is added first, so it sits left of Next on the bar.
            applicationBar.Buttons.Add(backAppBarButton);
            applicationBar.Buttons.Add(nextAppBarButton);
        }

        private void BackApplicationBarButton_Click(object sender, EventArgs e) {
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
        }

        private void NextApplicationBarButton_Click(object sender, EventArgs e) {

            // The flag is set before the close, so if the close reaches OnClosing the dashboard is
            // not shown.
            SetConfirmed(true);
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            ChangePCPinDialogHost.ShowChangePCPin().Show();
        }

        protected override void OnClosing(CancelEventArgs e) {

            // Only an unconfirmed close opens the dashboard; resetting the flag afterwards makes
            // every later opening start unconfirmed.
            if (!IsConfirmed()) {
                DashboardHolder.GetInstance(null).Show();
            }
            SetConfirmed(false);

            base.OnClosing(e);
        }

        private ApplicationBar applicationBar;
        private ApplicationBarIconButton nextAppBarButton;
        private ApplicationBarIconButton backAppBarButton;
        private string pin;
        private bool confirmed;
       
    }
}
