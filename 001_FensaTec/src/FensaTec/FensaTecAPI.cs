/*
 * Connects a host Windows Phone page to a remote purchase service, keeps purchase records in a
 * local store, and manages a stack of child windows shown over that page. GetInstance registers
 * the page, hooks its back key and the application's lifecycle events, stores the key and
 * application id, and on first start sends the activation and parental-status requests.
 * PurchaseProduct checks the local record first; if it is not purchased, it asks the service and
 * then either reports success through the client's callbacks or shows a splash window pushed onto
 * the window stack. The back key and CloseTopWindow pop that stack, and the page's application bar
 * and system tray come back when it empties. Static fields hold configuration and the client for
 * all callers; instance fields hold profiles, the pending product and window state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using FensaTec.DBA;
using FensaTec.Model;
using FensaTec.Resources;
using FensaTec.UI;

namespace FensaTec
{
    /// <summary>
    /// The private constructor means the object is only created through GetInstance or
    /// GetSharedInstance, which share one lock and one instance.
    /// </summary>
    public sealed class FensaTecAPI
    {
        /// <summary>
        /// Volatile so the double-checked locking in GetInstance and GetSharedInstance reads the
        /// instance another thread has just published.
        /// </summary>
        private static volatile FensaTecAPI _instance;

        /// <summary>
        /// Static storage behind the instance property ActiveWindow; it keeps the last window
        /// assigned even after that window has been popped from windowStack.
        /// </summary>
        private static ChildWindow _activeWindow;

        /// <summary>
        /// Every use casts this to PhoneApplicationPage, so the registered client has to be a page;
        /// any other IFensaTec throws InvalidCastException at those casts.
        /// </summary>
        private static IFensaTec _fensatec_client;

        /// <summary>
        /// Set only by ApplicationValadation when the argument is non-empty; it is also the key
        /// passed to ComputeSignature when local records are checked, so records are verified
        /// against the key registered last.
        /// </summary>
        private static string _api_key = string.Empty;
        private static string _application_id = string.Empty;
        private static string _product_id = string.Empty;

        /// <summary>
        /// Starts as an empty PaymentSession from the constructor and is replaced by the session
        /// parsed from each purchase-status reply.
        /// </summary>
        private static PaymentSession _current_product;

        /// <summary>
        /// Holds the account string from the latest activation or purchase-status reply.
        /// </summary>
        private static string _environment;

        /// <summary>
        /// The host page's application bar, captured at registration and put back on the page when
        /// a purchase result is shown or the window stack empties.
        /// </summary>
        private static IApplicationBar _applicationBar;

        /// <summary>
        /// Despite its name this holds the system tray visibility captured at registration;
        /// PurchaseProduct hides the tray when it is true, and closing the last window restores it.
        /// </summary>
        private bool _showApplicationBar;

        private User user_profile;

        private User parent_profile;

        private PaymentSession _pendingProduct;

        /// <summary>
        /// True from the moment a purchase-status request is sent; while it is set, PurchaseProduct
        /// sends no new request. A result, closing the last window or the timer clears it.
        /// </summary>
        private bool isPurchaseModelVisible;

        /// <summary>
        /// The top of the stack is the window currently shown; the back key and CloseTopWindow work
        /// on the top entry.
        /// </summary>
        internal Stack<ChildWindow> windowStack = new Stack<ChildWindow>();

        /// <summary>
        /// Passed to PurchaseSuccessCallback and cleared right after, so a later success does not
        /// resend the same value.
        /// </summary>
        internal static string successData = string.Empty;

        #region Constructor

        /// <summary>
        /// Builds empty user and parent profiles and an empty current product; the timer is created
        /// but not started here, PurchaseProduct starts it.
        /// </summary>
        private FensaTecAPI()
        {
            this.user_profile = new User();

            this.parent_profile = new User();

            CurrentProduct = new PaymentSession();

            timer = new System.Windows.Threading.DispatcherTimer();
            // Five seconds is the longest time isPurchaseModelVisible can block new purchase
            // requests once the timer runs.
            timer.Interval = TimeSpan.FromMilliseconds(5000);
            timer.Tick += new EventHandler(timer_Tick);
        }

        /// <summary>
        /// One-shot: it clears the flag and stops its own timer. Example: PurchaseProduct at 0 s
        /// sends a request and starts the timer; a second call at 2 s sends nothing; at 5 s the
        /// flag clears and a third call sends again.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            isPurchaseModelVisible = false;
            ((System.Windows.Threading.DispatcherTimer)sender).Stop();
        }

        #endregion Constructor

        #region Game Parental Objects

        #region FensaTec Client

        internal static IFensaTec Client
        {
            get { return _fensatec_client; }
            set { _fensatec_client = value; }
        }

        #endregion FensaTec Client

        #region  AppMatrix 

        internal static string ApiKey
        {
            get { return _api_key; }
            set { _api_key = value; }
        }

        internal static string ApplicationId
        {
            get { return _application_id; }
            set { _application_id = value; }
        }

        internal static string ProductId
        {
            get { return _product_id; }
            set { _product_id = value; }
        }

        internal static PaymentSession CurrentProduct
        {
            get { return _current_product; }
            set { _current_product = value; }
        }

        internal static string Environment
        {
            get { return _environment; }
            set { _environment = value; }
        }

        internal static IApplicationBar ApplicationBar
        {
            get { return _applicationBar; }
            set { _applicationBar = value; }
        }

        /// <summary>
        /// Assigning a window also pushes it onto windowStack through PushActiveWindow, so showing
        /// a window this way makes it the back key's target.
        /// </summary>
        internal ChildWindow ActiveWindow
        {
            get { return _activeWindow; }
            set
            {
                _activeWindow = value;
                PushActiveWindow();
            }
        }

        internal bool IsSystemTrayVisible
        {
            get { return _showApplicationBar; }
            set { _showApplicationBar = value; }
        }

        internal User CurrentUser
        {
            get { return user_profile; }
            set { user_profile = value; }
        }

        internal User ParentUser
        {
            get { return parent_profile; }
            set { parent_profile = value; }
        }

        internal PaymentSession PendingProduct
        {
            get { return _pendingProduct; }
            set { _pendingProduct = value; }
        }

        #endregion AppMatrix

        #region Completion

        /// <summary>
        /// Shared by GetInstance and GetSharedInstance so only one instance is ever created even
        /// when both run at once.
        /// </summary>
        private static volatile object instanceLock = new object();

        #endregion  Completion

        private System.Windows.Threading.DispatcherTimer timer;

        /// <summary>
        /// Stays true until the application is first deactivated; while it is true each
        /// registration recaptures the page's bar and tray state, and after deactivation later
        /// registrations keep the values captured earlier.
        /// </summary>
        private bool _cachesystraystate = true;

        #endregion Game Parental Objects

        #region FensaTec Singleton Design Pattern

        /// <summary>
        /// Use GetInstance() method to Initiate the Integration.
        /// </summary>
        public static FensaTecAPI GetInstance(IFensaTec client, string apiKey, string applicationID)
        {
            try
            {
                // Taken before GetSharedInstance below can create the instance, so on the very
                // first call firstStart stays true and the activation and parental requests still
                // go out even though the instance already exists by then.
                bool firstStart = _instance == null;

                if (client != null)
                {
                    // The old page's handlers are removed before the new client is stored, so
                    // re-registering from another page does not leave the old back-key handler
                    // attached or subscribe the lifecycle events twice.
                    if (Client != null)
                    {
                        ((PhoneApplicationPage)Client).BackKeyPress -= FensaTecAPI_BackKeyPress;
                        PhoneApplicationService.Current.Deactivated -= FensaTecAPI_Deactivated;
                        PhoneApplicationService.Current.Activated -= FensaTecAPI_Activated;
                        Client = null;
                    }
                    Client = client;

                    // The static call below stores this page's application bar and the current
                    // tray visibility for later restoration.
                    if (FensaTecAPI.GetSharedInstance()._cachesystraystate)
                    {
                        FensaTecAPI.ApplicationBar = ((PhoneApplicationPage)Client).ApplicationBar;
                        FensaTecAPI.GetSharedInstance().IsSystemTrayVisible = SystemTray.IsVisible;

                    }
                    ((PhoneApplicationPage)Client).BackKeyPress += new EventHandler<System.ComponentModel.CancelEventArgs>(FensaTecAPI_BackKeyPress);
                    PhoneApplicationService.Current.Deactivated += new EventHandler<DeactivatedEventArgs>(FensaTecAPI_Deactivated);
                    PhoneApplicationService.Current.Activated += new EventHandler<ActivatedEventArgs>(FensaTecAPI_Activated);
                }
                else
                {
                    // A null client shows the developer error and returns null without changing
                    // any stored state.
                    System.Windows.MessageBox.Show(GeneralResources.FensaTec_ERROR_Developer_IFensaTec_Null);
                    return null;
                }

                // Stores each valid value and shows a message for each missing one; by now the
                // client is already registered, even if the check below returns null.
                ApplicationValadation(apiKey, applicationID);

                // Returns null when either value is null or empty; an earlier valid key or id is
                // left stored.
                if (apiKey == string.Empty || apiKey == null || applicationID == string.Empty || applicationID == null)
                {
                    return null;
                }


                // Only the first call sends the activation and parental-status requests; later
                // calls just re-register the client.
                if (firstStart)
                {
                    lock (instanceLock)
                    {
                        if (_instance == null)
                            _instance = new FensaTecAPI();
                    }

                    UpdateAuthorityData();
                    CreateParentProfile();
                }
            }
            catch (Exception)
            {
                // Any exception, such as a client that is not a PhoneApplicationPage, makes the
                // caller receive null.
                return null;
            }

            return _instance;
        }

        /// <summary>
        /// Creates the instance on demand without registering a client or sending requests; the
        /// static event handlers and callbacks reach instance state through it.
        /// </summary>
        internal static FensaTecAPI GetSharedInstance()
        {
            if (_instance == null)
            {
                lock (instanceLock)
                {
                    if (_instance == null)
                        _instance = new FensaTecAPI();
                }
            }

            return _instance;
        }

        #endregion FensaTec Singleton Design Pattern

        #region Public API Section

        /// <summary>
        /// this method will check for specific product purchased or not
        /// </summary>
        public PurchaseStatus IsProductPurchased(string productID)
        {
            // Stays NON_PURCHASED when no local record exists for the id or when anything throws,
            // since exceptions are swallowed below.
            PurchaseStatus isProductPurchased = PurchaseStatus.NON_PURCHASED;

            try
            {
                using (var database = new LocalStore())
                {
                    database.CreateTable();

                    var availableProduct = database.GetFensaTecDataByProductID(productID);

                    if (availableProduct != null)
                    {
                        // The result depends on the record's status kind and its stored signature,
                        // checked in IsNonConsumable_Or_ConsumedProductPaid.
                        isProductPurchased = IsNonConsumable_Or_ConsumedProductPaid(availableProduct);
                    }
                }
            }
            catch (Exception)
            {

            }

            return isProductPurchased;
        }

        /// <summary>
        /// this method will be called when you try to buy any product
        /// </summary>
        public void PurchaseProduct(string productID)
        {
            // Stored statically; the request parameters, GetParameters and both result callbacks
            // read it, so a second purchase started before the first reply changes the product id
            // that reply is reported under.
            FensaTecAPI.ProductId = productID;

            if (this.IsSystemTrayVisible)
            {
                SystemTray.IsVisible = false;
            }
            // The local check runs first, so an already purchased product never goes to the
            // service.
            if (IsProductPurchased(productID) != PurchaseStatus.PURCHASED)
            {
                // The timer restarts on each call, while the request is sent only when no other
                // request is pending.
                timer.Start();
                if (!isPurchaseModelVisible)
                {
                    RequestPurchaseStatus();
                }
            }
            else
            {
                // An already purchased product is reported as success at once; ShowPurchaseResult
                // also restores the bar and tray hidden above.
                this.ShowPurchaseResult((PhoneApplicationPage)Client, ResultType.OK, GeneralResources.FensaTec_Purchase_Success_Text);
            }
        }

        /// <summary>
        /// Returns true only when the record exists, its status equals the same lookup value as the
        /// third kind in IsNonConsumable_Or_ConsumedProductPaid, and its note is non-empty.
        /// Clearing the note removes the stored value that purchase check compares with the
        /// computed signature. Unlike IsProductPurchased, exceptions from the store are not caught
        /// here.
        /// </summary>
        public bool ConsumeProduct(string productID)
        {
            var transactionConsumed = false;

            using (var database = new LocalStore())
            {
                database.CreateTable();

                var availableProduct = database.GetFensaTecDataByProductID(productID);

                if (availableProduct != null)
                {
                    if (availableProduct.GetStatus() == StringLookup.Lookup(1289527837)
                        &&
                        availableProduct.GetNote() != string.Empty)
                    {
                        availableProduct.SetNote(string.Empty);
                        database.SubmitTransaction();
                        return true;
                    }
                }
            }

            return transactionConsumed;
        }

        /// <summary>
        /// this method will be called when you want to display user dashboard
        /// </summary>
        public void ShowUserDashboard()
        {
            // Network availability is checked first; offline, only a connection message is shown
            // and no window is closed.
            try
            {
                if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                {
                    if (windowStack != null)
                    {
                        // The count is read once because each Pop shrinks the stack. Example: with
                        // three windows, looping to Count directly would pop at i=0 and i=1 and
                        // then stop with one window left, since Count would have dropped to 1.
                        int count = windowStack.Count;
                        for (int i = 0; i < count; i++)
                        {
                            ChildWindow window = windowStack.Pop();
                            if (window != null)
                            {
                                window.Close();
                            }
                        }
                    }
                    // The reply goes to GetParentalStatusCompleted, which refreshes a dashboard
                    // only if one is on the window stack by the time the reply arrives.
                    ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint27, new Dictionary<string, string>(), GetParentalStatusCompleted, null);

                    DashboardHolder.GetInstance(null).Show();
                }
                else
                {
                    System.Windows.MessageBox.Show(GeneralResources.FensaTec_ERROR_Connection);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// A null array sends nothing; an empty array sends an empty value.
        /// </summary>
        public void DeleteProducts(string[] productIdList)
        {
            if (productIdList != null)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                var dataList = string.Empty;
                foreach (var item in productIdList)
                {
                    // Each id is followed by the separator, so the list also ends with one.
                    // Example: ids a and b give a, separator, b, separator.
                    dataList = dataList + item + StringLookup.Lookup(1289521663);
                }
                parameters.Add(StringLookup.Lookup(1289531180), dataList);

                ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint22, parameters, this.DeleteGameDataCompleted, null);
            }
        }

        /// <summary>
        /// On success every record returned by GetAllFensaTecData is removed, whichever ids were
        /// sent; the reply body is not read, and on error the local store is left unchanged.
        /// </summary>
        private void DeleteGameDataCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                using (var database = new LocalStore())
                {
                    var transactions = database.GetAllFensaTecData();
                    foreach (var transaction in transactions)
                    {
                        database.DeleteFensaTecDataByProductID(transaction);
                    }
                    database.SubmitTransaction();
                }
            }
        }

        #endregion Public API Section

        #region User Dashboard Event

        /// <summary>
        /// Three steps in order: collapse an expanded list on the top window, else clear a focused
        /// input, else close the top window. Each earlier step cancels the navigation and returns,
        /// so one press does only one of them.
        /// </summary>
        private static void FensaTecAPI_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Peek on an empty stack throws InvalidOperationException and a top window without
                // IStatusChecker throws InvalidCastException; both are caught and the next step
                // runs.
                if (((IStatusChecker)FensaTecAPI.GetSharedInstance().windowStack.Peek()).IsListExpanded())
                {
                    e.Cancel = true;
                    ((IStatusChecker)FensaTecAPI.GetSharedInstance().windowStack.Peek()).CollapseList();
                    return;
                }
            }

            catch (InvalidCastException)
            {

            }
            catch (InvalidOperationException)
            {

            }

            try
            {
                // The count check guards Peek here because only InvalidCastException is caught in
                // this block.
                if (FensaTecAPI.GetSharedInstance().windowStack != null && FensaTecAPI.GetSharedInstance().windowStack.Count > 0)
                {
                    if (((IFocusTracker)FensaTecAPI.GetSharedInstance().windowStack.Peek()).HasFocusedInput())
                    {
                        e.Cancel = true;
                        ((IFocusTracker)FensaTecAPI.GetSharedInstance().windowStack.Peek()).ClearInputFocus();

                        return;

                    }
                }
            }
            catch (InvalidCastException)
            {

            }

            // Navigation is cancelled only when a window is open; with an empty stack the page's
            // normal back behaviour goes ahead.
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(e);
        }

        /// <summary>
        /// Re-attaches the back-key handler after a resume and then unsubscribes itself, so it runs
        /// once per registration.
        /// </summary>
        private static void FensaTecAPI_Activated(object sender, ActivatedEventArgs e)
        {
            ((PhoneApplicationPage)Client).BackKeyPress += new EventHandler<System.ComponentModel.CancelEventArgs>(FensaTecAPI_BackKeyPress);
            PhoneApplicationService.Current.Activated -= FensaTecAPI_Activated;
        }

        /// <summary>
        /// Stops later registrations from recapturing bar and tray state, and detaches the back-key
        /// handler and itself. Removing with a new delegate works because delegates with the same
        /// target and method compare equal.
        /// </summary>
        private static void FensaTecAPI_Deactivated(object sender, DeactivatedEventArgs e)
        {
            FensaTecAPI.GetSharedInstance()._cachesystraystate = false;
            ((PhoneApplicationPage)Client).BackKeyPress -= new EventHandler<System.ComponentModel.CancelEventArgs>(FensaTecAPI_BackKeyPress);
            ((PhoneApplicationService)sender).Deactivated -= FensaTecAPI_Deactivated;
        }

        /// <summary>
        /// Passing null for e lets code close the top window without a back-key event.
        /// </summary>
        public void CloseFensaTecScreen(System.ComponentModel.CancelEventArgs e)
        {
            if (windowStack.Count > 0)
            {
                if (e != null)
                {
                    e.Cancel = true;
                }
                CloseTopWindow();
                return;
            }
            isPurchaseModelVisible = false;
        }

        /// <summary>
        /// The Contains check keeps a window from being stacked twice; assigning a window that is
        /// already stacked does not move it to the top.
        /// </summary>
        private void PushActiveWindow()
        {
            if (windowStack == null)
            {
                windowStack = new Stack<ChildWindow>();
            }
            if (!windowStack.Contains(ActiveWindow))
            {
                windowStack.Push(ActiveWindow);
            }
        }

        /// <summary>
        /// Closes the top window and shows the one beneath it; when nothing is left, it restores
        /// the page's bar and tray and clears the purchase flag.
        /// </summary>
        private void CloseTopWindow()
        {
            ChildWindow window = windowStack.Pop();
            // A null entry on top is skipped and the next entry is closed, so one call can remove
            // two entries.
            if (window == null)
            {
                if (windowStack.Count > 0)
                {
                    window = windowStack.Pop();
                    window.Close();
                }
            }
            else
            {
                window.Close();
            }

            if (windowStack.Count > 0)
            {
                window = windowStack.Peek();
                if (window != null)
                {
                    // A dashboard that comes back to the top gets the page's bar removed and its
                    // content refreshed before it is shown again.
                    if (window.GetType() == typeof(UserDashboard))
                    {
                        ((PhoneApplicationPage)Client).ApplicationBar = null;
                        ((IRefreshable)window).Refresh();
                    }
                    window.Show();
                }
            }
            else
            {
                isPurchaseModelVisible = false;
                ((PhoneApplicationPage)Client).ApplicationBar = null;
                if (this.IsSystemTrayVisible)
                {
                    SystemTray.IsVisible = true;
                }
                ((PhoneApplicationPage)Client).ApplicationBar = FensaTecAPI.ApplicationBar;
            }
        }
        #endregion

        #region Webservices
        /// <summary>
        /// Only ResultType.OK counts as purchased; SERVER_ERROR, CLIENT_ERROR, INFO and any other
        /// type go to the failure callback with that type and message. Example: a failed status
        /// request with no cancellation arrives here as INFO with the connection message.
        /// </summary>
        internal void ShowPurchaseResult(Microsoft.Phone.Controls.PhoneApplicationPage page, ResultType type, string message)
        {
            try
            {
                // Showing a result ends the pending request, so the next PurchaseProduct call may
                // send again before the timer runs out.
                this.isPurchaseModelVisible = false;

                ((PhoneApplicationPage)Client).ApplicationBar = null;
                ((PhoneApplicationPage)Client).ApplicationBar = FensaTecAPI.ApplicationBar;
                if (this.IsSystemTrayVisible)
                {
                    SystemTray.IsVisible = true;
                }

                PurchaseStatus purchaseStatus = PurchaseStatus.NON_PURCHASED;

                switch (type)
                {
                    case ResultType.SERVER_ERROR:
                        purchaseStatus = PurchaseStatus.NON_PURCHASED;
                        break;
                    case ResultType.OK:
                        purchaseStatus = PurchaseStatus.PURCHASED;
                        break;
                    case ResultType.CLIENT_ERROR:
                        purchaseStatus = PurchaseStatus.NON_PURCHASED;
                        break;
                }

                // No callback runs without both a page and a registered client; exceptions from
                // the callbacks are swallowed below.
                if (page != null && _fensatec_client != null)
                {
                    if (purchaseStatus == PurchaseStatus.PURCHASED)
                    {
                        Client.PurchaseSuccessCallback(page.NavigationService, FensaTecAPI.ProductId, FensaTecAPI.successData);
                        FensaTecAPI.successData = string.Empty;
                    }
                    else
                    {
                        Client.PurchaseFailureCallback(page.NavigationService, type, message, FensaTecAPI.ProductId);
                    }
                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// to get parental status details...
        /// </summary>
        private static void CreateParentProfile()
        {
            // Sent with an empty parameter dictionary; the reply is handled by
            // GetParentalStatusCompleted.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint27, parameters, FensaTecAPI.GetParentalStatusCompleted, null);

        }

        /// <summary>
        /// this method will be called when fensatec parent transaction is completed...
        /// </summary>
        private static void GetParentalStatusCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            // A successful reply stores the parent's email and the status in lower case, e.g. a
            // status printed as ACTIVE is stored as active. If HandleUploadCompleted returns
            // false, nothing further happens.
            if (e.Error == null)
            {
                bool status = ServiceHelper.HandleUploadCompleted(e);

                if (status)
                {
                    //get the string
                    var parentalControl = ResponseParser.ParseParentalControl(e.Result);

                    if (parentalControl != null)
                    {
                        FensaTecAPI.GetSharedInstance().ParentUser.Email = parentalControl.ParentEmail;
                        FensaTecAPI.GetSharedInstance().ParentUser.Status = parentalControl.Status.ToString().ToLower();
                    }

                    // Only a dashboard already on the window stack is refreshed; a start-up reply
                    // must not push one that was never shown.
                    if (FensaTecAPI.GetSharedInstance().windowStack.OfType<UserDashboard>().Any())
                    {
                        DashboardHolder.GetInstance(null).Refresh();
                    }

                    return;
                }
            }
            else
            {
                // A cancelled upload is resent, with no limit on repeats; any other error is
                // reported through the purchase-failure path under whatever ProductId is current.
                if (e.Cancelled)
                {
                    CreateParentProfile();
                    return;
                }
                FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);

            }
        }
        /// <summary>
        /// to get activation status
        /// </summary>
        private static void UpdateAuthorityData()
        {
            // Sent with an empty parameter dictionary; the reply is handled by
            // ActivationCompleted.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint04, parameters, FensaTecAPI.ActivationCompleted, null);
        }

        /// <summary>
        /// to clear previos activation result and parent result...
        /// </summary>
        internal static void ClearProductIds()
        {
            // Deletes three authority records keyed by configuration strings and blanks the note
            // on every product record, so their stored signatures are gone; all of it is submitted
            // once at the end.
            using (var database = new LocalStore())
            {
                var one = new LocalRecord();
                one.RecordKey = SecureConfig.ConfigStringB;
                database.DeleteAuthorityData(one);

                var two = new LocalRecord();
                two.RecordKey = SecureConfig.ConfigStringC;
                database.DeleteAuthorityData(two);

                var three = new LocalRecord();
                three.RecordKey = SecureConfig.ConfigStringD;
                database.DeleteAuthorityData(three);

                foreach (var item in database.GetAllFensaTecData())
                {
                    item.SetNote(string.Empty);
                }
                database.SubmitTransaction();
            }
        }

        /// <summary>
        /// Parses the sessions from a successful reply and takes the account of the first one as
        /// the new environment. A failed HandleUploadCompleted or an empty list leaves the store
        /// untouched; a cancelled upload is resent.
        /// </summary>
        private static void ActivationCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                bool status = ServiceHelper.HandleUploadCompleted(e);

                if (status)
                {
                    //get the string
                    using (var database = new LocalStore())
                    {
                        var fensatecResponseArray = ResponseParser.ParseSessions(e.Result);

                        if (fensatecResponseArray != null && fensatecResponseArray.Count > 0)
                        {
                            var account = fensatecResponseArray.First().GetAccount();

                            var authority = database.GetAuthority(SecureConfig.ConfigStringG);

                            if (authority != null)
                            {
                                // Local data is cleared only when the environment crosses the
                                // sandbox boundary: stored SANDBOX with any other new account, or
                                // any other stored value with a new SANDBOX account. Two SANDBOX
                                // values, or two non-sandbox values, keep the data, and with no
                                // stored authority nothing is cleared.
                                if (authority.GetNote() == global::Environment.SANDBOX.ToString()
                                        &&
                                    account != global::Environment.SANDBOX.ToString())
                                {
                                    FensaTecAPI.ClearProductIds();
                                }

                                if (authority.GetNote() != global::Environment.SANDBOX.ToString()
                                        &&
                                    account == global::Environment.SANDBOX.ToString())
                                {
                                    FensaTecAPI.ClearProductIds();
                                }
                            }

                            foreach (var item in fensatecResponseArray)
                            {
                                database.SubmitAuthority(item);
                            }

                            // The account is written under ConfigStringG after the sessions, so
                            // the next activation compares against this reply's environment.
                            var defaultAuthority = new LocalRecord();
                            defaultAuthority.RecordKey = SecureConfig.ConfigStringG;
                            defaultAuthority.SetNote(account);
                            database.SubmitAuthority(defaultAuthority);

                            FensaTecAPI.Environment = account;
                        }
                    }
                }
            }
            else
            {
                if (e.Cancelled)
                {
                    UpdateAuthorityData();
                    return;
                }
                FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);

            }
        }

        internal void RequestPurchaseStatus()
        {
            try
            {
                // Set before sending so that PurchaseProduct calls made while this request is
                // pending send no second request.
                isPurchaseModelVisible = true;


                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add(StringLookup.Lookup(1289531180), FensaTecAPI.ProductId);
                ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint06, parameters, GetFensaTecTransactionCompleted, null);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The product request of the page screens: the purchase status of the product asked for.
        /// </summary>
        internal static string GetURL()
        {
            // Returns the same endpoint that RequestPurchaseStatus sends to.
            return SecureConfig.ApiEndpoint06;
        }

        /// <summary>
        /// Builds the same single product-id parameter that RequestPurchaseStatus sends, read from
        /// the current ProductId.
        /// </summary>
        internal static Dictionary<string, string> GetParameters()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(StringLookup.Lookup(1289531180), FensaTecAPI.ProductId);
            return parameters;
        }

        /// <summary>
        /// A successful reply replaces CurrentProduct and Environment, and PendingProduct refers to
        /// the same session object.
        /// </summary>
        private void GetFensaTecTransactionCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                bool status = ServiceHelper.HandleUploadCompleted(e);


                if (status)
                {
                    FensaTecAPI.CurrentProduct = ResponseParser.ParseSession(e.Result);

                    FensaTecAPI.Environment = FensaTecAPI.CurrentProduct.GetAccount();

                    this.PendingProduct = FensaTecAPI.CurrentProduct;

                    // The purchase decision is read from GetCurrency compared with the PURCHASED
                    // name; a match saves the raw reply and reports success, anything else opens
                    // the splash screen.
                    if (FensaTecAPI.CurrentProduct.GetCurrency() == PurchaseStatus.PURCHASED.ToString())
                    {
                        ServiceHelper.SaveSession(e.Result);
                        FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)Client, ResultType.OK, GeneralResources.FensaTec_Purchase_Success_Text);
                    }
                    else
                    {

                        SplashScreen splashScreen = new SplashScreen(this.PendingProduct);
                        // Assigning ActiveWindow pushes the splash screen onto the stack before it
                        // is shown, so the back key can close it.
                        this.ActiveWindow = splashScreen;
                        splashScreen.Show();
                    }

                }
                else
                {
                    // A reply that HandleUploadCompleted rejects is reported as INFO with the
                    // connection message.
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }

            }
            else
            {
                if (e.Cancelled)
                {
                    // A cancelled upload is sent again, which also sets the pending flag again.
                    this.RequestPurchaseStatus();
                    return;
                }
                FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
            }
        }

        /// <summary>
        /// Each value is checked separately, so a missing key still stores a valid application id
        /// and the reverse; an invalid value leaves the previously stored one in place.
        /// </summary>
        private static void ApplicationValadation(string apiKey, string applicationID)
        {
            if (apiKey != string.Empty && apiKey != null)
            {
                FensaTecAPI.ApiKey = apiKey;
            }
            else
            {
                System.Windows.MessageBox.Show(GeneralResources.FensaTec_ERROR_Developer_APIKey);
            }
            if (applicationID != string.Empty && applicationID != null)
            {
                FensaTecAPI.ApplicationId = applicationID;
            }
            else
            {
                System.Windows.MessageBox.Show(GeneralResources.FensaTec_ERROR_Developer_AID);
            }
        }

        /// <summary>
        /// Three status kinds are recognised; each needs the note to equal the signature computed
        /// from the record and ApiKey, and any other status gives NON_PURCHASED.
        /// </summary>
        private PurchaseStatus IsNonConsumable_Or_ConsumedProductPaid(PaymentSession fensatecData)
        {
            PurchaseStatus consume = PurchaseStatus.NON_PURCHASED;
            try
            {
                var productType = fensatecData.GetStatus();

                if (productType == StringLookup.Lookup(1289527916))
                {
                    if (fensatecData.GetNote().Equals(ServiceHelper.ComputeSignature(fensatecData, FensaTecAPI.ApiKey)))
                    {
                        consume = PurchaseStatus.PURCHASED;
                        return consume;
                    }
                }
                else if (productType == StringLookup.Lookup(1289527816))
                {
                    // This kind also needs the timestamp to be later than the current UTC file
                    // time. Example: a record whose timestamp is one hour ahead counts as
                    // purchased until that instant passes, then NON_PURCHASED.
                    if (fensatecData.GetNote().Equals(ServiceHelper.ComputeSignature(fensatecData, FensaTecAPI.ApiKey))
                        && fensatecData.GetTimestamp() > DateTime.UtcNow.ToFileTimeUtc())
                    {
                        consume = PurchaseStatus.PURCHASED;
                        return consume;
                    }
                }
                else if (productType == StringLookup.Lookup(1289527837))
                {
                    if (fensatecData.GetNote().Equals(ServiceHelper.ComputeSignature(fensatecData, FensaTecAPI.ApiKey)))
                    {
                        consume = PurchaseStatus.PURCHASED;
                        return consume;
                    }
                }
            }
            catch (Exception)
            {

            }
            // Reached on every failed check and on any exception, including a null note, so a
            // result is always returned.
            return PurchaseStatus.NON_PURCHASED;
        }
        #endregion Webservices
    }
}
