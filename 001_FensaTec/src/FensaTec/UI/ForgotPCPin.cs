using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using FensaTec.Resources;

namespace FensaTec.UI
{
    /// <summary>
    /// This screen shows the parent email used for parental control.       
    /// </summary>
    internal sealed class ForgotPCPin : ChildWindow
    {
        #region Local Properties       

        /// <summary>
        /// The progress indicator shown while a request is running.
        /// </summary>
        internal PerformanceProgressBar ProgressBar;

        /// <summary>
        /// The logo shown in the sandbox environment.
        /// </summary>
        internal SandboxLogo SandboxIndicator;

        /// <summary>
        /// The heading of the screen.
        /// </summary>
        internal TextBlock TitleText;

        /// <summary>
        /// The panel holding the content.
        /// </summary>
        internal StackPanel ContentPanel;

        /// <summary>
        /// The hint text.
        /// </summary>
        internal TextBlock PinHint;

        /// <summary>
        /// The parent email text.
        /// </summary>
        internal TextBlock EmailText;

        /// <summary>
        /// Indicates whether the layout has been loaded.
        /// </summary>
        private bool contentLoaded;

        /// <summary>
        /// Holds the pending value; the email shown on screen is read from the parent user instead.
        /// </summary>
        private string emailAddress;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ForgotPCPin class.
        /// Initializes local variables and components on the screen.
        /// </summary>
        internal ForgotPCPin()
        {
            // Named elements must be found before the sandbox check and before the request,
            // because the request's callbacks use ProgressBar and EmailText.
            this.InitializeComponents();

            if (FensaTecAPI.Environment == Environment.SANDBOX.ToString())
            {
                this.SandboxIndicator.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.SandboxIndicator.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Request the parent email used
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint23, new Dictionary<string, string>(), ParentEmailCompleted, client_UploadProgressChanged);

        }
        #endregion

        #region Properties       

        /// <summary>
        /// Loads the layout of the screen and finds its named elements.
        /// </summary>
        public void InitializeComponents()
        {
            // Repeated calls return at once, so the layout is loaded only once per instance.
            if (contentLoaded)
            {
                return;
            }

            contentLoaded = true;

            Application.LoadComponent(this, new Uri(StringLookup.Lookup(1289528237), UriKind.Relative));

            this.ProgressBar = (PerformanceProgressBar)this.FindName(StringLookup.Lookup(1289528217));
            this.SandboxIndicator = (SandboxLogo)this.FindName(StringLookup.Lookup(1289528295));
            this.TitleText = (TextBlock)this.FindName(StringLookup.Lookup(1289528267));
            this.ContentPanel = (StackPanel)this.FindName(StringLookup.Lookup(1289528263));
            this.PinHint = (TextBlock)this.FindName(StringLookup.Lookup(1289528105));
            this.EmailText = (TextBlock)this.FindName(StringLookup.Lookup(1289528120));
        }

        /// <summary>
        /// Gets the pending value.
        /// </summary>
        internal string GetPendingValue()
        {
            return emailAddress;
        }

        /// <summary>
        /// Sets the pending value.
        /// </summary>
        internal void SetPendingValue(string value)
        {
            emailAddress = value;
        }


        void client_UploadProgressChanged(Object sender, UploadProgressChangedEventArgs e)
        {
            // Make Progress Indicator visible
            ProgressBar.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Handles the email lookup. On success the text comes from the shared parent user, which
        /// is expected to be updated when HandleUploadCompleted processes the response.
        /// </summary>
        void ParentEmailCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            // Make Progress Indicator invisible
            ProgressBar.Visibility = System.Windows.Visibility.Collapsed;

            if (e.Error == null)
            {
                bool ResponseSuccessful = ServiceHelper.HandleUploadCompleted(e);

                if (ResponseSuccessful)
                {
                    EmailText.Text = FensaTecAPI.GetSharedInstance().ParentUser.Email;
                }
                else
                {
                    base.Close();

                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
            else
            {
                // A cancelled lookup is sent again with the same empty parameters; any other error
                // closes the window and shows a connection message on the client page.
                if (e.Cancelled)
                {
                    // When Cancelled is True, Result is always null
                    ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint23, new Dictionary<string, string>(), ParentEmailCompleted, client_UploadProgressChanged);
                }
                else
                {
                    base.Close();

                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
        }
        #endregion
    }
}
