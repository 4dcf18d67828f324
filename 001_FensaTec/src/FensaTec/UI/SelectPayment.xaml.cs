/*
 * Lists the payment modes of a PaymentSession in a picker and starts the payment for the chosen
 * one. The constructor stores the session, which binds the picker's items, and then records the
 * selected mode and session status; each of these setters redraws the view. Proceed checks the
 * terms box and dispatches on the selected label. Three modes post the transaction id and open the
 * returned link in a web view, while the VC mode logs the current user in and then posts a
 * purchase. Every request raises the loading indicator and its completion handler lowers it,
 * repeats its step when cancelled, and on any other error closes the screen and reports a
 * connection error.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using FensaTec.Resources;
using FensaTec.Model;
using System;

/// <namespace>
/// Contains all the classes related to Fensatec's UI.
/// </namespace>
namespace FensaTec.UI {
    /// <summary>
    /// Represents the list of payment modes available, declared by the app.
    /// </summary>
    internal sealed partial class SelectPayment : ChildWindow,
            IStatusChecker {

        /// <summary>
        /// Parameters of the latest web-payment request; each of the three web-payment methods
        /// replaces it before uploading.
        /// </summary>
        private Dictionary<string, string> ServiceParamsDictionary;
        /// <summary>
        /// The session being paid; it is set through SetPaymentInfo, which also rebinds the picker.
        /// </summary>
        private PaymentSession paymentInfo;
        /// <summary>
        /// Display text of the chosen picker entry. ProcessPayment compares it with the localized
        /// picker texts, so it holds a label, not a mode key.
        /// </summary>
        private string selectedMode;
        /// <summary>
        /// Session status string; UpdateStatusView compares it with three looked-up values to
        /// choose what is visible.
        /// </summary>
        private string selectedStatus;
        private ApplicationBar applicationBar;
        private string optInReference;
        /// <summary>
        /// The session code, sent by the web-payment requests and handed to the payment web view.
        /// </summary>
        private string transactionId;

        /// <summary>
        /// Initializes a new Instance of SelectPayment.
        /// </summary>
        internal SelectPayment(PaymentSession paymentSession) {
            InitializeComponent();

            SetTransactionId(paymentSession.Code);

            // Binding the items must come before the next line, which reads the picker's selected
            // item. The status is stored only afterwards by SetSelectedStatus, which redraws the
            // status part of the view again.
            SetPaymentInfo(paymentSession);

            //At start, Selectd Item is always SelectedItem of Payment ListPicker.
            SetSelectedMode(this.PaymentPicker.SelectedItem.ToString());

            // Storing the status updates which of tax, credits and the already-purchased link are
            // visible.
            SetSelectedStatus(paymentSession.GetStatus());

            if (FensaTecAPI.Environment == Environment.SANDBOX.ToString()) {
                Logo.Visibility = Visibility.Visible;
            } else {
                Logo.Visibility = Visibility.Collapsed;
            }
            
            SetApplicationBar();
        }

        internal string GetReference() {
            return optInReference;
        }

        internal void SetReference(string s) {
            optInReference = s;
        }

        internal string GetTransactionId() {
            return transactionId;
        }

        internal void SetTransactionId(string s) {
            transactionId = s;
        }

        internal PaymentSession GetPaymentInfo() {
            return paymentInfo;
        }

        internal void SetPaymentInfo(PaymentSession paymentSession) {
            paymentInfo = paymentSession;

            BindPaymentModes();
        }

        internal string GetSelectedMode() {
            return selectedMode;
        }

        internal void SetSelectedMode(string s) {
            selectedMode = s;

            RefreshView();
        }

        internal string GetSelectedStatus() {
            return selectedStatus;
        }

        internal void SetSelectedStatus(string s) {
            selectedStatus = s;

            UpdateStatusView();
        }

        /// <summary>
        /// Represents the ChildWindow custom logic on redirection to the current window.
        /// </summary>
        protected override void OnOpened() {
            User currentUser = FensaTecAPI.GetSharedInstance().CurrentUser;

            // Setup runs only while this window is on the shared window stack. The bar is
            // installed on the client page and the system tray hidden. The already-purchased link
            // is shown only for a user without a UID. The terms box is cleared, so each opening
            // requires agreeing again.
            if (FensaTecAPI.GetSharedInstance().windowStack.Contains(this)) {
                (FensaTecAPI.Client as PhoneApplicationPage).ApplicationBar = applicationBar;

                SystemTray.IsVisible = false;

                if (currentUser.UID == string.Empty || currentUser.UID == null) {
                    AlreadyPurchasedLink.Visibility = Visibility.Visible;
                } else {
                    AlreadyPurchasedLink.Visibility = Visibility.Collapsed;
                }

                this.TosCheckBox.IsChecked = false;

                base.OnOpened();
            }
        }

        private void SetApplicationBar() {
            applicationBar = new ApplicationBar();
            applicationBar.IsMenuEnabled = false;
            applicationBar.IsVisible = true;

            ApplicationBarIconButton proceedAppBarButton = new ApplicationBarIconButton() { IconUri = new Uri("/Fensatec;component/Resources/icons/check.png", UriKind.Relative), IsEnabled = true, Text = GeneralResources.Fensatec_Button_PROCEED };
            ApplicationBarIconButton settingsAppBarButton = new ApplicationBarIconButton() { IconUri = new Uri("/Fensatec;component/Resources/icons/settings.png", UriKind.Relative), IsEnabled = true, Text = GeneralResources.Fensatec_Button_SETTINGS };
            ApplicationBarIconButton backAppBarButton = new ApplicationBarIconButton() { IconUri = new Uri("/Fensatec;component/Resources/icons/cancel.png", UriKind.Relative), IsEnabled = true, Text = GeneralResources.FensaTec_Button_Cancel };
            
            proceedAppBarButton.Click += ProceedApplicationBarButton_Click;
            settingsAppBarButton.Click += SettingsApplicationBarButton_Click;
            backAppBarButton.Click += BackApplicationBarButtom_Click;

            // Added in this order, the bar shows Back, Settings and Proceed from left to right.
            applicationBar.Buttons.Add(backAppBarButton);
            applicationBar.Buttons.Add(settingsAppBarButton);            
            applicationBar.Buttons.Add(proceedAppBarButton);
        }

        protected override void OnClosing(CancelEventArgs e) {
           
           base.OnClosing(e);
        }

        private void SettingsApplicationBarButton_Click(object sender, EventArgs e) {
            // Settings leaves this screen and opens the dashboard, passing this window to it.
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            DashboardHolder.GetInstance(this).Show();
        }

        private void BackApplicationBarButtom_Click(object sender, EventArgs e) {
          
            // Back first collapses an expanded picker and keeps the screen open; only a press with
            // the picker collapsed closes the screen.
            if (IsPickerExpanded()) {
                ResetPickerMode();
            } else {
                FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            }
        }

        private void ProceedApplicationBarButton_Click(object sender, EventArgs e) {
            // Proceed is ignored while a request is in flight. Each request makes the indicator
            // visible when it is sent and its completion handler hides it again, which blocks
            // duplicate payment requests.
            if (LoadingIndicator.Visibility == Visibility.Collapsed) {
                ProcessPayment();
            }
        }

        /// <summary>
        /// Sets the ItemsSource of the Payment Listpicker to the available List Of Payment Modes. 
        /// </summary>
        private void BindPaymentModes() {
            // The picker lists localized names built from the session's categories, so its
            // selected item is a display string that UpdatePrice and ProcessPayment match against
            // the same resource texts.
            PaymentPicker.ItemsSource = GetPaymentModeNames();

            RefreshView();
        }

        /// <summary>
        /// Runs on every change of session or selected mode and redraws reference, merchant, status
        /// visibility and price from the stored session, so paymentInfo must be set first.
        /// </summary>
        private void RefreshView() {
            BalanceText.Text = GetPaymentInfo().GetReference();
            TokenText.Text = GetPaymentInfo().GetMerchant();
            UpdateStatusView();
            UpdatePrice();
        }

        private void UpdateStatusView() {
            string status = GetSelectedStatus();

            // Each of the three known statuses fixes the visibility of tax, credits and the
            // already-purchased link: the first shows only the link, the second shows tax and the
            // link, and the third shows only credits. Any other status leaves all three as they
            // were.
            if (status == StringLookup.Lookup(1289527916)) {
                HideTax();
                HideCredits();
                ShowAlreadyPurchased();
            } else if (status == StringLookup.Lookup(1289527816)) {
                ShowTax();
                HideCredits();
                ShowAlreadyPurchased();
            } else if (status == StringLookup.Lookup(1289527837)) {
                HideTax();
                ShowCredits();
                HideAlreadyPurchased();
            }
        }

        private void ShowCredits() {
            CreditsText.Visibility = Visibility.Visible;
        }

        private void HideCredits() {
            CreditsText.Visibility = Visibility.Collapsed;
        }

        private void ShowTax() {
            // The tax text is the session secret followed by a looked-up suffix; the price label
            // is shown and hidden together with it.
            TaxText.Text = GetPaymentInfo().GetSecret() + StringLookup.Lookup(1289531292);
            PriceLabel.Visibility = Visibility.Visible;
            TaxText.Visibility = Visibility.Visible;
        }

        private void HideTax() {
            PriceLabel.Visibility = Visibility.Collapsed;
            TaxText.Visibility = Visibility.Collapsed;
        }

        private void ShowAlreadyPurchased() {
            AlreadyPurchasedLink.Visibility = Visibility.Visible;
        }

        private void HideAlreadyPurchased() {
            AlreadyPurchasedLink.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the price of the payment mode selected in the Payment Listpicker.
        /// </summary>
        private void UpdatePrice() {
            // The selected label is matched against each localized picker text, and the matching
            // mode is fetched by its enum key. Its price is wrapped in the HTML-decoded currency
            // prefix and suffix, so a prefix stored as &#36; appears as $. If the label matches
            // none of the four, the price text keeps its previous value.
            KeyValuePair<string, PaymentMode> mode = default(KeyValuePair<string, PaymentMode>);

            if (PaymentPicker.SelectedItem.ToString() == GeneralResources.LISTPICKER_VC_TEXT) {
                mode = GetPaymentInfo().GetPaymentModes().SingleOrDefault(item => item.Key == PaymentModes.VC.ToString());
                PriceText.Text = HttpUtility.HtmlDecode(mode.Value.CurrencyPrefix) + mode.Value.Price + HttpUtility.HtmlDecode(mode.Value.CurrencySuffix);
            }

            if (PaymentPicker.SelectedItem.ToString() == GeneralResources.LISTPICKER_MOL_TEXT) {
                mode = GetPaymentInfo().GetPaymentModes().SingleOrDefault(item => item.Key == PaymentModes.MOL.ToString());
                // The MOL and PAYPAL prices use a looked-up format string, while the VC and
                // CHERRY_CREDITS prices use the default string conversion.
                PriceText.Text = HttpUtility.HtmlDecode(mode.Value.CurrencyPrefix) + mode.Value.Price.ToString(StringLookup.Lookup(1289531372)) + HttpUtility.HtmlDecode(mode.Value.CurrencySuffix);
            }

            if (PaymentPicker.SelectedItem.ToString() == GeneralResources.LISTPICKER_PAYPAL_TEXT) {
                mode = GetPaymentInfo().GetPaymentModes().SingleOrDefault(item => item.Key == PaymentModes.PAYPAL.ToString());
                PriceText.Text = HttpUtility.HtmlDecode(mode.Value.CurrencyPrefix) + mode.Value.Price.ToString(StringLookup.Lookup(1289531372)) + HttpUtility.HtmlDecode(mode.Value.CurrencySuffix);
            }

            if (PaymentPicker.SelectedItem.ToString() == GeneralResources.LISTPICKER_CHERRY_CREDITS_TEXT) {
                mode = GetPaymentInfo().GetPaymentModes().SingleOrDefault(item => item.Key == PaymentModes.CHERRY_CREDITS.ToString());
                PriceText.Text = HttpUtility.HtmlDecode(mode.Value.CurrencyPrefix) + mode.Value.Price + HttpUtility.HtmlDecode(mode.Value.CurrencySuffix);
            }
        }

        /// <summary>
        /// Builds the localized names of the payment modes available for the current payment.
        /// </summary>
        private List<string> GetPaymentModeNames() {
            List<string> names = new List<string>();

            // Names follow the order of the session's categories. A category matching none of the
            // four looked-up keys adds nothing, and a repeated category adds its label again.
            foreach (string category in GetPaymentInfo().GetCategories()) {
                if (category == StringLookup.Lookup(1289531385)) {
                    names.Add(GeneralResources.LISTPICKER_PAYPAL_TEXT);
                }
                if (category == StringLookup.Lookup(1289531380)) {
                    names.Add(GeneralResources.LISTPICKER_VC_TEXT);
                }
                if (category == StringLookup.Lookup(1289531343)) {
                    names.Add(GeneralResources.LISTPICKER_MOL_TEXT);
                }
                if (category == StringLookup.Lookup(1289531353)) {
                    names.Add(GeneralResources.LISTPICKER_CHERRY_CREDITS_TEXT);
                }
            }
            return names;
        }

        private void paymentListPicker_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            FensaTec.Controls.ListPicker paymentListPicker = (FensaTec.Controls.ListPicker)sender;
            
            // The mode is updated only when an item is selected. The link visibility set
            // afterwards from the user's UID overrides what UpdateStatusView just set during the
            // refresh.
            if (null != paymentListPicker.SelectedItem) {
                
                //Switch between the different payment modes, and retrieve the values of each respective mode.
                SetSelectedMode(paymentListPicker.SelectedItem.ToString());
            }
            User currentUser = FensaTecAPI.GetSharedInstance().CurrentUser;

            if (currentUser.UID == string.Empty || currentUser.UID == null) {
                AlreadyPurchasedLink.Visibility = Visibility.Visible;
            } else {
                AlreadyPurchasedLink.Visibility = Visibility.Collapsed;
            }
        }

        #region TERMS OF OPTIN

        /// <summary>
        /// Navigates the user to the details of the overall Terms of Optin.
        /// </summary>
        private void TOSHyperLink_Click(object sender, RoutedEventArgs e) {
            // The screen closes before the terms page opens; an empty string goes where the
            // payment flow passes the transaction id.
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            WebViewWindow webViewWindow = WebViewLauncher.ShowWebView(this, string.Empty, SecureConfig.ApiEndpoint19);
            webViewWindow.SetTitle(GeneralResources.FensaTec_TOS_Heading);
            webViewWindow.Show();
        }
        #endregion

        #region LINK PURCHASE

        private void alreadyPurchased_Click(object sender, RoutedEventArgs e) {
            // Leaves this screen and opens the login window in REDEEM mode, passing this window.
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            GoogleLoginWindowProvider.ShowGoogleLogin(this, DialogKind.REDEEM).Show();
        }
        #endregion


        private void ProcessPayment() {

            // Nothing is sent unless the box is checked. IsChecked is a nullable bool, so the
            // explicit comparison treats null as unchecked.
            if (TosCheckBox.IsChecked == true) {               

                // Each of the four labels is compared in turn; a label matching none of them sends
                // nothing.
                if (selectedMode == GeneralResources.LISTPICKER_VC_TEXT) {
                    VCPayment();
                }
                if (selectedMode == GeneralResources.LISTPICKER_PAYPAL_TEXT) {
                    PayPalPayment();
                }
                if (selectedMode == GeneralResources.LISTPICKER_MOL_TEXT) {
                    MolPayment();
                }
                if (selectedMode == GeneralResources.LISTPICKER_CHERRY_CREDITS_TEXT) {
                    CherryCreditsPayment();
                }
            } else {
                MessageBox.Show(GeneralResources.FensaTec_Payment_TOS_Warning_Text, string.Empty, MessageBoxButton.OK);
            }
        }
        #region PAYPAL / MOL PAYMENT

        /// <summary>
        /// Web Request to the Fensatec API to get the iframe link which will initiate a payment request on the back end.
        /// </summary>
        private void CherryCreditsPayment() {
            // The three web-payment methods differ only in their endpoint. Each sends the
            // transaction id under the same looked-up key and routes the reply to
            // WebRequestURLCompleted.
            ServiceParamsDictionary = new Dictionary<string, string>() { { StringLookup.Lookup(1289531180), GetTransactionId() } };

            ShowLoadingIndicator();
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint15, ServiceParamsDictionary, WebRequestURLCompleted, ProgressBarActivate);
        }

        /// <summary>
        /// Web Request to the Fensatec API to get the iframe link which will initiate a payment request on the back end.
        /// </summary>
        private void MolPayment() {
            ServiceParamsDictionary = new Dictionary<string, string>() { { StringLookup.Lookup(1289531180), GetTransactionId() } };

            ShowLoadingIndicator();
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint11, ServiceParamsDictionary, WebRequestURLCompleted, ProgressBarActivate);
        }

        /// <summary>
        /// Web Request to the Fensatec API to get the iframe link which will initiate a payment request on the back end.
        /// </summary>
        private void PayPalPayment() {
            ServiceParamsDictionary = new Dictionary<string, string>() { { StringLookup.Lookup(1289531180), GetTransactionId() } };

            ShowLoadingIndicator();
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint08, ServiceParamsDictionary, WebRequestURLCompleted, ProgressBarActivate);
        }
        #endregion

        /// <summary>
        /// Logs the current user in before a virtual currency purchase, or asks anonymous users to log in first.
        /// </summary>
        private void VCPayment() {
            User currentUser = FensaTecAPI.GetSharedInstance().CurrentUser;

            // A null user, a null UID and an empty UID all count as anonymous and take the
            // login-window path.
            if (currentUser != null && currentUser.UID != string.Empty && currentUser.UID != null) {
                ConnLogin();
            } else {
                FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                GoogleLoginWindowProvider.ShowGoogleLogin(this, DialogKind.LOGIN).Show();
            }
        }

        /// <summary>
        /// Shows the progress bar when a request is sent. Without network none is sent (the SDK
        /// says so), so Proceed stays open.
        /// </summary>
        private void ShowLoadingIndicator() {
            if (NetworkInterface.GetIsNetworkAvailable()) {
                LoadingIndicator.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Show the progress bar on loading events.
        /// </summary>
        private void ProgressBarActivate(object sender, UploadProgressChangedEventArgs e) {
            // Raised on each progress report, so the indicator stays visible until the completion
            // handler collapses it.
            LoadingIndicator.Visibility = Visibility.Visible;
        }

 
        #region PAYPAL / MOL PAYMENT COMPLETED

        /// <summary>
        /// Open the WebViewWindow within a child window.
        /// </summary>
        private void WebRequestURLCompleted(object sender, UploadStringCompletedEventArgs e) {
            // The indicator is hidden first on every path, which re-enables Proceed whether the
            // request succeeded, failed or is about to be repeated.
            LoadingIndicator.Visibility = Visibility.Collapsed;

            if (e.Error == null) {
                               
                // Without a transport error, HandleUploadCompleted judges the reply; a failed
                // reply closes the screen and reports a connection error.
                bool success = ServiceHelper.HandleUploadCompleted(e);

                if (success) {
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);

                    // The reply's link field opens in a web view tied to the transaction id. The
                    // title comes from the first looked-up marker found in the link; a link
                    // containing none gets no title here.
                    string link = ResponseParser.GetField(e.Result, StringLookup.Lookup(1289531174));
                    WebViewWindow webViewWindow = WebViewLauncher.ShowWebView(this, this.GetTransactionId(), link);

                    if (link.Contains(StringLookup.Lookup(1289531184))) {
                        webViewWindow.SetTitle(GeneralResources.FensaTec_WebPay_PayPal_Heading);
                    } else if (link.Contains(StringLookup.Lookup(1289531151))) {
                        webViewWindow.SetTitle(GeneralResources.FensaTec_WebPay_MOL_Heading);
                    } else if (link.Contains(StringLookup.Lookup(1289531161))) {
                        webViewWindow.SetTitle(GeneralResources.FensaTec_WebPay_Cherry_Credits_Heading);
                    }
                    webViewWindow.Show();
                } else {
                                        
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult(FensaTecAPI.Client as PhoneApplicationPage, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            } else {
                // A cancelled upload reruns ProcessPayment, which rechecks the terms box and sends
                // again for the currently selected mode.
                if (e.Cancelled) { 
                    //Redo in error scenarios.
                    ProcessPayment();
                } else {
                    
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult(FensaTecAPI.Client as PhoneApplicationPage, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
        }
        #endregion


        private void ConnLogin() {
            // Login sends one fixed looked-up key and value; LoginCompleted handles the reply and
            // continues to VirtualCurrencyPurchase.
            Dictionary<string, string> loginParams = new Dictionary<string, string>() { { StringLookup.Lookup(1289531156), StringLookup.Lookup(1289531246) } };

            ShowLoadingIndicator();
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint03, loginParams, LoginCompleted, ProgressBarActivate);
        }

        private void LoginCompleted(object sender, UploadStringCompletedEventArgs e) {
            LoadingIndicator.Visibility = Visibility.Collapsed;
            if (e.Error == null) {
                bool success = ServiceHelper.HandleUploadCompleted(e);
                if (success) {
                    // Token and balance are copied onto the shared current user, whose token
                    // VirtualCurrencyPurchase sends. If parsing yields null, the user is left
                    // unchanged and the purchase still goes ahead.
                    User user = ResponseParser.ParseUser(e.Result);
                    if (user != null) {
                        FensaTecAPI.GetSharedInstance().CurrentUser.Token = user.Token;
                        FensaTecAPI.GetSharedInstance().CurrentUser.Balance = user.Balance;
                    }
                    VirtualCurrencyPurchase();
                    
                }
            } else {
                // A cancelled login is retried from ConnLogin; any other error closes the screen
                // and reports a connection error.
                if (e.Cancelled) {
                    ConnLogin();
                } else {
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult(FensaTecAPI.Client as PhoneApplicationPage, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }                
            }
        }


   
        #region VC PAYMENT

        private void VirtualCurrencyPurchase() {

            // The product code, the token set by LoginCompleted and the product amount as a string
            // are all read at send time, so a retry sends whatever they hold then.
            Dictionary<string, string> purchaseParams = new Dictionary<string, string>() {
                { StringLookup.Lookup(1289531180), FensaTecAPI.CurrentProduct.Code },
                { StringLookup.Lookup(1289531259), FensaTecAPI.GetSharedInstance().CurrentUser.Token},
                { StringLookup.Lookup(1289531255), FensaTecAPI.CurrentProduct.GetAmount().ToString()}
            };
            ShowLoadingIndicator();
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint07, purchaseParams, VCPurchaseCompleted, ProgressBarActivate);
        }
        #endregion

        #region VC PAYMENT COMPLETED

        private void VCPurchaseCompleted(object sender, UploadStringCompletedEventArgs e) {
            LoadingIndicator.Visibility = Visibility.Collapsed;
            if (e.Error == null) {
                bool success = ServiceHelper.HandleUploadCompleted(e);
                if (success) {
                    // The successful reply is saved as the session and the token cleared, so
                    // VCPayment needs a fresh login through ConnLogin for the next purchase.
                    ServiceHelper.SaveSession(e.Result);

                    User currentUser = FensaTecAPI.GetSharedInstance().CurrentUser;

                    currentUser.Token = null;
                    
                    // A user with a UID goes straight to the success result. Otherwise the reply
                    // is parsed as a session: the status UpdateStatusView treats as credits also
                    // counts as done, while any other status opens the link-purchase dialog over
                    // this window.
                    if (currentUser.UID != string.Empty && currentUser.UID != null) {
                        FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                        FensaTecAPI.GetSharedInstance().ShowPurchaseResult(FensaTecAPI.Client as PhoneApplicationPage, ResultType.OK, GeneralResources.FensaTec_Link_Purchase_Result_Text);
                    } else {
                        PaymentSession info = ResponseParser.ParseSession(e.Result);
                        if (info.GetStatus() == StringLookup.Lookup(1289527837)) {
                            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                            FensaTecAPI.GetSharedInstance().ShowPurchaseResult(FensaTecAPI.Client as PhoneApplicationPage, ResultType.OK, GeneralResources.FensaTec_Link_Purchase_Result_Text);
                        } else {
                            LinkPurchaseDialogHost.ShowLinkPurchase(this).Show();
                        }
                    }
                } else {
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult(FensaTecAPI.Client as PhoneApplicationPage, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            } else {                
                // A cancelled purchase is resent with the same token without logging in again,
                // because the token is cleared only on success.
                if (e.Cancelled) {
                    //Redo in error scenarios
                    VirtualCurrencyPurchase();
                } else {
                    
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult(FensaTecAPI.Client as PhoneApplicationPage, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
        }
        #endregion

        public bool IsPickerExpanded() {
            // Any mode other than Normal counts as expanded.
            return PaymentPicker.ListPickerMode != FensaTec.Controls.ListPickerMode.Normal;
        }

        public bool ResetPickerMode() {
            // Always returns true after forcing Normal; that constant is what
            // IStatusChecker.CollapseList reports.
            PaymentPicker.ListPickerMode = FensaTec.Controls.ListPickerMode.Normal;
            return true;
        }

        /// <summary>
        /// IsListExpanded reports whether the picker is expanded, and CollapseList collapses it;
        /// CollapseList always returns true.
        /// </summary>
        bool IStatusChecker.IsListExpanded() {
            return IsPickerExpanded();
        }

        bool IStatusChecker.CollapseList() {
            return ResetPickerMode();
        }
    }
}
