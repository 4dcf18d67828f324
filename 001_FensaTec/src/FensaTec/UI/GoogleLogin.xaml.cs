using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Newtonsoft.Json;
using System.ComponentModel;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using FensaTec.DBA;
using FensaTec.Resources;

namespace FensaTec.UI
{
    sealed partial class GoogleLogin : ChildWindow, IFocusTracker
    {
        #region Constructor
        /// <summary>
        /// Login dialog; the entry mode picks which screen is shown on cancel or close and whether
        /// a successful sign-in links a purchase or reads the balance.
        /// </summary>
        internal GoogleLogin(ChildWindow parentWindow, DialogKind entryMode)
        {
            InitializeComponent();
            this.entryMode = entryMode;
            this.parentPage = parentWindow;
            if (FensaTecAPI.Environment == Environment.SANDBOX.ToString())
            {
                this.sandboxLogo.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.sandboxLogo.Visibility = System.Windows.Visibility.Collapsed;
            }
            CreateApplicationBar();
        }
        #endregion

        #region Member Variables
        private String email = null;
        private DialogKind entryMode;
        private ChildWindow parentPage;
        private bool closeRequested = false;
        bool emailFocused = false;
        private ApplicationBar loginPageAppBar;
        #endregion

        #region Member Variable Getters and Setters
        internal string GetEmail()
        {
            return this.email;
        }

        internal void SetEmail(string email)
        {
            this.email = email;
        }

        internal DialogKind GetEntryMode()
        {
            return this.entryMode;
        }

        internal void SetEntryMode(DialogKind mode)
        {
            this.entryMode = mode;
        }

        internal ChildWindow GetParentWindow()
        {
            return this.parentPage;
        }

        internal void SetParentWindow(ChildWindow page)
        {
            this.parentPage = page;
        }

        public bool IsEmailFocused()
        {
            return this.emailFocused;
        }

        public void SetEmailFocused(bool focused)
        {
            this.emailFocused = focused;
        }

        public bool IsCloseRequested()
        {
            return this.closeRequested;
        }

        public void SetCloseRequested(bool requested)
        {
            this.closeRequested = requested;
        }
        #endregion

        #region Show and OnClosing
        /// <summary>
        /// The page app bar is swapped in only when this window is on the shared window stack;
        /// otherwise the page keeps its current bar.
        /// </summary>
        protected override void OnOpened()
        {
            // set this app bar in main page
            if (FensaTecAPI.GetSharedInstance().windowStack.Contains(this))
            {
                ((PhoneApplicationPage)(FensaTecAPI.Client)).ApplicationBar = loginPageAppBar;
                SystemTray.IsVisible = false;
            }

            // Fields are cleared on every open, then the email is refilled from the current user
            // or, failing that, from the stored record.
            ClearFields();
            User account = FensaTecAPI.GetSharedInstance().CurrentUser;
            if (account.Email != null && account.Email != String.Empty)
            {
                emailTextBox.Text = account.Email;
            }
            else {
                // Stored email is copied back into the current user so later steps see the same
                // address as the text box.
                using (LocalStore prefMgr = new LocalStore())
                {
                    LocalRecord pref = prefMgr.GetAuthority(SecureConfig.ConfigStringC);
                    if (pref != null)
                    {
                        emailTextBox.Text = pref.GetNote();
                        FensaTecAPI.GetSharedInstance().CurrentUser.Email = pref.GetNote();
                    }
                }
            }
            base.OnOpened();
        }

        private void CreateApplicationBar()
        {
            //create the application bar for this page
            loginPageAppBar = new ApplicationBar();
            loginPageAppBar.IsMenuEnabled = false;
            loginPageAppBar.IsVisible = true;

            ApplicationBarIconButton appBarLoginButton = new ApplicationBarIconButton
            {
                IconUri = new Uri("Images/appbar.FensaTec.loginuser.rest.png", UriKind.Relative),
                IsEnabled = true,
                Text = GeneralResources.FensaTec_Button_Login
            };

            ApplicationBarIconButton appBarCancelButton = new ApplicationBarIconButton
            {
                IconUri = new Uri("Images/appbar.FensaTec.cancel.rest.png", UriKind.Relative),
                IsEnabled = true,
                Text = GeneralResources.FensaTec_Button_Cancel
            };
            
            appBarLoginButton.Click += new EventHandler(appBarLoginButton_Click);
            appBarCancelButton.Click += new EventHandler(appBarCancelButton_Click);
            
            loginPageAppBar.Buttons.Add(appBarCancelButton);
            loginPageAppBar.Buttons.Add(appBarLoginButton);
            
        }

        private void ClearFields()
        {
            emailTextBox.Text = String.Empty;
            passwordBox.Password = String.Empty;
        }

        private void appBarCancelButton_Click(object sender, EventArgs e)
        {
            // While the email box has focus, the first cancel press only drops focus so the
            // keyboard closes; a second press does the real cancel.
            if (IsKeyboardOpen())
            {
                RestoreEmailFocus();
                return;
            }

            // The cancel reopens the previous screen itself below, so OnClosing must not as well.
            SetCloseRequested(true);
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            if (GetEntryMode() == DialogKind.LOGIN_FROM_PURCHASE_SCREEN)
            {
                FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.OK, GeneralResources.FensaTec_Link_Purchase_Result_Text);
            }

            if (GetEntryMode() == DialogKind.LOGIN)
            {
                PaymentSelectionHolder.CreateInstance(FensaTecAPI.GetSharedInstance().PendingProduct).Show();
            }

            if (GetEntryMode() == DialogKind.LOGIN_FROM_CONSUMER_BALANCE)
            {
                DashboardHolder.GetInstance(null).Show();
            }

            if (GetEntryMode() == DialogKind.REDEEM)
            {
                PaymentSelectionHolder.CreateInstance(FensaTecAPI.GetSharedInstance().PendingProduct).Show();
            }
        }

        /// <summary>
        /// A close that came neither from a successful sign-in nor from the app bar's cancel (which
        /// reopens the previous screen itself) reopens the previous screen for the balance, login
        /// and redeem modes; purchase-screen mode reopens nothing here.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!closeRequested)
            {
                if (GetEntryMode() == DialogKind.LOGIN_FROM_CONSUMER_BALANCE)
                {
                    DashboardHolder.GetInstance(null).Show();
                }
                if (GetEntryMode() == DialogKind.LOGIN || GetEntryMode() == DialogKind.REDEEM)
                {
                    PaymentSelectionHolder.CreateInstance(FensaTecAPI.GetSharedInstance().PendingProduct).Show();
                }
            }
            // The flag is reset on every close so a reopened dialog starts out treating a close as
            // a cancel.
            closeRequested = false;
            base.OnClosing(e);
        }

        #endregion

        #region Button Click
        private void appBarLoginButton_Click(object sender, EventArgs e)
        {
            LoginButtonClicked();
        }
        #endregion

        #region Login Button Click Action
        private void LoginButtonClicked()
        {
            // Focus is moved off the text boxes before posting so the keyboard is hidden while the
            // request runs.
            RestoreEmailFocus();
            bool isInputValid = ValidateLoginUserInput(emailTextBox.Text, passwordBox.Password);
            if (isInputValid)
            {
                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add(StringLookup.Lookup(1289524138), emailTextBox.Text);
                postData.Add(StringLookup.Lookup(1289524134), passwordBox.Password);
                ServiceHelper.UploadString(SecureConfig.ConfigStringH, postData, GoogleLoginCompleted, client_UploadProgressChanged);
            }
            else
            {
                MessageBox.Show(GeneralResources.FensaTec_ERROR_GOOGLE_LOGIN_FAILED);
            }
        }

        /// <summary>
        /// True only for an address that passes the email check and a password of at least one
        /// character.
        /// </summary>
        private static bool ValidateLoginUserInput(string emailAddress, string password)
        {
            bool isValidEmail = ServiceHelper.IsValidEmail(emailAddress);
            bool isNonEmptyPassword = password.Length > 0;
            if (isValidEmail)
            {
                if (isNonEmptyPassword)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A reply counts as a successful sign-in only if it both starts with one marker and
        /// contains another; any other reply with no error leaves the dialog open with no message.
        /// </summary>
        private void GoogleLoginCompleted(object sender, UploadStringCompletedEventArgs args)
        {
            // hide progress bar
            this.progressBar.Visibility = System.Windows.Visibility.Collapsed;
            if (args.Error == null)
            {
                String result = args.Result;
                if (result.StartsWith(StringLookup.Lookup(1289524149)) && result.Contains(StringLookup.Lookup(1289524110)))
                {
                    // Set before the chain of requests so that a close during it does not reopen
                    // the previous screen.
                    closeRequested = true;
                    CheckRegistrationStatus();
                    return;
                }
            }
            else
            {
                // A cancelled upload is treated as transient and the whole sign-in is posted
                // again, with no limit on repeats.
                if (args.Cancelled)
                {
                    LoginButtonClicked();
                    return;
                }
                MessageBox.Show(GeneralResources.FensaTec_Msg_Gmail_Login_Failed);
            }
        }
        void client_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            // show progress bar
            this.progressBar.Visibility = System.Windows.Visibility.Visible;
        }

        private static void ShowFailedGmailConnectionStatus()
        {
            MessageBoxResult mbr = MessageBox.Show(GeneralResources.FensaTec_ERROR_107);
            if (mbr == MessageBoxResult.OK)
            {
                FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            }
        }

        /// <summary>
        /// A new account replaces any stored UID record and stores the entered email, so the UID
        /// check in DetermineEmail does not reject a newly created account.
        /// </summary>
        private void RegisterUser()
        {
            using (LocalStore prefMgr = new LocalStore())
            {
                LocalRecord oldPref = new LocalRecord();
                oldPref.RecordKey = SecureConfig.ConfigStringB;
                prefMgr.DeleteAuthorityData(oldPref);
                LocalRecord pref = new LocalRecord();
                pref.RecordKey = SecureConfig.ConfigStringC;
                pref.SetNote(emailTextBox.Text);
                prefMgr.SubmitAuthority(pref);
            }
            FensaTecAPI.GetSharedInstance().CurrentUser.Email = emailTextBox.Text;
            ConsumerRegistration();
        }

        /// <summary>
        /// When a UID is already stored on the device, a different account's UID is refused with a
        /// message and the flow stops; with none stored it goes on.
        /// </summary>
        private void DetermineEmail(User result)
        {
            using (LocalStore prefMgr = new LocalStore())
            {
                LocalRecord pref = prefMgr.GetAuthority(SecureConfig.ConfigStringB);
                if (pref != null)
                {
                    if (result.UID != pref.GetNote())
                    {
                        MessageBox.Show(GeneralResources.FensaTec_Email_Check_Error);
                    }
                    else
                    {
                        CheckEnvironmentParameters(result);
                    }
                }
                else
                {
                    CheckEnvironmentParameters(result);
                }
            }
        }

        private void CheckEnvironmentParameters(User result)
        {
            WritePreferenceString(result);
            FensaTecAPI.GetSharedInstance().CurrentUser.UID = result.UID;
            FensaTecAPI.GetSharedInstance().CurrentUser.Email = emailTextBox.Text;
            // Balance and purchase-screen modes link the purchase; every other mode first checks
            // whether the product is already bought.
            if (GetEntryMode() != DialogKind.LOGIN_FROM_CONSUMER_BALANCE && GetEntryMode() != DialogKind.LOGIN_FROM_PURCHASE_SCREEN)
            {
                CheckPurchaseStatus();
            }
            else
            {
                LinkPurchase();
            }
        }

        /// <summary>
        /// Exceptions while building or sending are swallowed, leaving the dialog open with no
        /// feedback.
        /// </summary>
        private void CheckPurchaseStatus()
        {
            try
            {
                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData[StringLookup.Lookup(1289531180)] = FensaTecAPI.ProductId;
                this.progressBar.Visibility = System.Windows.Visibility.Visible;
                ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint06, postData, CheckPurchaseStatusCompleted, null);
            }
            catch (Exception)
            {

            }
        }


        private void CheckPurchaseStatusCompleted(object sender, UploadStringCompletedEventArgs args)
        {
            this.progressBar.Visibility = System.Windows.Visibility.Collapsed;
            if (args.Error == null)
            {
                bool isResultOK = ServiceHelper.HandleUploadCompleted(args);
                if (isResultOK)
                {
                    PaymentSession response = ResponseParser.ParseSession(args.Result);
                    // The account field of the reply sets the environment, which drives the
                    // sandbox logo on later dialogs.
                    FensaTecAPI.Environment = response.GetAccount();
                    // Purchased state is read from the field returned by GetCurrency; only that
                    // exact text counts as bought.
                    if (response.GetCurrency() == PurchaseStatus.PURCHASED.ToString())
                    {
                        FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                        ServiceHelper.SaveSession(args.Result);
                        FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.OK, GeneralResources.FensaTec_Purchase_Success_Text);
                    }
                    else if (GetEntryMode() == DialogKind.REDEEM)
                    {
                        MessageBox.Show(StringLookup.Lookup(1289524122));
                        FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                        PaymentSelectionHolder.CreateInstance(FensaTecAPI.GetSharedInstance().PendingProduct).Show();
                    }
                    else
                    {
                        LoginUser();
                    }
                }
                else
                {
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
            else
            {
                if (args.Cancelled)
                {
                    CheckPurchaseStatus();
                    return;
                }
                FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
            }
        }

        private void LinkPurchase()
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint21, postData, LinkPurchaseCompleted, client_UploadProgressChanged);
        }

        private void LinkPurchaseCompleted(object sender, UploadStringCompletedEventArgs args)
        {
            this.progressBar.Visibility = System.Windows.Visibility.Collapsed;
            // The screen is closed before the result is checked, so a failed link shows only the
            // error result or nothing at all.
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            if (args.Error == null)
            {
                bool isResultOK = ServiceHelper.HandleUploadCompleted(args);
                if (isResultOK)
                {
                    // Other modes show nothing after a successful link.
                    switch (GetEntryMode())
                    {
                        case DialogKind.LOGIN_FROM_PURCHASE_SCREEN:
                            FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.OK, GeneralResources.FensaTec_Link_Purchase_Result_Text);
                            break;
                        case DialogKind.LOGIN_FROM_CONSUMER_BALANCE:
                            DashboardHolder.GetInstance(null).Show();
                            break;
                    }
                }
            }

            else
            {
                if (args.Cancelled)
                {
                    LinkPurchase();
                    return;
                }
                FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
            }
        }

        private void ConsumerRegistration()
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData[StringLookup.Lookup(1289520380)] = emailTextBox.Text;
            // Same key and value pair as the login request, so registration and login send it the
            // same way.
            postData[StringLookup.Lookup(1289531156)] = StringLookup.Lookup(1289531246);
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint02, postData, RegisterUserCompleted, client_UploadProgressChanged);
        }

        private void RegisterUserCompleted(object sender, UploadStringCompletedEventArgs args)
        {
            this.progressBar.Visibility = System.Windows.Visibility.Collapsed;
            if (args.Error == null)
            {
                bool isResultOK = ServiceHelper.HandleUploadCompleted(args);
                if (isResultOK)
                {
                    User account = ResponseParser.ParseUser(args.Result);
                    // A null parse stops the chain here with the progress bar hidden and no
                    // message.
                    if (account != null)
                    {
                        WritePreferenceString(account);
                        FensaTecAPI.GetSharedInstance().CurrentUser.Token = account.Token;
                        FensaTecAPI.GetSharedInstance().CurrentUser.Balance = account.Balance;
                        CheckEnvironment();
                    }
                }
            }
            else
            {
                if (args.Cancelled)
                {
                    ConsumerRegistration();
                    return;
                }
                FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
            }
        }

        /// <summary>
        /// Stores the account UID under the key that DetermineEmail checks on later sign-ins, and
        /// mirrors it into the current user.
        /// </summary>
        private static void WritePreferenceString(User result)
        {
            using (LocalStore prefMgr = new LocalStore())
            {
                LocalRecord pref = new LocalRecord();
                pref.RecordKey = SecureConfig.ConfigStringB;
                pref.SetNote(result.UID);
                prefMgr.SubmitAuthority(pref);
                FensaTecAPI.GetSharedInstance().CurrentUser.UID = result.UID;
            }
        }

        private void CheckRegistrationStatus()
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData[StringLookup.Lookup(1289520380)] = emailTextBox.Text;
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint01, postData, CheckRegistrationCompleted, client_UploadProgressChanged);
        }

        private void CheckRegistrationCompleted(object sender, UploadStringCompletedEventArgs args)
        {
            this.progressBar.Visibility = System.Windows.Visibility.Collapsed;
            if (args.Error == null)
            {
                bool isResultOK = ServiceHelper.HandleUploadCompleted(args);
                if (isResultOK)
                {
                    try
                    {
                        User account = ResponseParser.ParseUser(args.Result);
                        // Status is matched as the enum name text; any other status is shown as a
                        // failed connection.
                        if (account.Status == UserStatus.USER_REGISTERED.ToString())
                        {
                            DetermineEmail(account);
                        }
                        else if (account.Status == UserStatus.USER_NOT_REGISTERED.ToString())
                        {
                            RegisterUser();
                        }
                        else
                        {
                            ShowFailedGmailConnectionStatus();
                        }
                    }
                    catch (Exception)
                    {
                        FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                        FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                    }
                }
                else
                {
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                    return;
                }
            }
            else
            {
                if (args.Cancelled)
                {
                    CheckRegistrationStatus();
                    return;
                }
                FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
            }
        }

        private void LoginUser()
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData[StringLookup.Lookup(1289531156)] = StringLookup.Lookup(1289531246);
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint03, postData, LoginUserCompleted, client_UploadProgressChanged);
        }

        private void LoginUserCompleted(object sender, UploadStringCompletedEventArgs args)
        {
            this.progressBar.Visibility = System.Windows.Visibility.Collapsed;
            if (args.Error == null)
            {
                bool isResultOK = ServiceHelper.HandleUploadCompleted(args);
                if (isResultOK)
                {
                    User account = ResponseParser.ParseUser(args.Result);
                    if (account != null)
                    {
                        FensaTecAPI.GetSharedInstance().CurrentUser.Token = account.Token;
                        FensaTecAPI.GetSharedInstance().CurrentUser.Balance = account.Balance;
                    }
                    // Runs even when the reply parses to null, so the next request may use the
                    // token left from before.
                    CheckEnvironment();
                }
            }
            else
            {
                if (args.Cancelled)
                {
                    LoginUser();
                    return;
                }
                FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
            }
        }

        private void CheckEnvironment()
        {
            if (GetEntryMode() == DialogKind.LOGIN_FROM_PURCHASE_SCREEN || GetEntryMode() == DialogKind.LOGIN_FROM_CONSUMER_BALANCE)
            {
                LinkPurchase();
            }
            else
            {
                GetConsumerAccountBalance();
            }
        }
        #endregion

        /// <summary>
        /// Enter is also caught by platform key code 10 so the soft keyboard's return key submits
        /// the form.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Enter == e.Key || e.PlatformKeyCode == 10)
            {
                LoginButtonClicked();
            }
        }

        /// <summary>
        /// Keyboard state is taken from the tracked focus flag only, set by the email box gaining
        /// focus and cleared when the password box loses it.
        /// </summary>
        public bool IsKeyboardOpen()
        {
            return IsEmailFocused();
        }

        public void RestoreEmailFocus()
        {
            this.Focus();
            SetEmailFocused(false);
        }

        bool IFocusTracker.HasFocusedInput()
        {
            return IsKeyboardOpen();
        }

        void IFocusTracker.ClearInputFocus()
        {
            RestoreEmailFocus();
        }

        private void emailTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            SetEmailFocused(true);
        }

        private void passwordBox1_LostFocus(object sender, RoutedEventArgs e)
        {
            SetEmailFocused(false);
        }

        #region Consumer Balance
        private void GetConsumerAccountBalance()
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            // Sends product code, the session token and the amount as text from the current
            // product.
            postData[StringLookup.Lookup(1289531180)] = FensaTecAPI.CurrentProduct.Code;
            postData[StringLookup.Lookup(1289531259)] = FensaTecAPI.GetSharedInstance().CurrentUser.Token;
            postData[StringLookup.Lookup(1289531255)] = FensaTecAPI.CurrentProduct.GetAmount().ToString();
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint07, postData, VCPurchaseCompleted, client_UploadProgressChanged);
        }

        private void VCPurchaseCompleted(object sender, UploadStringCompletedEventArgs args)
        {
            this.progressBar.Visibility = System.Windows.Visibility.Collapsed;
            if (args.Error == null)
            {
                bool isResultOK = ServiceHelper.HandleUploadCompleted(args);
                if (isResultOK)
                {
                    ServiceHelper.SaveSession(args.Result);

                    //Clear Token
                    User currentUser = FensaTecAPI.GetSharedInstance().CurrentUser;
                    // The token is cleared after one successful balance request so it is not sent
                    // again.
                    currentUser.Token = null;

                    // With a known UID the purchase is shown as linked; otherwise the session
                    // status decides between success and the link-purchase prompt.
                    if (currentUser.UID != String.Empty && currentUser.UID != null)
                    {
                        FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                        FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.OK, GeneralResources.FensaTec_Link_Purchase_Result_Text);
                    }
                    else
                    {
                        PaymentSession purchaseEntity = ResponseParser.ParseSession(args.Result);
                        if (purchaseEntity.GetStatus() == StringLookup.Lookup(1289527837))
                        {
                            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                            FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.OK, GeneralResources.FensaTec_Link_Purchase_Result_Text);
                        }
                        else
                        {
                            LinkPurchaseDialogHost.ShowLinkPurchase(this).Show();
                        }
                    }
                }
                else
                {
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
            else
            {
                // Cancelled requests are retried with no limit; other errors close the screen and
                // show a connection error.
                if (args.Cancelled)
                {
                    GetConsumerAccountBalance();
                }
                else
                {
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
        }
        #endregion
    }
}
