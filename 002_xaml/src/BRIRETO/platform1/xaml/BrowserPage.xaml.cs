/*
 * Hosts an embedded web browser that shows the backend's pages above a native menu of five
 * buttons, and links those pages to the phone app. On arrival the page asks the backend to check
 * the license or session when no user id or last address is stored. It then runs first-run setup,
 * or else reloads the last address, after first waiting for the network if the app was just
 * reactivated. Browser navigations to certain paths are caught to start in-app purchases or to
 * confirm a transaction, and script notifications from the page drive the menu's visibility,
 * enabled states, badge counts and selection. A static instance, guarded by a lock on the type,
 * lets the static payment and reactivation hooks reach the page currently shown.
 */
namespace BRIRETO.platform1.xaml {
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Navigation;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Notification;
    using Microsoft.Phone.Tasks;
    using Microsoft.Phone.Shell;
    using System.Text.RegularExpressions;
    using System.Windows.Resources;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Text;
    using FensaTec;
    // The app's own PurchaseStatus (PurchaseManager's), not FensaTec's.
    using PurchaseStatus = BRIRETO.platform1.PurchaseStatus;
    using System.Threading;
    using System.IO.IsolatedStorage;

    public partial class BrowserPage : PhoneApplicationPage, IFensaTec
    {
        // ***********************
        // STATIC MEMBERS
        // ***********************
        private static bool needNetworkRetry = false;
        /// <summary>
        /// The page currently shown, set in OnNavigatedTo and cleared in OnNavigatingFrom once a
        /// navigation away is not cancelled; null means no page is registered, which
        /// OnPaymentSuccessful checks.
        /// </summary>
        private static BrowserPage ThisBrowserPageInstance;

        // ***********************
        // INSTANCE MEMBERS
        // ***********************
        private int browserFailuresCount;
        /// <summary>
        /// Owns the five menu buttons; a click hands the registered path to onButtonClick.
        /// </summary>
        private NativeMenuController buttonsManager;
        /// <summary>
        /// Built once in the constructor and replayed by FadeInBrowser after every load.
        /// </summary>
        private Storyboard animationStoryboard;
        /// <summary>
        /// Tray indicator attached to this page; HideLoadingIndicator hides it again.
        /// </summary>
        private ProgressIndicator phoneIndicator;
        /// <summary>
        /// One-shot timer armed by StartProgressTimer and disposed by HideLoadingIndicator or by
        /// the next StartProgressTimer.
        /// </summary>
        private Timer progressTimer;
        /// <summary>
        /// Replaced by a fresh one-shot timer on every 200 ms poll while waiting for the network.
        /// </summary>
        private Timer networkRetryTimer;
        /// <summary>
        /// Start of the reactivation wait; CheckNetworkRetry stops waiting 10 seconds after it.
        /// </summary>
        private DateTime retryStartTime;
        /// <summary>
        /// Starts false; flipped only by HandleNetworkConnectionAvailability, and while true it
        /// cancels navigations away from the page.
        /// </summary>
        private bool networkUnavailable;

        // ***********************
        // STATIC FUNCTIONS
        // ***********************
        private static BrowserPage getInstance()
        {
            return ThisBrowserPageInstance;
        }

        private static void setInstance(BrowserPage value)
        {
            ThisBrowserPageInstance = value;
        }

        /// <summary>
        /// Only raises a flag; the next OnNavigatedTo that gets past the license and session checks
        /// reads and clears it.
        /// </summary>
        public static void OnAppReactivation()
        {
            // Every access to the shared static state locks on the same type object, so the flag
            // and the instance are never read while another thread writes them.
            lock (typeof(BrowserPage))
            {
                needNetworkRetry = true;
            }
        }

        /// <summary>
        /// Reloads the registered page, if any; holding the lock keeps OnNavigatingFrom from
        /// clearing the instance between the null check and the call.
        /// </summary>
        public static void OnPaymentSuccessful()
        {
            lock (typeof(BrowserPage))
            {
                if (getInstance() != null)
                    getInstance().ReloadPage();
            }
        }

        /// <summary>
        /// Attached in PhoneApplicationPage_Loaded; marking the double tap handled stops the
        /// gesture from being processed further by the browser's content.
        /// </summary>
        private static void rootVisual_DoubleTap(object sender, GestureEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// A 200 response whose text matches the pattern yields capture group 1 split on commas,
        /// for example "a,b" gives {"a","b"}; a non-OK status, no match or no group restores with
        /// an empty array instead.
        /// </summary>
        private static void OnPurchasedProductsReceived(ServerResponse response)
        {
            if (response.GetHttpStatusCode() == HttpStatusCode.OK)
            {
                Regex productsRegexMatcher = new Regex(StringResolver.LookupString(-1662089314));
                Match productsMatch = productsRegexMatcher.Match(response.GetResponseString());
                if (productsMatch.Success)
                {
                    // Group 0 is the whole match, so a count above 1 means the capture group
                    // exists; an empty capture still splits into one empty string.
                    if (productsMatch.Groups.Count > 1)
                    {
                        string products = productsMatch.Groups[1].Value;
                        PurchaseManager.GetInstance().RestorePurchases(products.Split(new char[] { ',' }));
                        return;
                    }
                }
            }
            PurchaseManager.GetInstance().RestorePurchases(new string[0]);
        }

        // ***********************
        // INSTANCE FUNCTIONS
        // ***********************
        public BrowserPage()
        {
            // Fades the browser in from transparent; HideBrowser resets opacity to 0
            // before each navigation so the fade runs again on load.
            DoubleAnimation animationFade;

            // Must run first, since browserHost, browser, splashImage and the five menu buttons
            // used below are created by it.
            InitializeComponent();
            // XAML Translations
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(LocalizedStrings.GetCulture().Name);
            // Browser failure counter
            browserFailuresCount = 0;
            // The Phone Progress Indicator
            phoneIndicator = new ProgressIndicator();
            // Indeterminate with no text; StartProgressTimer supplies the text when the indicator
            // is shown.
            phoneIndicator.IsIndeterminate = true;
            phoneIndicator.Text = string.Empty;
            // The indicator is attached now but stays hidden until a progress timer runs.
            SystemTray.SetProgressIndicator(this, phoneIndicator);
            // Leaves HideLoadingIndicator a no-op until the first StartProgressTimer.
            progressTimer = null;
            // ButtonsManager
            buttonsManager = new NativeMenuController(browserHost, onButtonClick);
            // Menu background image
            this.splashImage.Source = new BitmapImage(new Uri(StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662091019), UriKind.RelativeOrAbsolute));
            // Hide the menu
            buttonsManager.SetVisible(false);
            // The path registered here is appended to the backend base URI by onButtonClick; the
            // first button's path is the same looked-up string that InitializeFirstRun, ReloadPage
            // and browser_NavigationFailed use as the start page.
            buttonsManager.RegisterButton(firstMenuButton, StringResolver.LookupString(-1662091059));
            // Each button gets a localized label and three image paths built from a shared prefix,
            // the game assembly name and a suffix; for the first and second buttons the first and
            // third paths are equal.
            buttonsManager.SetButtonContent(firstMenuButton, LocalizedStrings.GetString(StringResolver.LookupString(-1662091071)),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662091094),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662091124),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662091094));
            buttonsManager.RegisterButton(secondMenuButton, StringResolver.LookupString(-1662090393));
            buttonsManager.SetButtonContent(secondMenuButton, LocalizedStrings.GetString(StringResolver.LookupString(-1662090406)),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662090429),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662090463),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662090429));
            buttonsManager.RegisterButton(thirdMenuButton, StringResolver.LookupString(-1662090248));
            buttonsManager.SetButtonContent(thirdMenuButton, LocalizedStrings.GetString(StringResolver.LookupString(-1662090261)),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662090284),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662090316),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662090355));
            buttonsManager.RegisterButton(fourthMenuButton, StringResolver.LookupString(-1662090652));
            buttonsManager.SetButtonContent(fourthMenuButton, LocalizedStrings.GetString(StringResolver.LookupString(-1662090671)),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662090700),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662090737),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662090525));
            buttonsManager.RegisterButton(fifthMenuButton, StringResolver.LookupString(-1662090571));
            buttonsManager.SetButtonContent(fifthMenuButton, LocalizedStrings.GetString(StringResolver.LookupString(-1662090583)),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662090605),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662089867),
                StringResolver.LookupString(-1662089126) + AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662089904));
            // Fade-in animation for the browser
            animationStoryboard = new Storyboard();
            // Runs from 0.0 to 1.0 over 300 ms on the browser, on the property named by the
            // looked-up path.
            animationFade = new DoubleAnimation();
            animationFade.From = 0.0;
            animationFade.To = 1.0;
            animationFade.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 300));
            Storyboard.SetTarget(animationFade, browser);
            Storyboard.SetTargetProperty(animationFade, new PropertyPath(StringResolver.LookupString(-1662089943)));
            animationStoryboard.Children.Add(animationFade);
        }

        /// <summary>
        /// Takes the last Border among the browser's descendants and hooks its double tap;
        /// Enumerable.Last throws if the browser has no Border descendant yet.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            Border borderBrowserRootVisual = Enumerable.Last(VisualTreeHelperEx.Descendants<Border>(browser)) as Border;
            borderBrowserRootVisual.DoubleTap += new EventHandler<GestureEventArgs>(rootVisual_DoubleTap);
        }

        /// <summary>
        /// Registers the page, prepares the purchase manager, and then takes exactly one of three
        /// paths: license check, session check, or reload.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Set the Singleton
            lock(typeof(BrowserPage))
            {
                setInstance(this);
            }

            // Listen For The Payment Completed Event
            if (!PurchaseManager.GetInstance().IsApiReady())
                PurchaseManager.GetInstance().Initialize(this);

            // Load User Id from Storage
            if (ActivationStore.GetInstance().GetUserIdFromStorage() == string.Empty)
            {
                // No stored user id: the license check's callback decides whether first-run setup
                // runs, so nothing else happens here.
                BackendClient.CheckLicense(OnLicenseChecked);
                return;
            }

            // A user id but no last address: the session check's callback decides the same way.
            if (BrowserDetector.GetInstance().GetLastAddress() == null)
            {
                BackendClient.CheckSessionState(OnSessionChecked);
                return;
            }

            // The flag is read and cleared under the same lock that OnAppReactivation writes it
            // with.
            lock (typeof(BrowserPage))
            {
                if (needNetworkRetry)
                {
                    // Coming back to the app: wait for the network before reloading
                    retryStartTime = DateTime.Now;
                    needNetworkRetry = false;

                    // Reloading is deferred until CheckNetworkRetry sees a network or the wait
                    // runs out.
                    StartNetworkRetryTimer();
                }
                else
                {
                    ReloadPage();
                }
            }
        }

        /// <summary>
        /// Acts only on a change of state, so repeated polls do not restart the progress timer. For
        /// example, the first unavailable poll disables the browser and buttons and shows the
        /// localized text, later unavailable polls return at once, and the first available one
        /// re-enables both and hides the indicator.
        /// </summary>
        private void HandleNetworkConnectionAvailability(bool isAvailable)
        {
            if (networkUnavailable == !isAvailable)
                return;

            networkUnavailable = !isAvailable;
            browser.IsEnabled = isAvailable;
            buttonsManager.SetAllButtonsEnabled(isAvailable);

            if (!isAvailable)
            {
                StartProgressTimer(LocalizedStrings.GetString(StringResolver.LookupString(-1662089957)));
                return;
            }

            HideLoadingIndicator();
        }

        private void StartNetworkRetryTimer()
        {
            // Due in 200 ms with an infinite period, so it fires once; CheckNetworkRetry arms the
            // next one.
            networkRetryTimer = new Timer(HandleNetworkRetryTimer, null, 200, Timeout.Infinite);
        }

        private void HandleNetworkRetryTimer(object state)
        {
            // The timer fires on a thread-pool thread, so the check is moved to the UI thread
            // before it touches the browser or the indicator.
            Dispatcher.BeginInvoke(() => CheckNetworkRetry());
        }

        private void CheckNetworkRetry()
        {
            // After 10 seconds the page reloads even without a network, treating the connection as
            // available; any load failure then goes through browser_NavigationFailed.
            if (NetworkInterface.GetIsNetworkAvailable() || (DateTime.Now - retryStartTime).TotalSeconds >= 10.0)
            {
                HandleNetworkConnectionAvailability(true);
                ReloadPage();
                return;
            }

            HandleNetworkConnectionAvailability(false);
            StartNetworkRetryTimer();
        }

        /// <summary>
        /// Decides whether leaving the page is allowed, and unregisters the page when it is.
        /// </summary>
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);

            // Don't prevent the navigation if the main application is exiting
            if (AppShell.GetInstance().IsApplicationExiting())
                return;

            // Only navigations that this app both starts and ends are examined, so leaving the app
            // is never held back here.
            if (!e.IsNavigationInitiator)
                return;

            // Cancelled while the network is down, or when there is a resume address, which the
            // browser then loads in place of leaving.
            e.Cancel = OnNavigatingFrom_PreventNavigationToInappropriatePlace();

            // Only an allowed navigation drops the previous back-stack entry.
            if (!e.Cancel)
            {
                // Remove the previous entry from the back stack
                NavigationService.RemoveBackEntry();
            }

            if (!e.Cancel)
            {
                // Clear Singleton
                lock(typeof(BrowserPage))
                {
                    // Cleared only when the page really leaves, so the static hooks stop reaching
                    // a page that is no longer shown.
                    setInstance(null);
                }
            }
        }

        /// <summary>
        /// Called with the result of the license check; both outcomes are moved to the UI thread, a
        /// valid license to first-run setup and an invalid one to a fixed in-app page.
        /// </summary>
        private void OnLicenseChecked(bool isValid)
        {
            if (isValid)
            {
                Dispatcher.BeginInvoke(() => InitializeFirstRun());
                return;
            }
            Dispatcher.BeginInvoke(() => AppShell.GetInstance().NavigateTo(new Uri(StringResolver.LookupString(-1662088960), UriKind.RelativeOrAbsolute), true));
        }

        /// <summary>
        /// Same handling as OnLicenseChecked, for the session check.
        /// </summary>
        private void OnSessionChecked(bool isValid)
        {
            if (isValid)
            {
                Dispatcher.BeginInvoke(() => InitializeFirstRun());
                return;
            }
            Dispatcher.BeginInvoke(() => AppShell.GetInstance().NavigateTo(new Uri(StringResolver.LookupString(-1662088960), UriKind.RelativeOrAbsolute), true));
        }

        /// <summary>
        /// Sets the logger's user id, reports tracking and subscribes to channel URI changes, then
        /// opens the start page and requests the purchased products.
        /// </summary>
        private void InitializeFirstRun()
        {
            Logger.SetUserId(ActivationStore.GetInstance().GetUserIdFromStorage());
            TrackingReporter.ReportTracking();

            // Listen For Notifications
            PushChannel.GetInstance().AddChannelUriUpdated(new EventHandler<NotificationChannelUriEventArgs>(Notification_ChannelUriChanged));
            // An already-open channel URI is checked against the cache right away, since the
            // handler only otherwise runs on a change.
            if (PushChannel.GetInstance().GetChannelUri() != null)
                Notification_ChannelUriChanged(null, null);

            NavigateBrowser(BackendClient.GetBackendUri() + StringResolver.LookupString(-1662091059));
            RequestPurchasedProducts();
        }

        private void RequestPurchasedProducts()
        {
            // Backend base URI plus path, with the auth token appended; the reply goes to
            // OnPurchasedProductsReceived, which restores purchases from it.
            Uri requestUri = new Uri(BackendClient.AppendAuthToken(BackendClient.GetBackendUri() + StringResolver.LookupString(-1662089738)));
            ServerResponse.Create(requestUri, StringResolver.LookupString(-1662089759), string.Empty, OnPurchasedProductsReceived);
        }

        /// <summary>
        /// Reads neither sender nor e, so InitializeFirstRun can call it with nulls.
        /// </summary>
        private void Notification_ChannelUriChanged(object sender, NotificationChannelUriEventArgs e)
        {
            UriChangeState channelUriState = new UriChangeState();

            if (PushChannel.GetInstance().GetChannelUri() == null)
            {
                return;
            }

            channelUriState.CurrentUri = PushChannel.GetInstance().GetChannelUri().AbsoluteUri;

            string cachedUri = ActivationStore.GetInstance().GetCachedPushNotificationUri();
            // Submission happens only when the current absolute URI differs from the one cached in
            // ActivationStore.
            if (channelUriState.CurrentUri != cachedUri)
            {
                // Notifications channel URI changed, we need to update it on the server
                Dispatcher.BeginInvoke(new Action(channelUriState.Submit));
            }
        }

        /// <summary>
        /// Copies the purchase details into a state object so that Report runs on the UI thread
        /// with them.
        /// </summary>
        public void PurchaseSuccessCallback(NavigationService source, string productId, string transactionId)
        {
            PurchaseSuccessState purchaseInfo = new PurchaseSuccessState();
            purchaseInfo.ProductId = productId;
            purchaseInfo.TransactionId = transactionId;
            Dispatcher.BeginInvoke(new Action(purchaseInfo.Report));
        }

        /// <summary>
        /// Same as PurchaseSuccessCallback, carrying the failure kind, message and product id.
        /// </summary>
        public void PurchaseFailureCallback(NavigationService source, ResultType resultType, string errorMessage, string productId)
        {
            PurchaseFailureState failureInfo = new PurchaseFailureState();
            failureInfo.ResultType = resultType;
            failureInfo.ErrorMessage = errorMessage;
            failureInfo.FailedProductId = productId;
            Dispatcher.BeginInvoke(new Action(failureInfo.Report));
        }

        /// <summary>
        /// Prefers the last address the detector stored and falls back to the start page.
        /// </summary>
        private void ReloadPage()
        {
            HideBrowser();

            if (BrowserDetector.GetInstance().GetLastAddress() != null)
            {
                // Load from the last URL accessed
                NavigateBrowser(BrowserDetector.GetInstance().GetLastAddress());
            }
            else
            {
                NavigateBrowser(BackendClient.GetBackendUri() + StringResolver.LookupString(-1662091059));
            }
        }

        /// <summary>
        /// Hides the browser so that LoadCompleted's fade plays again, resolves the URL through
        /// BackendClient and clears the alternate-host setting before loading; new Uri throws on a
        /// URL that is not absolute.
        /// </summary>
        private void NavigateBrowser(string url)
        {
            HideBrowser();
            url = BackendClient.ResolveUrl(url);
            BackendClient.SetAlternateHost(false);
            browser.Navigate(new Uri(url));
        }

        /// <summary>
        /// The path registered with the clicked button is appended to the backend base URI.
        /// </summary>
        private void onButtonClick(NativeMenuController controller, string path)
        {
            NavigateBrowser(BackendClient.GetBackendUri() + path);
        }

        /// <summary>
        /// Returns true to cancel leaving the page. While offline it cancels outright; with a
        /// resume address it cancels and loads that address in the browser, so a back press steps
        /// back inside the web content.
        /// </summary>
        private bool OnNavigatingFrom_PreventNavigationToInappropriatePlace()
        {
            if (networkUnavailable)
            {
                return true;
            }

            string lastWebAddress = BrowserDetector.GetInstance().GetResumeAddress();
            if (lastWebAddress != null)
            {
                NavigateBrowser(lastWebAddress);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Catches two kinds of request: a purchase path, which is always cancelled after it is
        /// handled, and a callback prefix, which is handled and then loads normally. Every
        /// navigation that is not cancelled hides the browser and arms the progress timer.
        /// </summary>
        private void browser_Navigating(object sender, NavigatingEventArgs e)
        {
            // Getting Request Uri
            string requestUriString = e.Uri.AbsoluteUri;
            string requestUriPathAbsolute = e.Uri.AbsolutePath;
            string requestUriQuery = e.Uri.Query;
            // A purchase is refused while another one is in progress, with the same message as
            // WrongPurchaseState.
            if (requestUriPathAbsolute.Contains(StringResolver.LookupString(-1662089769)))
            {
                if (AppShell.IsPurchaseInProgress())
                {
                    MessageBox.Show(LocalizedStrings.GetString(StringResolver.LookupString(-1662089793)));
                    e.Cancel = true;
                    return;
                }
                Regex productIdRegexMatcher = new Regex(StringResolver.LookupString(-1662089824));
                // The product id is capture group 1 of the pattern, matched against the query
                // string only.
                Match productIdMatch = productIdRegexMatcher.Match(requestUriQuery);

                string productId = null;
                if (productIdMatch.Success)
                {
                    if (productIdMatch.Groups.Count > 1)
                    {
                        productId = productIdMatch.Groups[1].Value;
                    }
                }

                if (productId != null)
                {
                    PurchaseStatus result;
                    if (!PurchaseManager.GetInstance().TryPurchaseProduct(productId, out result))
                    {
                        // Only these three statuses show a message; any other failure status
                        // passes silently.
                        switch (result)
                        {
                            case PurchaseStatus.ProductAlreadyPurchased:
                                MessageBox.Show(LocalizedStrings.GetString(StringResolver.LookupString(-1662090117)));
                                break;
                            case PurchaseStatus.ProductUnavailable:
                                MessageBox.Show(LocalizedStrings.GetString(StringResolver.LookupString(-1662090147)));
                                break;
                            case PurchaseStatus.WrongPurchaseState:
                                MessageBox.Show(LocalizedStrings.GetString(StringResolver.LookupString(-1662089793)));
                                break;
                        }
                    }
                }
                else
                {
                    // A purchase request without a product id gets the unavailable message.
                    MessageBox.Show(LocalizedStrings.GetString(StringResolver.LookupString(-1662090147)));
                }

                // The purchase page itself is never loaded in the browser.
                e.Cancel = true;

                return;
            }

            // A request with this prefix still loads after handling, falling through to the hide
            // and progress steps below.
            if (requestUriString.StartsWith(StringResolver.LookupString(-1662090182)))
            {
                Regex actionRegexMatcher = new Regex(StringResolver.LookupString(-1662090203));
                Regex transactionRegexMatcher = new Regex(StringResolver.LookupString(-1662090238));
                string action = null;
                string transactionId = null;

                Match match = actionRegexMatcher.Match(requestUriString);
                if (match.Success && match.Groups.Count > 1)
                {
                    action = match.Groups[1].Value;
                }

                match = transactionRegexMatcher.Match(requestUriString);
                if (match.Success && match.Groups.Count > 1)
                {
                    transactionId = match.Groups[1].Value;
                }

                // A purchase is confirmed only when both captures are present and the action
                // equals the looked-up value.
                if (action != null && action == StringResolver.LookupString(-1662090019) && transactionId != null)
                {
                    // Guid.Parse throws FormatException if the captured transaction id is not GUID
                    // text.
                    PurchaseService.ConfirmPurchase(Guid.Parse(transactionId));
                }
            }

            HideBrowser();
            // The empty text and the one-second due time mean that a load finishing sooner
            // disposes the timer in HideLoadingIndicator before it fires.
            StartProgressTimer(string.Empty);
        }

        /// <summary>
        /// Counts consecutive failures, retries the start page, and sends the user to an in-app
        /// error page on the third.
        /// </summary>
        private void browser_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            // One more browser failure
            browserFailuresCount++;

            // Mark event as Handled
            e.Handled = true;

            // A server error page is left as it is
            WebBrowserNavigationException navigationException = e.Exception as WebBrowserNavigationException;
            // The failure is counted before this check, so server errors still add to the count.
            if (navigationException != null && navigationException.StatusCode == HttpStatusCode.InternalServerError)
                return;

            // For example, two failures retry the start page and the third leaves for the error
            // page; a successful browser_Navigated sets the count back to 0.
            if (browserFailuresCount >= 3)
            {
                // Handle third fail: move user to a friendly embedded error page
                AppShell.GetInstance().NavigateTo(new Uri(StringResolver.LookupString(-1662088582), UriKind.RelativeOrAbsolute), true);
                return;
            }

            NavigateBrowser(BackendClient.GetBackendUri() + StringResolver.LookupString(-1662091059));
        }

        /// <summary>
        /// Records where the browser arrived so that ReloadPage and the resume logic can go back
        /// there.
        /// </summary>
        private void browser_Navigated(object sender, NavigationEventArgs e)
        {
            // Relative URIs are ignored, including the reset of the failure count.
            if (!e.Uri.IsAbsoluteUri)
                return;

            string requestUriString = e.Uri.AbsoluteUri;

            // Reset failure count
            browserFailuresCount = 0;

            // Only new navigations are stored; back, forward and refresh are not.
            if (NavigationMode.New == e.NavigationMode)
            {
                // Save uri
                string requestUriStringToStore = requestUriString;
                if (requestUriStringToStore.Contains("?"))
                {
                    // Everything from the first "?" on is dropped, so ".../shop?item=4" is stored
                    // as ".../shop".
                    requestUriStringToStore = requestUriStringToStore.Substring(0, requestUriStringToStore.IndexOf('?'));
                }
                BrowserDetector.GetInstance().Detect(requestUriStringToStore);
            }
        }

        /// <summary>
        /// Ends a load by fading the browser in and stopping the progress timer.
        /// </summary>
        private void browser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            FadeInBrowser();
            HideLoadingIndicator();
        }

        /// <summary>
        /// Receives messages that the page's script sends to the app.
        /// </summary>
        private void browser_ScriptNotify(object sender, NotifyEventArgs e)
        {
            RefreshButtonsFromScriptNotify(e.Value);
        }

        private void RefreshButtonsFromScriptNotify(string args)
        {
            // Page script sends "?name=value&name=value"; each pair sets visibility, an enabled
            // state, a badge count or the selected button.
            string[] queryParams = args.TrimStart(new char[] { '?' }).Split(new char[] { '&' });
            foreach (string param in queryParams)
            {
                string[] paramComponents = param.Split(new char[] { '=' });
                // A pair without "=" (an empty message or a trailing "&" among them) is skipped; a
                // count that is not a number throws in Convert.ToInt32.
                if (paramComponents.Length < 2)
                    continue;
                // Only the part after the first "=" is used, and it stops at any second "=":
                // "a=b=c" gives value "b".
                string paramName = paramComponents[0];
                string paramValue = paramComponents[1];

                // Names are compared exactly and any name not matched below is ignored.
                if (paramName == StringResolver.LookupString(-1662090033))
                {
                    // Visible only when the value equals the looked-up string; any other value
                    // hides the menu, and the enabled flags below work the same way.
                    buttonsManager.SetVisible(paramValue == StringResolver.LookupString(-1662090041));
                }
                else if (paramName == StringResolver.LookupString(-1662090049))
                {
                    buttonsManager.SetButtonEnabled(firstMenuButton, paramValue == StringResolver.LookupString(-1662090041));
                }
                else if (paramName == StringResolver.LookupString(-1662090058))
                {
                    buttonsManager.SetButtonEnabled(secondMenuButton, paramValue == StringResolver.LookupString(-1662090041));
                }
                else if (paramName == StringResolver.LookupString(-1662090067))
                {
                    buttonsManager.SetButtonEnabled(thirdMenuButton, paramValue == StringResolver.LookupString(-1662090041));
                }
                else if (paramName == StringResolver.LookupString(-1662090076))
                {
                    buttonsManager.SetButtonEnabled(fourthMenuButton, paramValue == StringResolver.LookupString(-1662090041));
                }
                else if (paramName == StringResolver.LookupString(-1662090085))
                {
                    buttonsManager.SetButtonEnabled(fifthMenuButton, paramValue == StringResolver.LookupString(-1662090041));
                }
                else if (paramName == StringResolver.LookupString(-1662090094))
                {
                    // The counts replace each button's badge number.
                    firstMenuButton.Count = Convert.ToInt32(paramValue);
                }
                else if (paramName == StringResolver.LookupString(-1662090107))
                {
                    secondMenuButton.Count = Convert.ToInt32(paramValue);
                }
                else if (paramName == StringResolver.LookupString(-1662089352))
                {
                    thirdMenuButton.Count = Convert.ToInt32(paramValue);
                }
                else if (paramName == StringResolver.LookupString(-1662089365))
                {
                    fourthMenuButton.Count = Convert.ToInt32(paramValue);
                }
                else if (paramName == StringResolver.LookupString(-1662089378))
                {
                    fifthMenuButton.Count = Convert.ToInt32(paramValue);
                }
                else if (paramName == StringResolver.LookupString(-1662089391))
                {
                    // The index in the message is 1-based, so a value of 1 selects index 0.
                    buttonsManager.SelectButtonByIndex(Convert.ToInt32(paramValue) - 1);
                }
            }
        }

        /// <summary>
        /// Passes the text and the owning page to the tick handler through a state object; the
        /// Timer's own state argument stays null because the callback is bound to that object.
        /// </summary>
        private void StartProgressTimer(string indicatorText)
        {
            ProgressTimerState timerState = new ProgressTimerState();
            timerState.IndicatorText = indicatorText;
            timerState.Owner = this;
            // A timer of an earlier navigation that has not fired yet is stopped first.
            if (progressTimer != null)
                progressTimer.Dispose();
            // Due in 1000 ms with an infinite period, so it ticks at most once.
            progressTimer = new Timer(timerState.OnTick, null, 1000, Timeout.Infinite);
        }

        /// <summary>
        /// Stops the pending timer and hides the indicator, whether the indicator was shown for a
        /// load or for a lost network.
        /// </summary>
        private void HideLoadingIndicator()
        {
            if (progressTimer != null)
            {
                // Stop the progress timer
                progressTimer.Dispose();
                // Hide the progress indicator
                phoneIndicator.IsVisible = false;
            }
        }

        private void FadeInBrowser()
        {
            // Skipped when the browser is already fully opaque.
            if (browser.Opacity < 1.0)
            {
                animationStoryboard.Begin();
            }
        }

        private void HideBrowser()
        {
            // HideBrowser and FadeInBrowser set the opacity back and forth around each navigation.
            if (browser.Opacity > 0.0)
            {
                browser.Opacity = 0.0;
            }
        }

        private sealed partial class UriChangeState
        {
            /// <summary>
            /// Absolute URI of the push channel, compared with the cached value before Submit runs.
            /// </summary>
            public string CurrentUri;
        }

        private sealed partial class PurchaseSuccessState
        {
            /// <summary>
            /// Purchase details copied from PurchaseSuccessCallback for Report on the UI thread.
            /// </summary>
            public string ProductId;
            public string TransactionId;
        }

        private sealed partial class PurchaseFailureState
        {
            /// <summary>
            /// Failure details copied from PurchaseFailureCallback for Report on the UI thread.
            /// </summary>
            public ResultType ResultType;
            public string ErrorMessage;
            public string FailedProductId;
        }

        private sealed partial class ProgressTimerState
        {
            /// <summary>
            /// Lets the timer callback reach the page whose indicator it controls.
            /// </summary>
            public BrowserPage Owner;
            /// <summary>
            /// Text for the indicator; empty for ordinary page loads.
            /// </summary>
            public string IndicatorText;
        }
    }
}
