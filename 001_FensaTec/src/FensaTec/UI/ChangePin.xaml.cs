/*
 * A PIN entry page that checks two PIN boxes and posts the PIN to ControlEngine under the request
 * type named in the navigation query string. The page passes itself as the callback target of
 * ControlEngine. Its IFensaTecUI members show the progress bar and hide it on client or server
 * error results. Cancel either returns to the previous page for a PIN change or asks ControlEngine
 * to close the page for the other flows. Settings are written through the IsolatedSettingsStore
 * instance taken in the constructor.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
namespace FensaTec.UI
{
    public partial class ChangePin : PhoneApplicationPage,IFensaTecUI
    {
        /// <summary>
        /// Instance returned by IsolatedSettingsStore.GetInstance, obtained once in the
        /// constructor; OnNavigatedTo writes the encrypted PIN entries through it.
        /// </summary>
        IsolatedSettingsStore settingsManager;
        public ChangePin()
        {
            InitializeComponent();
            settingsManager = IsolatedSettingsStore.GetInstance();
        }
        #region Utility Functions

        #region IFensaTecUI members
        /// <summary>
        /// Only the two error results change the UI here, by hiding the progress bar; OK falls
        /// through into INFO and neither does anything.
        /// </summary>
        public void ResponseCallback(ResultType resultType, string responseString)
        {
            switch (resultType)
            {
                case (ResultType.CLIENT_ERROR):
                    progressBar1.Visibility = Visibility.Collapsed ;
                    break;
                case (ResultType.SERVER_ERROR):
                    progressBar1.Visibility = Visibility.Collapsed ;
                    break;
                case (ResultType.OK):

                case (ResultType.INFO):
                    break;
                default:
                    break;
            }

        }

        public void ShowProgressBar()
        {
            progressBar1.Visibility = Visibility.Visible;
        }
        #endregion
        /// <summary>
        /// Hides the bar only if it is currently showing.
        /// </summary>
        private void ResetPleaseWait()
        {
            if (progressBar1.Visibility == Visibility.Visible)
            {
                progressBar1.Visibility = Visibility.Collapsed;
                return;
            }
        }

        #region Event Handlers
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            Utils.ShowSandboxLogo(sandboxLogo1);
        }

        /// <summary>
        /// The bar is reset on every arrival so an earlier wait does not stay on screen. The
        /// current contents of both PIN boxes are then stored, encrypted, under "pin1" and "pin2".
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            ResetPleaseWait();
            settingsManager.SetValue("pin1", ServiceHelper.EncryptString(this.TextBoxPin.Password));
            settingsManager.SetValue("pin2", ServiceHelper.EncryptString(this.TextBoxPin2.Password));
        }
        

        /// <summary>
        /// Mismatched entries stop here with a message, before any format check runs.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.TextBoxPin.Password != this.TextBoxPin2.Password)
            {
                MessageBox.Show(FensaTec.Resources.GeneralResources.FensaTec_Msg_PasswdMismatch);
                return;
            }
            // res holds the four-digit check. The invalid-PIN message does not return, so only the
            // later checks keep a bad PIN from being sent.
            bool res = true;
            res=ServiceHelper.IsFourDigitPin(this.TextBoxPin.Password);
            if (!res)
            {
                MessageBox.Show(FensaTec.Resources.GeneralResources.FensaTec_Msg_InvalidPin);
            }
            #region new password passes the condition
            // A request goes out only when the PIN is four characters long and also passed the
            // four-digit check, for example "1234" typed in both boxes.
            if ((TextBoxPin.Password.Length == 4))
            {
                if (res)
                {
                    // The payload carries just the PIN, under the connector password key.
                    Dictionary<string, string> dictReqPayLoad = new Dictionary<string, string>();
                    dictReqPayLoad[CommonConstants.AUTHN_CONNECTOR_PASSWORD] = this.TextBoxPin.Password;
                    // The query string's RequestType picks one of PURCHASE, LINK_PURCHASE,
                    // LINK_PURCHASE2 or CHANGE_PIN; a missing key or any other value sends
                    // nothing.
                    if (this.NavigationContext.QueryString.ContainsKey("RequestType"))
                    {

                        if (this.NavigationContext.QueryString["RequestType"] == RequestType.PURCHASE.ToString())
                        {
                            ControlEngine.GetInstance().PostRequestWithCallBack(this, dictReqPayLoad, RequestType.PURCHASE);
                        }
                        // for linkpurchase first step
                        if (this.NavigationContext.QueryString["RequestType"] == RequestType.LINK_PURCHASE.ToString())
                        {
                            ControlEngine.GetInstance().PostRequestWithCallBack(this, dictReqPayLoad, RequestType.LINK_PURCHASE);
                        }
                        if (this.NavigationContext.QueryString["RequestType"] == RequestType.LINK_PURCHASE2.ToString())
                        {
                            ControlEngine.GetInstance().PostRequestWithCallBack(this, dictReqPayLoad, RequestType.LINK_PURCHASE2);
                        }
                        if (this.NavigationContext.QueryString["RequestType"] == RequestType.CHANGE_PIN.ToString())
                        {
                            ControlEngine.GetInstance().PostRequestWithCallBack(this, dictReqPayLoad, RequestType.CHANGE_PIN);
                        }
                    }
                }
            }
            #endregion
        }
        #region Cancel Button Click
        /// <summary>
        /// Without a RequestType key, cancel does nothing. A PIN change goes back only when there
        /// is history, while every other request type has ControlEngine close this page.
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.NavigationContext.QueryString.ContainsKey("RequestType"))
            {

                if (this.NavigationContext.QueryString["RequestType"] == RequestType.CHANGE_PIN.ToString())
                {
                    if (this.NavigationService.CanGoBack)
                        this.NavigationService.GoBack();
                }
                else
                    ControlEngine.GetInstance().CloseActiveUI(this);
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
