/*
 * A page whose own behaviour is limited to the sandbox logo on load and a progress bar.
 * ShowProgressBar reveals the bar, and OnNavigatingFrom collapses it before the page is left.
 * ResponseCallback ignores every response.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using FensaTec.Navigation;
using System.Windows.Navigation;


namespace FensaTec.UI
{
    public partial class PurchaseHistory : PhoneApplicationPage, IFensaTecUI
    {
        public PurchaseHistory()
        {
            InitializeComponent();
        }

        #region IFensaTecUI Members

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            Utils.ShowSandboxLogo(this.sandboxLogo);
        }

        public void ResponseCallback(ResultType resultType, string responseString)
        {

        }

        public void ShowProgressBar()
        {
            this.ProgressBar.Visibility = Visibility.Visible;
        }
        #endregion

        #region Overrides of Page

        /// <summary>
        /// Called just before the page stops being the active page.
        /// </summary>
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Collapsing the bar before leaving means a later return to this page does not show a
            // leftover progress state.
            if (this.ProgressBar.Visibility == Visibility.Visible)
            {
                this.ProgressBar.Visibility = Visibility.Collapsed;
            }

            base.OnNavigatingFrom(e);
        }

        #endregion

    }
}
