/*
 * Page that shows the terms of service in an embedded web browser. The browser opens
 * Constants.TermsUrl once the browser control itself has loaded, while page load only shows the
 * sandbox logo through Utils. The progress bar appears only when a caller invokes ShowProgressBar,
 * and it is collapsed again as the page is left.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace FensaTec.UI
{
    public partial class TOS : PhoneApplicationPage, IFensaTecUI
    {
        public TOS()
        {
            this.InitializeComponent();
        }

        private void webBrowser1_Loaded(object sender, RoutedEventArgs e)
        {
            // The URI must be absolute; no post data is sent, only the extra headers from
            // Constants.AdditionalHeaders.
            this.webBrowser1.Navigate(new System.Uri(Constants.TermsUrl, System.UriKind.Absolute), null, Constants.AdditionalHeaders);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            Utils.ShowSandboxLogo(sandboxLogo1);
        }


        /// <summary>
        /// Empty, so any result delivered to this page is dropped.
        /// </summary>
        public void ResponseCallback(ResultType resultType, String responseString)
        {

        }

        public void ShowProgressBar()
        {
            this.progressBar1.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Stop the progressbar when navigating away from this page
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // Collapsing here keeps a progress bar that was shown from staying visible after the
            // page is left.
            if (this.progressBar1.Visibility == System.Windows.Visibility.Visible)
                this.progressBar1.Visibility = System.Windows.Visibility.Collapsed;

            base.OnNavigatingFrom(e);

        }
    }
}
