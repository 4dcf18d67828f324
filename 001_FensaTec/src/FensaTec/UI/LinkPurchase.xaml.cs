using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using FensaTec.Resources;

namespace FensaTec.UI
{
    sealed partial class LinkPurchase : ChildWindow
    {
        #region Member Variables
        private ApplicationBar linkPurchasePageAppBar;
        private string linkedEmail;
        private ChildWindow parentPage;
        #endregion

        #region Constructor
        /// <summary>
        /// Without a parent no app bar is built, so OnOpened gives the page a null app bar.
        /// </summary>
        internal LinkPurchase()
        {
            InitializeComponent();
            ShowSandboxLogo();
        }

        internal LinkPurchase(ChildWindow parent)
        {
            InitializeComponent();
            this.parentPage = parent;
            ShowSandboxLogo();

            CreateLinkPurchaseAppBar();
        }
        #endregion

        #region Member Variable Getters and Setters
        internal string GetLinkedEmail()
        {
            return this.linkedEmail;
        }

        internal void SetLinkedEmail(string linkedEmail)
        {
            this.linkedEmail = linkedEmail;
        }

        internal ChildWindow GetParentWindow()
        {
            return this.parentPage;
        }

        internal void SetParentWindow(ChildWindow page)
        {
            this.parentPage = page;
        }
        #endregion

        #region Page Event Handlers
        private void ShowSandboxLogo()
        {
            if (FensaTecAPI.Environment == Environment.SANDBOX.ToString())
            {
                this.sandboxLogo.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.sandboxLogo.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Like the login dialog, the page app bar is set only when this window is on the shared
        /// window stack.
        /// </summary>
        protected override void OnOpened()
        {
            if (FensaTecAPI.GetSharedInstance().windowStack.Contains(this))
            {
                ((PhoneApplicationPage)(FensaTecAPI.Client)).ApplicationBar = linkPurchasePageAppBar;
            }
            base.OnOpened();
        }

        /// <summary>
        /// Code for creating the customized application bar for the link purchase page.
        /// </summary>
        private void CreateLinkPurchaseAppBar()
        {
            //create the application bar for this page
            linkPurchasePageAppBar = new ApplicationBar();
            linkPurchasePageAppBar.IsMenuEnabled = false;
            linkPurchasePageAppBar.IsVisible = true;

            ApplicationBarIconButton appBarTryAgainButton = new ApplicationBarIconButton
            {
                IconUri = new Uri("Images/appbar.FensaTec.appbarButton.rest.png", UriKind.Relative),
                IsEnabled = true,
                Text = GeneralResources.Fensatec_Button_OK
            };

            ApplicationBarIconButton appBarCancelButton = new ApplicationBarIconButton
            {
                IconUri = new Uri("Images/appbar.FensaTec.cancel.rest.png", UriKind.Relative),
                IsEnabled = true,
                Text = GeneralResources.FensaTec_Button_Cancel
            };

            appBarTryAgainButton.Click += new EventHandler(appBarTryAgainButton_Click);
            appBarCancelButton.Click += new EventHandler(appBarCancelButton_Click);

            linkPurchasePageAppBar.Buttons.Add(appBarCancelButton);
            linkPurchasePageAppBar.Buttons.Add(appBarTryAgainButton);
        }

        /// <summary>
        /// Cancel still reports the link result text, the same as a successful link.
        /// </summary>
        private void appBarCancelButton_Click(object sender, EventArgs e)
        {
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.OK, GeneralResources.FensaTec_Link_Purchase_Result_Text);
        }

        /// <summary>
        /// Try again closes this window before opening a fresh login in purchase-screen mode, so a
        /// successful sign-in links the purchase.
        /// </summary>
        private void appBarTryAgainButton_Click(object sender, EventArgs e)
        {
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            GoogleLogin popup = GoogleLoginWindowProvider.ShowGoogleLogin(this, DialogKind.LOGIN_FROM_PURCHASE_SCREEN);
            popup.Show();
        }
        #endregion

        #region Ok Button Actions
        private void okButton_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region Cancel Button Actions
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.OK, GeneralResources.FensaTec_Purchase_Success_Text);
        }
        #endregion
    }
}
