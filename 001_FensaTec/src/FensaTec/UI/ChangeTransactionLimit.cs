using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using FensaTec.Resources;
using FensaTec.Model;
using FensaTec.Controls;

namespace FensaTec.UI
{
    /// <summary>
    /// This screen allows the user to change their monthly transaction limit       
    /// </summary>
    internal sealed class ChangeTransactionLimit : ChildWindow, IStatusChecker, IFocusTracker
    {
        #region Local Properties

        /// <summary>
        /// The ApplicationBar.
        /// </summary>
        private ApplicationBar changeTransactionLimitBar;

        /// <summary>
        /// The ApplicationBar's Next Button.
        /// </summary>
        private ApplicationBarIconButton nextButton = null;

        /// <summary>
        /// The ApplicationBar's Previous Button.
        /// </summary>
        private ApplicationBarIconButton previousButton = null;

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
        /// The panel holding the form.
        /// </summary>
        internal StackPanel ContentPanel;

        /// <summary>
        /// The heading of the password box.
        /// </summary>
        internal TextBlock PinHint;

        /// <summary>
        /// The parent password box.
        /// </summary>
        internal PasswordBox OldPinBox;

        /// <summary>
        /// The status text.
        /// </summary>
        internal TextBlock StatusText;

        /// <summary>
        /// The picker of the monthly spending limit.
        /// </summary>
        internal Controls.ListPicker AmountPicker;

        /// <summary>
        /// Indicates whether the layout has been loaded.
        /// </summary>
        private bool contentLoaded;

        /// <summary>
        /// The pending value.
        /// </summary>
        private string pendingValue;

        /// <summary>
        /// Indicates whether the password box has focus.
        /// </summary>
        private bool pinFocused;

        /// <summary>
        /// Indicates whether a limit change has been submitted.
        /// </summary>
        private bool submitting;

        /// <summary>
        /// The form data.
        /// </summary>
        private Dictionary<string, string> requestParams = new Dictionary<string, string>();

        /// <summary>
        /// The monthly spending limits.
        /// </summary>
        private string[] monthlyLimits = new string[]
        {
            "None",
            StringLookup.Lookup(1289520288),
            StringLookup.Lookup(1289520315),
            StringLookup.Lookup(1289520306),
            StringLookup.Lookup(1289520269),
            StringLookup.Lookup(1289520260),
            StringLookup.Lookup(1289528384),
            StringLookup.Lookup(1289530164),
            StringLookup.Lookup(1289530126),
            StringLookup.Lookup(1289530180),
            StringLookup.Lookup(1289530044)
        };
              
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ChangeTransactionLimit class.
        /// Initializes local variables and components on the screen.
        /// </summary>
        internal ChangeTransactionLimit()
        {
            // The layout must be loaded before anything else here, because every named element
            // used below, including SandboxIndicator, is only assigned by InitializeComponents.
            this.InitializeComponents();

            // The environment is compared as a string, so the logo only shows when
            // FensaTecAPI.Environment returns exactly the text of Environment.SANDBOX.
            if (FensaTecAPI.Environment == Environment.SANDBOX.ToString())
            {
                this.SandboxIndicator.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.SandboxIndicator.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The bar is built once per instance, and OnOpened relies on nextButton and
            // previousButton already existing when it relabels them.
            this.CreateApplicationBar();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the pending value.
        /// </summary>
        /// <value>Gets the pending value.</value>
        internal string GetPendingValue()
        {
            return pendingValue;
        }

        /// <summary>
        /// Sets the pending value.
        /// </summary>
        /// <param name="value">The pending value.</param>
        internal void SetPendingValue(string value)
        {
            pendingValue = value;
        }

        /// <summary>
        /// Gets whether a limit change has been submitted.
        /// </summary>
        /// <value>Gets whether a limit change has been submitted.</value>
        public bool IsSubmitting()
        {
            return submitting;
        }

        /// <summary>
        /// Sets whether a limit change has been submitted.       
        /// </summary>
        /// <param name="value">Whether a limit change has been submitted.</param>
        public void SetSubmitting(bool value)
        {
            submitting = value;
        }

        /// <summary>
        /// Gets whether the password box has focus.
        /// </summary>
        /// <value>Gets whether the password box has focus.</value>
        public bool IsPinFocused()
        {
            return pinFocused;
        }

        /// <summary>
        /// Sets whether the password box has focus.        
        /// </summary>
        /// <param name="value">Whether the password box has focus.</param>
        public void SetPinFocused(bool value)
        {
            pinFocused = value;
        }

        /// <summary>
        /// When a child page is opened.
        /// </summary>
        protected override void OnOpened()
        {
            // The source list is rebuilt on every open, so any earlier selection in the picker is
            // not kept between openings.
            this.AmountPicker.ItemsSource = ToStringList(this.monthlyLimits);

            // A parent user with a non-empty email is treated as already set up and must confirm
            // with the parent password; otherwise the screen acts as a step in the setup flow and
            // no password is asked for.
            User user = FensaTecAPI.GetSharedInstance().ParentUser;

            if (user.Email != null && user.Email != string.Empty)
            {
                this.TitleText.Text = GeneralResources.FensaTec_Change_Transaction_Limit_Heading1;
                this.OldPinBox.Visibility = System.Windows.Visibility.Visible;
                this.PinHint.Visibility = System.Windows.Visibility.Visible;
                this.nextButton.Text = GeneralResources.Fensatec_Button_TransactionLimit;
                this.previousButton.Text = GeneralResources.FensaTec_Button_Cancel;
            }
            else
            {
                this.TitleText.Text = GeneralResources.FensaTec_Button_PC_Step3_Text;
                this.OldPinBox.Visibility = System.Windows.Visibility.Collapsed;
                this.PinHint.Visibility = System.Windows.Visibility.Collapsed;
                this.nextButton.Text = GeneralResources.FensaTec_Button_PC_Final_Text;
                this.previousButton.Text = GeneralResources.Fensatec_Button_Back;
            }

            // Only a Child Window on the window stack sets the ApplicationBar.            
            if (FensaTecAPI.GetSharedInstance().windowStack.Contains(this))
            {
                ((PhoneApplicationPage)FensaTecAPI.Client).ApplicationBar = changeTransactionLimitBar;
            }            
                        
            // The password box is cleared on each open so that a password typed on an earlier
            // visit is never resent.
            this.OldPinBox.Password = string.Empty;

            // The base call comes last so the titles, buttons and bar are in place before the
            // window is shown.
            base.OnOpened();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the bar with Back first and Next second, which sets their order on screen, and
        /// leaves the menu off.
        /// </summary>
        private void CreateApplicationBar()
        {
            this.changeTransactionLimitBar = new ApplicationBar();

            this.changeTransactionLimitBar.IsMenuEnabled = false;

            this.changeTransactionLimitBar.IsVisible = true;

            this.nextButton = new ApplicationBarIconButton
            {
                IconUri = new Uri("/Images/appbar.next.png", UriKind.Relative),

                IsEnabled = true,

                Text = GeneralResources.Fensatec_Button_Next
            };

            this.previousButton = new ApplicationBarIconButton
            {
                IconUri = new Uri("/Images/appbar.back.png", UriKind.Relative),

                IsEnabled = true,

                Text = GeneralResources.Fensatec_Button_Back
            };
          
            this.nextButton.Click += Done_Click;
            this.previousButton.Click += Back_Click;

            this.changeTransactionLimitBar.Buttons.Add(this.previousButton);
            this.changeTransactionLimitBar.Buttons.Add(this.nextButton);
        }

        /// <summary>
        /// Converts a string array to a List of string
        /// </summary>
        /// <param name="numbers"></param>
        /// <returns></returns>
        private List<string> ToStringList(string[] numbers)
        {
            // Turns every entry except "None" into a dollar amount, for example "5" becomes "$5";
            // GetMonthlyTransactionAmount depends on this exact format.
            List<string> numbersInStringList;

            try
            {
                numbersInStringList = new List<string>();

                foreach (string s in numbers)
                {
                    if (s != "None")
                    {
                        numbersInStringList.Add("$" + s);
                    }
                    else
                    {
                        numbersInStringList.Add(s);
                    }
                }
                return numbersInStringList;
            }
            catch (Exception)
            {
                // Any failure, such as a null array, gives a null list, which leaves the picker
                // with no items.
                return null;
            }
        }

        /// <summary>
        /// Returns the chosen limit in cents, or 0 for "None". For example "$25" loses its first
        /// character to become "25", and 25 * 100 gives 2500.
        /// </summary>
        private int GetMonthlyTransactionAmount()
        {
            int MonthlySpendingLimit = 0;

            if (AmountPicker.SelectedItem.ToString().Contains("None"))
            {
                MonthlySpendingLimit = 0;
            }
            else
            {
                // Remove(0, 1) only works because ToStringList always puts a single "$" in front;
                // a different prefix or a non-numeric entry makes Convert.ToInt32 throw.
                string OriginalMSLimit = AmountPicker.SelectedItem.ToString().Remove(0, 1);

                MonthlySpendingLimit = Convert.ToInt32(OriginalMSLimit) * 100;
            }

            return MonthlySpendingLimit;
        }

        /// <summary>
        /// Sends the chosen monthly limit to the server.
        /// </summary>
        private void SubmitLimit()
        {
            // Focus is dropped first so the keyboard closes before the request starts.
            ClearInputFocus();

            // The submitting flag is set before any check, so even when the password is empty,
            // OnClosing will later go to the parental control screen instead of the recovery email
            // screen.
            SetSubmitting(true);

            User user = FensaTecAPI.GetSharedInstance().ParentUser;

            if (user.Email != null && user.Email != string.Empty)
            {
                if (OldPinBox.Password != string.Empty)
                {
                    int MSLimit = GetMonthlyTransactionAmount();

                    // Populate the params of the REST request we are going to send to the server.
                    requestParams = new Dictionary<string, string>
                    {
                        { "ParentPassword"      , OldPinBox.Password },
                        { "TransactionAmountPerMonth"   , MSLimit.ToString() },
                        { "LanguageCode"        , "en-US" }
                    };

                    // The parent password is sent only when it is not empty; the limit goes in
                    // cents as a string.
                    ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint28, requestParams, LimitChangeCompleted, client_UploadProgressChanged);
                }
                else
                {
                    MessageBox.Show(FensaTec.Resources.GeneralResources.FensaTec_ERROR_InvalidPin_Text);
                }
            }
            else
            {
                // During setup the limit is stored on the shared ParentalControl first, so the
                // request sends the email, PIN and limit that setup has collected.
                int MSLimit = GetMonthlyTransactionAmount();

                ParentalControl.GetInstance().TransactionAmountPerMonth = MSLimit;

                // Populate the params of the REST request we are going to send to the server.
                requestParams = new Dictionary<string, string>
                {
                    { "ParentEmail"     , ParentalControl.GetInstance().ParentEmail },
                    { "PIN"             , ParentalControl.GetInstance().PIN.ToString() },
                    { "TransactionAmountPerMonth"   , ParentalControl.GetInstance().TransactionAmountPerMonth.ToString() },
                    { "LanguageCode"    , "en-US" }
                };

                ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint28, requestParams, LimitChangeCompleted, client_UploadProgressChanged);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handler for when the Back button is clicked (In the ApplicationBar).
        /// Closes the screen.
        /// </summary>
        /// <param name="sender">The source object.</param>
        /// <param name="e">Contains the event data.</param>
        private void Back_Click(object sender, EventArgs e)
        {
            // Can't call do anything until we close the keyboard
            if (HasFocusedInput())
            {
                // Close keyboard
                ClearInputFocus();
                // A first Back press only closes the keyboard, so the screen is not closed while
                // the user is still typing.
                return;
            }
            // If our com picker is open, then we will close it
            if (IsListExpanded())
            {
                // We force closed the ComPicker
                CollapseList();
                // A second case where Back only closes the open picker list, leaving the screen
                // open.
                return;
            }

            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
        }

        /// <summary>
        /// Handler for when the Done button is clicked (In the ApplicationBar).
        /// Submits the new monthly limit.
        /// </summary>
        /// <param name="sender">The source object.</param>
        /// <param name="e">Contains the event data.</param>
        private void Done_Click(object sender, EventArgs e)
        {
            // Next and Done both submit directly; the keyboard Enter handler uses the same path.
            SubmitLimit();
        }


        void client_UploadProgressChanged(Object sender, UploadProgressChangedEventArgs e)
        {
            // Make Progress Indicator visible
            ProgressBar.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Handles the response to the limit change, including automatic retries.
        /// </summary>
        void LimitChangeCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            // Make Progress Indicator invisible
            ProgressBar.Visibility = System.Windows.Visibility.Collapsed;

            if (e.Error == null)
            {
                bool ResponseSuccessful = ServiceHelper.HandleUploadCompleted(e);

                if (ResponseSuccessful)
                {
                    // Close up FensaTec and go back to app screen
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);

                    // After a successful change the screen closes and the parental control status
                    // is fetched again, so the dashboard shown in ParentalStatusCompleted
                    // reflects the new state.
                    ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint27, new Dictionary<string, string>(), ParentalStatusCompleted, client_UploadProgressChanged);
                }
                else
                {   // Close up FensaTec and go back to app screen
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);

                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
            else
            {
                // A cancelled request is sent again with the same requestParams, so those params
                // must not be changed while a request is outstanding.
                if (e.Cancelled)
                {
                    // When Cancelled is True, Result is always null
                    ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint28, requestParams, LimitChangeCompleted, client_UploadProgressChanged);
                }
                else
                {
                    // Close up FensaTec and go back to app screen
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);

                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
        }

        /// <summary>
        /// Handles the reloaded parental control status. On success it copies the email and status
        /// into the parent user and opens the dashboard.
        /// </summary>
        void ParentalStatusCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                bool ResponseSuccessful = ServiceHelper.HandleUploadCompleted(e);

                if (ResponseSuccessful)
                {
                    ParentalControl NewPC = ResponseParser.ParseParentalControl(e.Result);

                    // If parsing gives null, the cached email and status stay unchanged but the
                    // dashboard still opens.
                    if (NewPC != null)
                    {
                        FensaTecAPI.GetSharedInstance().ParentUser.Email = NewPC.ParentEmail;

                        FensaTecAPI.GetSharedInstance().ParentUser.Status = NewPC.Status.ToString();
                    }

                    DashboardHolder.GetInstance(null).Show();
                }
            }
            else
            {
                if (e.Cancelled)
                {
                    // When Cancelled is True, Result is always null
                    ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint27, new Dictionary<string, string>(), ParentalStatusCompleted, null);
                }
                else
                {
                    // Close up FensaTec and go back to app screen
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);

                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.INFO, GeneralResources.FensaTec_ERROR_Connection);
                }
            }
        }

        private void selectedAmountTextBox_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
        }

        private void listPicker1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handler for when the page is closing. 
        /// </summary>
        /// <param name="e">Contains the event data.</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {

            ((PhoneApplicationPage)FensaTecAPI.Client).ApplicationBar = null;

            // When the user leaves without submitting, a hidden password box means setup is in
            // progress, so the flow goes back to the recovery email step; in every other case the
            // parental control screen follows.
            if (!IsSubmitting())
            {
                if (this.OldPinBox.Visibility == Visibility.Collapsed)
                {   // Show recovery email screen
                    RecoveryEmailWindowProvider.ShowRecoveryEmail().Show();
                }
                else
                {
                    // Show Parent Control screen
                    DashboardHolder.GetInstance(null).Show();
                }

            }
            else
            {
                // Show Parent Control screen
                DashboardHolder.GetInstance(null).Show();
            }

            // The flag is reset here so the next opening of this instance starts out not
            // submitting.
            SetSubmitting(false);

            base.OnClosing(e);
        }

        /// <summary>
        /// Event that is fired when the screen is loaded.
        /// </summary>
        /// <param name="sender">The source object.</param>
        /// <param name="e">Contains the event data.</param>
        private void ChildWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Enter is matched both by Key and by platform key code 10, because the on-screen keyboard
        /// may report either one.
        /// </summary>
        private void oldPinPasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Submission can be done by pressing the enter key or the Done key
            if (Key.Enter == e.Key || 10 == e.PlatformKeyCode)
            {
                SubmitLimit();
            }
        }

        public bool HasFocusedInput()
        {
            return IsPinFocused();
        }

        /// <summary>
        /// Moving focus to the window takes it off the password box, and the flag is cleared
        /// directly in case LostFocus does not run.
        /// </summary>
        public void ClearInputFocus()
        {
            // Put focus on form so that the Password Box Loses Its Focus
            base.Focus();
            SetPinFocused(false);
        }

        private void oldPinPasswordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            SetPinFocused(true);
        }

        private void oldPinPasswordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            SetPinFocused(false);
        }

        /// <summary>
        /// Returns true while the picker is expanded, meaning any mode other than Normal.
        /// </summary>
        public bool IsListExpanded()
        {
            return AmountPicker.ListPickerMode != Controls.ListPickerMode.Normal;
        }

        /// <summary>
        /// Forces the ListPicker to Normal position
        /// </summary>
        public bool CollapseList()
        {
            // Always returns true; the method exists to push the picker back to Normal so its list
            // closes.
            AmountPicker.ListPickerMode = Controls.ListPickerMode.Normal;

            return true;
        }

        /// <summary>
        /// Loads the layout of the screen and finds its named elements.
        /// </summary>
        public void InitializeComponents()
        {
            // This guard makes repeated calls do nothing, so the fields are resolved only once.
            if (contentLoaded)
            {
                return;
            }

            contentLoaded = true;

            Application.LoadComponent(this, new Uri(StringLookup.Lookup(1289520328), UriKind.Relative));

            this.ProgressBar = (PerformanceProgressBar)this.FindName(StringLookup.Lookup(1289528217));
            this.SandboxIndicator = (SandboxLogo)this.FindName(StringLookup.Lookup(1289528295));
            this.TitleText = (TextBlock)this.FindName(StringLookup.Lookup(1289528267));
            this.ContentPanel = (StackPanel)this.FindName(StringLookup.Lookup(1289528263));
            this.PinHint = (TextBlock)this.FindName(StringLookup.Lookup(1289528105));
            this.OldPinBox = (PasswordBox)this.FindName(StringLookup.Lookup(1289529290));
            this.StatusText = (TextBlock)this.FindName(StringLookup.Lookup(1289528166));
            this.AmountPicker = (Controls.ListPicker)this.FindName(StringLookup.Lookup(1289520176));
        }
    }
}
