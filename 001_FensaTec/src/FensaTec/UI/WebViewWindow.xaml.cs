/*
 * Shows a payment page in a browser inside a child window and turns the page's navigations into a
 * purchase outcome. When a loaded URL carries a confirm marker, the window posts the token id to
 * the matching service endpoint. The upload completion parses the returned session, closes the
 * screen through the shared FensaTecAPI instance, and then either reports a result to the client
 * page or opens the link-purchase dialog. The purchase-complete flag decides whether closing the
 * window reopens payment selection for the pending product. The same file also declares User, a
 * LINQ to SQL table entity.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using FensaTec.Resources;
using FensaTec.Utilities;
using Newtonsoft.Json;
using FensaTec;
using System.Data.Linq.Mapping;


namespace FensaTec.UI
{
    internal sealed partial class WebViewWindow : ChildWindow, IFocusTracker
    {
        /// <summary>
        /// Form fields sent with every upload; the constructor puts the token id under "tokenId",
        /// and nothing else in this class changes them.
        /// </summary>
        Dictionary<string, string> stdParams;
        private string title;
        private ChildWindow moParentView;
        /// <summary>
        /// The URL opened in OnOpened; it is also re-examined when an upload is cancelled, so it
        /// decides which endpoint is retried.
        /// </summary>
        private Uri moUri;
        /// <summary>
        /// Set once the flow reaches an outcome; while it stays false, OnClosed reopens payment
        /// selection for the pending product.
        /// </summary>
        bool mbPurchaseComplete;
        /// <summary>
        /// When set, the next OnClosed only refocuses the window and resets the flag instead of
        /// closing normally; it is also what HasFocusedInput reports.
        /// </summary>
        bool mbCloseSuppressed;

        public WebViewWindow(ChildWindow parent, string tokenId, string url)
        {
            InitializeComponent();
            moParentView = parent;
            moUri = new Uri(url);
            stdParams = new Dictionary<string, string>();
            stdParams["tokenId"] = tokenId;	
            // The logo shows only when the configured environment string equals the enum member's
            // name, "SANDBOX"; "LIVE" or any other value hides it.
            if (FensaTecAPI.Environment == Environment.SANDBOX.ToString())
            {
                this.LogoImage.Visibility = Visibility.Visible;
            }
            else
            {
                this.LogoImage.Visibility = Visibility.Collapsed;
            }

        }

        internal string GetTitle()
        {
            return title;
        }

        internal void SetTitle(string value)
        {
            title = value;
        }

        internal ChildWindow GetOwner()
        {
            return moParentView;
        }

        internal void SetOwner(ChildWindow value)
        {
            moParentView = value;
        }

        internal Uri GetUrl()
        {
            return moUri;
        }

        internal void SetUrl(Uri value)
        {
            moUri = value;
        }

        public bool IsPurchaseComplete()
        {
            return mbPurchaseComplete;
        }

        public void SetPurchaseComplete(bool value)
        {
            mbPurchaseComplete = value;
        }

        public bool IsCloseSuppressed()
        {
            return mbCloseSuppressed;
        }
   
        protected override void OnOpened()
        {
            // Fills the header from the current title and the host part of moUri, then starts the
            // browser on moUri and hooks the navigation handlers that drive the purchase flow.
            TitleText.Text = title;
            HostText.Text = moUri.Host;
            Browser.Navigate(moUri);
            Browser.Navigating += new EventHandler<NavigatingEventArgs>(webBrowser1_Navigating);
            Browser.Navigated += new EventHandler<NavigationEventArgs>(webBrowser1_Navigated);
            base.OnOpened();
        }
        protected override void OnClosed(EventArgs e)
        {
            // A suppressed close is swallowed: the window regains focus, the flag is reset, and
            // neither base.OnClosed nor the payment-selection fallback runs.
            if (IsCloseSuppressed())
            {
                 Focus();
                 SetCloseSuppressed(false);
                 return;
            }
               
            base.OnClosed(e);
            // An unfinished flow sends the user back to payment selection, built from the pending
            // product held by the shared API instance.
            if (!IsPurchaseComplete())
            {
                PaymentSelectionHolder.CreateInstance(FensaTecAPI.GetSharedInstance().PendingProduct).Show();
            }
        }

        #region FensaTec complete Events

        /// <summary>
        /// Any progress report just shows the progress bar; client_UploadStringCompleted hides it
        /// again.
        /// </summary>
        private void client_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            this.ProgressBar.Visibility = Visibility.Visible;
        }

        private void client_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            this.ProgressBar.Visibility = Visibility.Collapsed;
            // Error being null means the request returned; HandleUploadCompleted then decides
            // whether the response counts as a valid result.
            if (e.Error == null)
            {
                bool resultParse = ServiceHelper.HandleUploadCompleted(e);
                if (resultParse)
                {
                    // The raw response is saved as the session before it is parsed, and the
                    // purchase is marked complete so that closing the window will not reopen
                    // payment selection.
                    ServiceHelper.SaveSession(e.Result);

                    PaymentSession objFensaTecTransactionStatus = ResponseParser.ParseSession(e.Result);
                    SetPurchaseComplete(true);
                    // A CANCEL purchase state (the field returned by GetCurrency) reports the
                    // cancelled purchase to the host as a failure.
                    if (objFensaTecTransactionStatus.GetCurrency() == "CANCEL")
                    {
                        FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                        FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.CLIENT_ERROR, GeneralResources.FensaTec_ERROR_CANCELED);
                    }
                    else
                    {
                        User thisUser = FensaTecAPI.GetSharedInstance().CurrentUser;
                        // A null or empty UID means there is no known user, so instead of a
                        // success message the link-purchase dialog is shown, with this window
                        // passed in.
                        if (thisUser.UID != string.Empty && thisUser.UID != null)//already user exists
                        {
                            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                            FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.OK, GeneralResources.FensaTec_Purchase_Success_Text);
                        }
                        else
                        {
                            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                            LinkPurchaseDialogHost.ShowLinkPurchase(this).Show();
                        }
                    }
                }
                else
                {
                    // A response that HandleUploadCompleted rejects is reported as an INFO
                    // connection error.
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
            else
            {
                // A cancelled upload is sent again. The endpoint is chosen from moUri rather than
                // from the navigation that started the upload, using the same markers as
                // webBrowser1_Navigated. A URL holding several markers starts one upload per
                // marker.
                if (e.Cancelled)
                {
                    if (moUri.AbsoluteUri.EndsWith(GeneralResources.FensaTec_Text_Protocol_ConfirmPaypal) || moUri.AbsoluteUri.EndsWith(GeneralResources.FensaTec_Text_Protocol_ConfirmChirpPaypal))
                    {
                        //Calls the confirmpurchase function of fensatec
                        if (moUri.AbsoluteUri.Contains(GeneralResources.FensaTec_Text_URL_Complete_Purchase))
                        {
                            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint09, stdParams, client_UploadStringCompleted, client_UploadProgressChanged);
                        }

                        //Calls the Upgrade function of fensatec
                        if (moUri.AbsoluteUri.Contains(GeneralResources.FensaTec_Text_URL_Upgrade_Purchase))
                        {
                            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint16, stdParams, client_UploadStringCompleted, client_UploadProgressChanged);
                        }

                        if (moUri.AbsoluteUri.Contains(GeneralResources.FensaTec_Text_URL_Confirm_Purchase))//Calls the chirp transaction function of fensatec
                        {
                            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint12, stdParams, client_UploadStringCompleted, client_UploadProgressChanged);
                        }
                    }
                }
                else
                {
                    // Any other upload failure closes the screen and reports GENERAL_ERROR with
                    // the connection message.
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.GENERAL_ERROR, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
        }

        private void webBrowser1_Navigated(object sender, NavigationEventArgs e)
        {
            ProgressBar.Visibility = Visibility.Collapsed;
            // Each check in this handler runs independently, so one URL can match several of them.
            // A URL ending in either confirm marker marks the purchase complete and starts one
            // upload per endpoint marker it contains: complete purchase goes to ApiEndpoint09,
            // upgrade to ApiEndpoint16, and confirm to ApiEndpoint12. The result arrives in
            // client_UploadStringCompleted.
            if (e.Uri.AbsoluteUri.EndsWith(GeneralResources.FensaTec_Text_Protocol_ConfirmPaypal) || e.Uri.AbsoluteUri.EndsWith(GeneralResources.FensaTec_Text_Protocol_ConfirmChirpPaypal))
            {
                    SetPurchaseComplete(true);
                    if (e.Uri.AbsoluteUri.Contains(GeneralResources.FensaTec_Text_URL_Complete_Purchase))//Calls the confirmpurchase function of fensatec
                    {
                        ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint09, stdParams, client_UploadStringCompleted, client_UploadProgressChanged);
                    }

                    if (e.Uri.AbsoluteUri.Contains(GeneralResources.FensaTec_Text_URL_Upgrade_Purchase))//Calls the Upgrade function of fensatec
                    {
                        ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint16, stdParams, client_UploadStringCompleted, client_UploadProgressChanged);
                    }

                    if (e.Uri.AbsoluteUri.Contains(GeneralResources.FensaTec_Text_URL_Confirm_Purchase))//Calls the chirp transaction function of fensatec
                    {
                        ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint12, stdParams, client_UploadStringCompleted, client_UploadProgressChanged);
                    }
            }

            // A not-completed marker ends the flow as CLIENT_ERROR. The message is
            // FensaTec_ERROR_150 when the URL also carries the complete-purchase marker, and the
            // purchase-failed text otherwise.
            if (e.Uri.AbsoluteUri.Contains(GeneralResources.FensaTec_Text_Protocol_Purchase_Not_Completed))
            {
                SetPurchaseComplete(true);
                FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                if(e.Uri.AbsoluteUri.Contains(GeneralResources.FensaTec_Text_URL_Complete_Purchase))
                { 
                FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.CLIENT_ERROR, GeneralResources.FensaTec_ERROR_150);
                 }
                else
                {
                FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.CLIENT_ERROR, GeneralResources.FensaTec_ERROR_Purchase_Failed);
                }
            }

            // An exception marker ends the flow as GENERAL_ERROR with the connection message.
            if (e.Uri.AbsoluteUri.Contains(GeneralResources.FensaTec_Text_Protocol_Exception))
            {
                SetPurchaseComplete(true);
                FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.GENERAL_ERROR, GeneralResources.FensaTec_ERROR_Connection);
            }

            // The close marker only closes the screen: it reports nothing and leaves the
            // purchase-complete flag as it was.
            if (e.Uri.AbsoluteUri.Contains(GeneralResources.FensaTec_Text_Protocol_Close))
            {
                FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            }
            
            // A navigation whose URI text is empty closes the screen and reports an INFO
            // connection error.
            if (e.Uri.ToString() == string.Empty)
            {
                FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
                FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
            }
        }


        private void webBrowser1_Navigating(object sender, NavigatingEventArgs e)
        {
            ProgressBar.Visibility = Visibility.Visible;
        }
        #endregion

        public void SetCloseSuppressed(bool value)
        {
            mbCloseSuppressed = value;
        }

        /// <summary>
        /// Focusing the window also clears the close-suppressed flag, so a later close goes through
        /// normally.
        /// </summary>
        public void Focus()
        {
            base.Focus();
            SetCloseSuppressed(false);
		}

        /// <summary>
        /// The close-suppressed flag serves as the focused-input state, so callers see true until
        /// ClearInputFocus runs Focus and resets it.
        /// </summary>
        bool IFocusTracker.HasFocusedInput()
        {
            return IsCloseSuppressed();
        }

        void IFocusTracker.ClearInputFocus()
        {
            Focus();
        }

    }
}

namespace FensaTec
{
    /// <summary>
    /// LINQ to SQL entity for a user. Only ID, UID and Type are column-mapped; ID is an identity
    /// key generated by the database and read back on insert.
    /// </summary>
    [Table]
    public class User
    {
        // Define ID: private field, public property and database column.
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        private int _ID;

        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        [Column]
        private string _UID;

        public string UID
        {
            get
            {
                return _UID;
            }
            set
            {
                _UID = value;
            }
        }

        [Column]
        private string _Type;

        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }

        /// <summary>
        /// Not marked [Column], so LINQ to SQL neither stores nor loads it; the same holds for
        /// Balance, Status, Email and Pin.
        /// </summary>
        private string _Token;


        public string Token
        {
            get
            {
                return _Token;
            }
            set
            {
                _Token = value;
            }
        }

        private double _Balance;


        public double Balance
        {
            get
            {
                return _Balance;
            }
            set
            {
                _Balance = value;
            }
        }

        private string _Status;

        public  string Status 
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
            }
        }
        private string _Email;


        public string Email
        {
            get
            {
                return _Email;
            }
            set
            {
                _Email = value;
            }
        }

        private string _Pin;

        public string Pin
        {
            get
            {
                return _Pin;
            }
            set
            {
                _Pin = value;
            }
        }
    }
}
