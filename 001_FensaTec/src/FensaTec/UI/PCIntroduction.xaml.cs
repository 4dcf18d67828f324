using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;


using FensaTec.Navigation;
using System.Windows.Navigation;
using FensaTec.Model;

namespace FensaTec.UI
{
    public partial class PCIntroduction : PhoneApplicationPage, IFensaTecUI
    {
        public PCIntroduction()
        {
            InitializeComponent();

            
        }

        /// <summary>
        /// Handles the Click event of the cancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // pressing this button goes back in history (whatever happened before coming here)
            if (NavigationService.CanGoBack)
            {
                // When there is no back entry, the button does nothing.
                NavigationService.GoBack();
            }

        }

        /// <summary>
        /// Handles the Click event of the setPinButton control.
        /// Sets the PIN by redirecting to the correct screen.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void setPinButton_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // The app id is sent as an empty string.
            parameters[CommonConstants.APP_ID] = String.Empty;
            Navigator.GetInstance().GoToNextScreen(this, parameters );
        }

        #region IFensaTecUI Members

        public void ResponseCallback(ResultType resultType, string responseString)
        {
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The sandbox logo is set on Loaded, not in the constructor, because the visual tree
            // is ready by then.
            Utils.ShowSandboxLogo(this.sandboxLogo);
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
            // The progress bar is collapsed before leaving, so a page brought back from the back
            // stack does not still show it.
            if (this.ProgressBar.Visibility == Visibility.Visible)
            {
                this.ProgressBar.Visibility = Visibility.Collapsed;
            }

            base.OnNavigatingFrom(e);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
        }

        #endregion

    }
}
