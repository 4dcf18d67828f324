/*
 * A waiting page that, on its first arrival, asks ControlEngine to load product data for the
 * request type in the query string and starts a one-second DispatcherTimer. Once the page has been
 * navigated away from, a later arrival on the same instance goes straight back instead of loading
 * again. ResponseCallback hides the progress bar and starts a second product-data load from
 * FensaTecAPI's URL and parameters.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using FensaTec.Resources;
using FensaTec.UI;
using System.IO.IsolatedStorage;
using FensaTec.Model;
using System.Windows.Threading;


namespace FensaTec.UI
{
    public partial class LoadingPage : PhoneApplicationPage, IFensaTecUI
    {
        private DispatcherTimer timer;
        /// <summary>
        /// Set in OnNavigatedFrom; true means this instance has already been left once.
        /// </summary>
        private bool IsCallBackOnce;

        public LoadingPage()
        {
            InitializeComponent();
        }

        #region IFensaTecUI members
        public void ResponseCallback(ResultType resultType, string responseString)
        {
            this.progressBar1.Visibility = Visibility.Collapsed;
            // This runs for every result type, before the switch, so even errors trigger the
            // second load; only a server error then closes the page.
            ControlEngine.GetInstance().InitProductData(FensaTecAPI.GetURL(), FensaTecAPI.GetParameters());
            switch (resultType)
            {
                case (ResultType.CLIENT_ERROR):
                    break;
                case (ResultType.SERVER_ERROR):
                    ControlEngine.GetInstance().CloseActiveUI(this);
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
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
        }
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {         
            base.OnNavigatedTo(e);
            
            // Returning to a page that already ran its load goes back, if history allows, so the
            // load is not repeated.
            if (IsCallBackOnce)
            {
                if (this.NavigationService.CanGoBack)
                {                      
                    this.NavigationService.GoBack();
                }    
            }
            else
            {
                CheckResponseTimer();
            }
        }
        private void CheckResponseTimer()
        {
            // Nothing is loaded or timed unless RequestType is present and non-null.
            if (NavigationContext.QueryString.ContainsKey("RequestType") && NavigationContext.QueryString["RequestType"] != null)
            {
                ControlEngine.GetInstance().InitProductData(this, NavigationContext.QueryString["RequestType"]);          
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(1);
                timer.Tick += new EventHandler(timer_Tick);
                timer.Start();
                    
            }
        }
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            IsCallBackOnce = true;
        }
      
        /// <summary>
        /// The tick only stops the timer, so it fires at most once per start.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                timer.Stop();
            }
            catch (Exception)
            {
            }
        }
    }
}
