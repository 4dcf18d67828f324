using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;

using FensaTec.Model;
using FensaTec.Navigation;
using FensaTec.Resources;

namespace FensaTec.UI
{
    public partial class SecurityPin : PhoneApplicationPage, IFensaTecUI
    {
        #region Constructors

        IsolatedSettingsStore settingsManager;

        public SecurityPin()
        {
            InitializeComponent();

            this.settingsManager = IsolatedSettingsStore.GetInstance();
        }
        #endregion Constructors

        #region IFensaTecUI Members
        /// <summary>
        /// Callback method invoked when a response is received from the Mobile Commerce Service
        /// </summary>
        /// <param name="responseString">response string received from Mobile Commerce Service</param>
        public void ResponseCallback(ResultType resultType, string responseString)
        {
            // Client and server errors show the response text. Success and all other results leave
            // the page as it is.
            switch (resultType)
            {
                case ResultType.CLIENT_ERROR:
                case ResultType.SERVER_ERROR:
                    Navigator.GetInstance().ShowMessage(ResultType.INFO, responseString);
                    break;

                case ResultType.OK:
                    break;

                default:
                    return;

            }
        }

        /// <summary>
        /// Upadtes the status for all the connectors present in this component.
        /// </summary>
        /// <param name="progressPecentage">current process status</param>
        public void GetProgressPercentage(int progressPecentage)
        {
        }

        /// <summary>
        /// Handles the <see cref="E:Loaded" /> event of the <see cref="PhoneApplicationPage" /> control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            Utils.ShowSandboxLogo(this.sandboxLogo);
        }

        /// <summary>
        /// Handles the Click event of the loginButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void loginButton_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> p = new Dictionary<string, string>();
            // The PIN is put into the parameters before it is checked, but they are used only when
            // the check passes.
            p[CommonConstants.AUTHN_CONNECTOR_PASSWORD] = this.editPin.Password;
            bool isValidPin = false;
            // An invalid PIN brings up two message boxes in turn, first from this branch and then
            // from the else branch below.
            if (ServiceHelper.IsFourDigitPin(this.editPin.Password))
            {
                isValidPin = true;
            }
            else
            {
                MessageBox.Show(FensaTec.Resources.GeneralResources.FensaTec_Msg_InvalidPin, ResultType.INFO.ToString(), MessageBoxButton.OK);
            }
            if (isValidPin == true)
            {
                // Navigation happens only when the caller page in the query string is PURCHASE. A
                // valid PIN from any other caller does nothing.
                if (this.NavigationContext.QueryString.ContainsKey(CommonConstants.SECURITY_CALLER_PAGE) && this.NavigationContext.QueryString[CommonConstants.SECURITY_CALLER_PAGE] == NavigationScreen.PURCHASE.ToString())
                {
                    Navigator.GetInstance().GoToNextScreen(this, p, NavigationScreen.PURCHASE);
                }
            }
            else
            {
                MessageBox.Show(FensaTec.Resources.GeneralResources.FensaTec_ERROR_InvalidPin_Text, ResultType.INFO.ToString(), MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Handles the Click event of the forgotPinButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void forgotPinButton_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> p = new Dictionary<string, string>();
            p[CommonConstants.AUTHN_CONNECTOR_PASSWORD] = this.editPin.Password;
            // The change-PIN screen opens only for the PURCHASE caller. The parameter map built
            // above is not passed on.
            if (this.NavigationContext.QueryString.ContainsKey(CommonConstants.SECURITY_CALLER_PAGE) && this.NavigationContext.QueryString[CommonConstants.SECURITY_CALLER_PAGE] == NavigationScreen.PURCHASE.ToString())
            {
                Navigator.GetInstance().GoToNextScreen(this, null, NavigationScreen.CHANGE_PIN);
            }
        }

        /// <summary>
        /// Handles the Click event of the cancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Navigator.GetInstance().GoBackToPreviousScreen(this);
        }


        /// <summary>
        /// Does nothing, so this page never shows a progress bar.
        /// </summary>
        public void ShowProgressBar()
        {
            
        }
        #endregion

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
        }
    }
}
