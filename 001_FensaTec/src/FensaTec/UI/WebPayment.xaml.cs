/*
 * Hosts a web payment flow in an embedded browser and reports its outcome to the shared
 * FensaTecAPI instance. On load the page reads redirectUrl from the query string, may append an
 * encoded MPAYPAL passthrough value, picks a heading and script setting from the URL, and
 * navigates. Each finished navigation is matched against the known success, error, cancel and
 * about: URLs. A match hides the browser and calls ShowPurchaseResult with OK or CLIENT_ERROR. The
 * _back flag, set when the page is left, stops a second load when the page is shown again.
 */
using System;
using System.Windows.Navigation;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using FensaTec.Resources;
using System.Windows.Controls;
using System.Linq;
using FensaTec;
using FensaTec.UI;
using System.Windows.Ink;
using System.Net.NetworkInformation;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Tasks;
using System.Windows.Threading;



namespace FensaTec.UI
{
    public partial class WebPayment : PhoneApplicationPage, IFensaTecUI
    {
        /// <summary>
        /// False until the page is first navigated away from; after that a later Loaded hides the
        /// browser instead of starting the payment again.
        /// </summary>
        private bool _back;

        /// <summary>
        /// Simple Constructor
        /// </summary>
        public WebPayment()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When web-browser has done navigating, evalate the url
        /// check for specific outcomes:
        /// Return to caller with SUCCESS, error or back-button-clicked (user aborded transaction)
        /// </summary>
        private void webBrowser1_Navigated(object sender, NavigationEventArgs e)
        {
            try 
            { 
                // Any finished navigation hides the progress bar that webBrowser1_Navigating
                // showed.
                progressBar1.Visibility = Visibility.Collapsed;

                // Each check below is a separate if, so a URL matching several patterns reports
                // once per match. Either operator redirect counts as a successful payment, and the
                // full URL is passed on as the result text.
                if (e.Uri.AbsoluteUri.Contains(Constants.OperatorPayRedirect) || e.Uri.AbsoluteUri.Contains(Constants.OperatorInDebtPayRedirect))
                {
                    // The browser is made invisible rather than removed, so the result page is not
                    // seen while the result is shown.
                    webBrowser1.Opacity = 0;
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult(this, ResultType.OK, e.Uri.AbsoluteUri);
                }

                if (e.Uri.AbsoluteUri.Contains(Constants.ClientErrorPath))
                {
                    webBrowser1.Opacity = 0;
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult(this, ResultType.CLIENT_ERROR, e.Uri.AbsoluteUri);
                }

                // An about: URL is taken as the user pressing back, reported as a client error
                // with the ERROR_150 resource text.
                if (e.Uri.AbsoluteUri.StartsWith("about:")) // user clicked back-button
                {
                    webBrowser1.Opacity = 0;
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult(this, ResultType.CLIENT_ERROR, GeneralResources.FensaTec_ERROR_150);

                }

                // A PayPal cancel redirect is also a client error, with the PayPal-cancelled text
                // instead of the URL.
                if (e.Uri.AbsoluteUri.Contains(Constants.PayPalCancelRedirect)) // user clicked back-button
                {
                    webBrowser1.Opacity = 0;
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult(this, ResultType.CLIENT_ERROR, GeneralResources.FensaTec_ERROR_PayPal_Cancelled);
                }

            }
            catch (Exception)
            {

            }
        }


        public void ResponseCallback(ResultType resultType, string responseString)
        {

        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Utils.ShowSandboxLogo(sandboxLogo1);

                // Loaded fires again when the user returns to this page, so the _back flag decides
                // between starting the payment and only hiding the browser.
                if (!_back) // if the user presses back-button, skip loading and go directly to finishing the page
                {
                    // Without redirectUrl nothing is loaded and the page stays empty.
                    if (this.NavigationContext.QueryString.ContainsKey("redirectUrl"))
                    {
                        /*since the webbrowser-control might try to understand the referrer  from the invoking Uri, these information is destroyed (since the link is embedded in the consumer app and it is impossible to navigate back to the consumer app. The redirectUrl is explicitly rooted in the consumer app domain, so that the referrer is correct*/

                        string uri = this.NavigationContext.QueryString["redirectUrl"];




                        if (this.NavigationContext.QueryString.ContainsKey("MPAYPAL"))
                        {
                            string passthrough = this.NavigationContext.QueryString["MPAYPAL"];
                            uri += "&" + Constants.PassthroughParameter + "=" + System.Net.HttpUtility.UrlEncode(passthrough);
                            webBrowser1.IsScriptEnabled = false;
                            this.webpaymenthtmlpageheaderText.Text = GeneralResources.FensaTec_WebPay_PayPal_Heading;
                        }

                        // These host checks run after the PayPal check, so a matching host
                        // overrides its heading and turns scripting back on.
                        if (uri.Contains("http://mol.com"))
                        {
                            this.webpaymenthtmlpageheaderText.Text = GeneralResources.FensaTec_WebPay_MOL_Heading;
                            webBrowser1.IsScriptEnabled = true;
                        }

                        if (uri.Contains("http://demo.cherrycredits.com"))
                        {
                            this.webpaymenthtmlpageheaderText.Text = GeneralResources.FensaTec_WebPay_Cherry_Credits_Heading;
                            webpaymenthtmlpageheaderText.FontSize = 40;
                            webBrowser1.IsScriptEnabled = true;
                        }

                        // The navigation is asynchronous, and the handlers attached next receive
                        // its Navigating and Navigated events.
                        webBrowser1.Navigate(new System.Uri(uri, UriKind.Absolute));
                        webBrowser1.Navigating += new EventHandler<NavigatingEventArgs>(webBrowser1_Navigating);
                        webBrowser1.Navigated += new EventHandler<NavigationEventArgs>(webBrowser1_Navigated);
                    }

                }
                else
                {
                    webBrowser1.Opacity = 0;
                }

            }
            catch (InvalidOperationException ioe)
            {

            }
            catch (Exception ex)
            {

            }
        }


        private void webBrowser1_Navigating(object sender, NavigatingEventArgs e)
        {
            ShowProgressBar();
        }

        public void ShowProgressBar()
        {
            this.progressBar1.Visibility = Visibility.Visible;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {

            base.OnNavigatedTo(e);

        }

        /// <summary>
        /// Stop the progressbar when navigating away from this page
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Marks the page as left, so the next Loaded skips navigation and only hides the
            // browser.
            base.OnNavigatingFrom(e);
            if (this.progressBar1.Visibility == Visibility.Visible)
                this.progressBar1.Visibility = Visibility.Collapsed;
            _back = true;

        }
    }
}
