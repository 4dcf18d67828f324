/*
 * Implements an account and settings child window whose transaction view model is rebuilt each
 * time it loads. Two flags decide what happens on close. One is set when the window is opened from
 * SelectPayment, and the other when it hands off to another dialog. A plain close, with no
 * hand-off, reopens payment selection for the pending product. The parental-control checkbox
 * mirrors whether the shared ParentUser has an email. Checking it with no email starts an intro
 * dialog, and unchecking it with an email opens the TurnOffPC dialog. Refresh fetches the
 * environment and parental-control data again and updates the logo, the checkbox and the link
 * button from the replies. List taps open further dialogs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using FensaTec.Model;
using FensaTec.Resources;
using System.Collections.Generic;

namespace FensaTec.UI
{
    internal sealed partial class UserDashboard : ChildWindow, IStatusChecker, IRefreshable
    {

        #region Variables

        private string message;
        /// <summary>
        /// Set only in OnOpened, when the parent is a SelectPayment window, and consumed once by
        /// OnClosing.
        /// </summary>
        private bool isSelectPaymentOpen;
        /// <summary>
        /// Set before each hand-off to another dialog, so that OnClosing doesn't reopen payment
        /// selection. It is reset on open, on close and in Refresh.
        /// </summary>
        private bool navigating;
        private ChildWindow parentWindow;
        /// <summary>
        /// Replaced by a fresh model each time clearContext runs.
        /// </summary>
        private TransactionViewModel transactions;
        /// <summary>
        /// This constructor leaves parentWindow null, so OnOpened never marks payment selection as
        /// pending.
        /// </summary>
        internal UserDashboard()
        {

            InitializeComponent();

        }

        internal UserDashboard(ChildWindow parentWindow)
        {

            InitializeComponent();
            this.SetParentWindow(parentWindow);

        }

        internal string GetMessage()
        {

            return message;

        }

        internal void SetMessage(string message)
        {

            this.message = message;

        }

        internal ChildWindow GetParentWindow()
        {
            return parentWindow;
        }

        internal void SetParentWindow(ChildWindow parentWindow)
        {
            this.parentWindow = parentWindow;
        }

        internal TransactionViewModel GetViewModel()
        {
            return transactions;
        }

        internal void SetViewModel(TransactionViewModel transactions)
        {
            this.transactions = transactions;
        }

        public bool IsPaymentScreenPending()
        {
            return isSelectPaymentOpen;
        }

        public void SetPaymentScreenPending(bool isSelectPaymentOpen)
        {
            this.isSelectPaymentOpen = isSelectPaymentOpen;
        }

        public bool IsNavigating()
        {
            return navigating;
        }

        public void SetNavigating(bool navigating)
        {
            this.navigating = navigating;
        }

        #endregion

        #region Methods



        /// <summary>
        /// Each call discards the previous model and binds a new empty one, which also hides the
        /// system tray.
        /// </summary>
        private void clearContext()
        {

            this.DataContext = null;

            SetViewModel(new TransactionViewModel());
            this.DataContext = GetViewModel();
            SystemTray.IsVisible = false;
        }

        /// <summary>
        /// There are three cases. Sandbox shows the logo, any other known environment hides it, and
        /// a null Environment triggers a request whose reply GetInfoCompleted uses to set the logo.
        /// </summary>
        private void loadEnvironment()
        {
            if (FensaTecAPI.Environment == Environment.SANDBOX.ToString())
            {
                this.Logo.Visibility = Visibility.Visible;
            }
            else if (FensaTecAPI.Environment != null)
            {
                this.Logo.Visibility = Visibility.Collapsed;
            }
            else
            {
                ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint04,
                    new Dictionary<string, string>(),
                    new UploadStringCompletedEventHandler(GetInfoCompleted), null);
            }
        }

        #endregion

        #region Events

        protected override void OnOpened()
        {
            // The type is matched exactly, so a subclass of SelectPayment would not set the
            // pending flag.
            if (this.GetParentWindow() != null && this.GetParentWindow().GetType() == typeof(SelectPayment))
            {
                SetPaymentScreenPending(true);
            }
            SetNavigating(false);
            // Unlike loadEnvironment, this check hides the logo when Environment is null and sends
            // no request.
            if (FensaTecAPI.Environment == Environment.SANDBOX.ToString())
            {
                this.Logo.Visibility = Visibility.Visible;
            }
            else
            {
                this.Logo.Visibility = Visibility.Collapsed;
            }
            // The checkbox is synced with ParentUser before the window appears.
            setSettings();
            base.OnOpened();
        }

        private void GetInfoCompleted(object sender, UploadStringCompletedEventArgs e)
        {

            if (e.Error == null)
            {
                bool success = ServiceHelper.HandleUploadCompleted(e);

                // If HandleUploadCompleted returns false, neither Environment nor the logo
                // changes.
                if (success)
                {

                    List<PaymentSession> sessions = ResponseParser.ParseSessions(e.Result);
                    // The environment comes from the account of the first parsed session; a reply
                    // with no sessions leaves it unknown.
                    if (sessions != null && sessions.Count > 0)
                    {
                        FensaTecAPI.Environment = sessions.First().GetAccount();
                    }

                    if (FensaTecAPI.Environment == Environment.SANDBOX.ToString())
                    {
                        this.Logo.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.Logo.Visibility = Visibility.Collapsed;
                    }
                }


            }

            else
            {

                // A cancelled request is resent. Any other error is dropped here without a
                // message.
                if (e.Cancelled)
                {
                    ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint04,
                    new Dictionary<string, string>(),
                    new UploadStringCompletedEventHandler(GetInfoCompleted), null);
                }
            }
        }


        private void MyAccount_Loaded(object sender, RoutedEventArgs e)
        {
            setMyAccount();
        }

        private void setMyAccount()
        {

            // The link button is hidden for any non-empty UID and shown when UID is null or empty.
            if (FensaTecAPI.GetSharedInstance().CurrentUser.UID != null
            && FensaTecAPI.GetSharedInstance().CurrentUser.UID != string.Empty)
            {

                this.LinkPurchaseButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.LinkPurchaseButton.Visibility = Visibility.Visible;
            }

        }

        private void linkPurchase_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before closing, so OnClosing treats this as a hand-off. This window
            // is passed to the login window.
            SetNavigating(true);
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
            GoogleLoginWindowProvider.ShowGoogleLogin(this, DialogKind.LOGIN_FROM_CONSUMER_BALANCE).Show();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // setSettings sets IsChecked to true only when Email is already set, so the Checked
            // event it raises never starts the intro. Only a user checking the box with no email
            // does.
            User myUser = FensaTecAPI.GetSharedInstance().ParentUser;

            if (myUser != null)
            {
                if (myUser.Email == string.Empty
                || myUser.Email == null
                )
                {
                    SetNavigating(true);
                    FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);

                    PcIntroLauncher.Show().Show();


                }
            }
        }

        private void Settings_Loaded(object sender, RoutedEventArgs e)
        {
            setSettings();
        }

        /// <summary>
        /// With a null ParentUser, the checkbox and the options panel keep their current state.
        /// </summary>
        private void setSettings()
        {

            User myUser = FensaTecAPI.GetSharedInstance().ParentUser;
            if (myUser != null)
            {

                if (myUser.Email != string.Empty
                    && myUser.Email != null
                    )

                {
                    ParentalControlCheckBox.IsChecked = true;
                    ParentalOptions.Visibility = Visibility.Visible;
                }
                else
                {
                    // Setting IsChecked to false here raises Unchecked, but Email is empty in this
                    // branch, so pcCheckBox_Unchecked does nothing.
                    ParentalControlCheckBox.IsChecked = false;
                    ParentalOptions.Visibility = Visibility.Collapsed;
                }

            }
        }

        private void pcCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {

            User selectedUser = FensaTecAPI.GetSharedInstance().ParentUser;
            if (selectedUser.Email != null
                && selectedUser.Email != string.Empty)
            {
                // Unlike the other hand-offs, this one doesn't close the FensaTec screen. The
                // dashboard stays open under the PIN dialog.
                SetNavigating(true);
                TurnOffPCDialogHost.ShowTurnOffPC().Show();

            }


        }

        private void ListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            ListBox theList = (ListBox)sender;
            if (theList.SelectedItem != null)
            {

                // The selected item is compared with each of the four named items in turn. Profile
                // opens ChangePCPin, Balance opens RecoveryEmail, Receipt opens the transaction
                // limit dialog and Help opens ForgotPin.
                if (theList.SelectedItem.Equals(this.ProfileListItem))
                {

                    ChangePCPinDialogHost.ShowChangePCPin().Show();
                }

                if (theList.SelectedItem.Equals(this.BalanceListItem))
                {
                    RecoveryEmailWindowProvider.ShowRecoveryEmail().Show();
                }

                if (theList.SelectedItem.Equals(this.ReceiptListItem))
                {
                    TransactionLimitDialogHost.ShowChangeTransactionLimit().Show();
                }


                if (theList.SelectedItem.Equals(this.HelpListItem))
                {

                    ForgotPinLauncher.Show().Show();
                }


            }


        }


        /// <summary>
        /// Refreshes three things independently: the environment, parental control through its own
        /// callback, and the link button straight away from CurrentUser. A hand-off that left this
        /// window open (the PIN dialog of turning parental control off) is over by now, so a plain
        /// close restores payment selection again.
        /// </summary>
        public void Refresh()
        {
            SetNavigating(false);
            loadEnvironment();


            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint27,
                              new Dictionary<string, string>(),
                              new UploadStringCompletedEventHandler(PCGetCompleted), null);
            setMyAccount();

        }

        void PCGetCompleted(object sender, UploadStringCompletedEventArgs e)
        {

            if (e.Error == null)
            {
                bool success = ServiceHelper.HandleUploadCompleted(e);
                // Update Parental Control
                if (success)
                {
                    ParentalControl pControl = ResponseParser.ParseParentalControl(e.Result);
                    if (pControl != null)
                    {
                        FensaTecAPI.GetSharedInstance().ParentUser.Email = pControl.ParentEmail;
                        // Unlike the splash screen's copy of this handler, this one stores the
                        // status in lower case.
                        FensaTecAPI.GetSharedInstance().ParentUser.Status = pControl.Status.ToString().ToLower();
                    }
                }

                // This runs after every error-free reply, even one HandleUploadCompleted rejects,
                // so the checkbox always reflects whatever ParentUser holds at that point.
                setSettings();
            }
            else
            {

                if (e.Cancelled)
                {
                    // A cancelled request is resent with the same endpoint and handler; any other
                    // error shows a connection message.
                    ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint27,
                    new Dictionary<string, string>(),
                    new UploadStringCompletedEventHandler(PCGetCompleted), null);
                }

                else
                {
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client,
                    ResultType.INFO,
                    GeneralResources.FensaTec_ERROR_Connection);
                }

            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // For example, if the window was opened from SelectPayment and closed with back,
            // payment selection reopens for PendingProduct. If the link-purchase button closed it,
            // navigating is true and nothing reopens.
            if (!IsNavigating() && IsPaymentScreenPending())
            {
                // The pending flag is cleared first, so payment selection reopens at most once.
                SetPaymentScreenPending(false);
                PaymentSelectionHolder.CreateInstance(FensaTecAPI.GetSharedInstance().PendingProduct).Show();
            }
            SetNavigating(false);
            base.OnClosing(e);
        }


        private void ChildWindow_Loaded(object sender, RoutedEventArgs e)
        {
            clearContext();
        }

        private void ChildWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // The context is dropped on unload, and ChildWindow_Loaded binds a fresh model through
            // clearContext.
            this.DataContext = null;
        }



        private void pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        #region Surrogates

        public bool IsListExpanded()
        {
            // SelectedIndex is -1 when nothing is selected, so any selection counts as an expanded
            // entry.
            return TransactionList.SelectedIndex > -1;
        }

        /// <summary>
        /// Collapses the selected transaction and clears the selection. This assumes IsListExpanded
        /// returned true first, because SelectedItem is cast without a null check.
        /// </summary>
        public bool CollapseList()
        {
            Transaction expandedTransaction
                            = TransactionList.SelectedItem as Transaction;

            expandedTransaction.IsExpanded = false;
            TransactionList.SelectedIndex = -1;
            // Always reports true; after this line IsListExpanded returns false.
            return true;
        }

        public void Reload()
        {
            // Reloading rebuilds the view model in the same way a fresh load does.
            clearContext();
        }

        #endregion

        #endregion
    }
}
