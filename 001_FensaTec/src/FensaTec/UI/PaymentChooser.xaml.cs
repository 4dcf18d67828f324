/*
 * Shows the application record stored in settings and its price for a chosen payment method, then
 * forwards the user to the next screen for that method once the terms box is ticked. OnNavigatedTo
 * decides whether the sandbox notice shows, calls LoadApplDetails, and then restores the picker
 * index that OnNavigatedFrom saved. LoadApplDetails rebuilds the picker items, duration, price and
 * link visibility from the stored Appl. Each selection change runs LoadApplDetails again, so the
 * price and the visible purchase button follow the current choice.
 */
using System;
using System.Collections.Generic;
using System.Resources;

using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Media.Animation;

using FensaTec.Model;
using FensaTec.Resources;
using System.Windows.Controls.Primitives;
using FensaTec.Navigation;
using System.Linq;


namespace FensaTec.UI
{
    public partial class PaymentChooser : PhoneApplicationPage, IFensaTecUI
    {

        #region Constructors

        /// <summary>
        /// Shared settings store: OnNavigatedFrom writes the picker index under
        /// PAYMENT_CHOOSER_MEMENTO and OnNavigatedTo reads it back.
        /// </summary>
        IsolatedSettingsStore settingsManager;
        public PaymentChooser()
        {

            // Required to initialize variables
            InitializeComponent();

            this.settingsManager = IsolatedSettingsStore.GetInstance();
        }
        #endregion Constructors


        #region Event Handlers

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            // The index is stored as a plain position, so restoring it only picks the same method
            // if the picker list is rebuilt in the same order on return.
            this.settingsManager.SetValue(CommonConstants.PAYMENT_CHOOSER_MEMENTO, this.paymentMethodsPicker.SelectedIndex);
        }


        /// <summary>
        /// Handles the event that is raised when the <see cref="E:System.Windows.Controls.Page.NavigatedTo"/> event completes.
        /// </summary>
        /// <param name="e">Information about the navigation.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Both catch blocks are empty, so any failure below leaves the page partly filled and
            // shows no message.
            try
            {

            // The notice stays until the acknowledge key exists in settings; passing this page to
            // the notice lets its back button leave this page.
            if (!IsolatedSettingsStore.GetInstance().ContainsKey(StorageKeys.SANDBOX_MODE_ACKNOWLEDGE_KEY))
            {
                this.sandbox.SetFensatecUI(this);
                this.sandbox.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.sandbox.Visibility = Visibility.Collapsed;
            }

            // LoadApplDetails must run before the saved index is applied, because it sets the
            // picker's ItemsSource that the index refers to; SetSandboxLayout inside it can still
            // hide the notice shown just above.
            LoadApplDetails();
            Utils.ShowSandboxLogo(this.sandboxLogo);
                // With no saved index yet, the picker keeps whatever selection it has after its
                // items are set.
                if (this.settingsManager.ContainsKey(CommonConstants.PAYMENT_CHOOSER_MEMENTO))
                {
                    this.paymentMethodsPicker.SelectedIndex = this.settingsManager.GetValue<int>(CommonConstants.PAYMENT_CHOOSER_MEMENTO);
                }
            
            }
            catch (InvalidOperationException)
            { }
            catch (Exception)
            { }
            


        }

        private void SetSandboxLayout(Appl appl)
        {
            if (this.sandbox != null && appl != null)
            {
                // ApiMode is trimmed and lowercased before it is compared with Environment.LIVE's
                // lowercased text, so a value that differs only in case or surrounding spaces
                // counts as live. A null ApiMode, a live mode or an existing acknowledgement all
                // hide the notice.
                if (appl.ApiMode != null && appl.ApiMode.Trim().ToLower() != Environment.LIVE.ToString().ToLower() && (!IsolatedSettingsStore.GetInstance().ContainsKey(StorageKeys.SANDBOX_MODE_ACKNOWLEDGE_KEY)))
                {
                    sandbox.Visibility = Visibility.Visible;
                    return;
                }
                else
                {
                    sandbox.Visibility = Visibility.Collapsed;
                }
            }
        }

        public void ResponseCallback(ResultType resultType, string responseString)
        {
            // The bar is hidden for every result type, because resultType and responseString are
            // not read.
            if (this.ProgressBar.Visibility == Visibility.Visible)
            {
                this.ProgressBar.Visibility = Visibility.Collapsed;
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion Event Handlers
        #region Appl methods

        /// <summary>
        /// Populates the UI with the correct payment parameters.
        /// </summary>
        private void LoadApplDetails()
        {
            // Any exception is swallowed, for example when no picker item is selected and
            // SelectedItem.ToString() fails, and the remaining Set calls are skipped.
            try
            {
                if (IsolatedSettingsStore.GetInstance().ContainsKey(StorageKeys.APPL_KEY))
                {
                    // Nothing is shown when the key is missing, so the labels and picker keep
                    // their previous contents.
                    Appl appl = IsolatedSettingsStore.GetInstance().GetValue<Appl>(StorageKeys.APPL_KEY);

                    this.SetSandboxLayout(appl);

                    if (appl != null)
                    {
                        this.applName.Text = appl.Name;
                        this.applDescription.Text = appl.Description;
                        // The picker is filled first, because SetPaymentModes and
                        // SetVSButtonVisibility read the selected item from this new list.
                        this.SetPaymentMethodsInPicker(appl);

                        this.SetAppDuration(appl);
                        this.SetPaymentModes(appl);
                        this.SetPayPal(appl);
                    }
                }
            }
            #region Exceptions

            catch (Exception)
            {
                //Do not display warning
            }

            #endregion
        }

        private void SetVSButtonVisibility(ListPicker paymentMethodsPicker)
        {
            // PayPal has its own purchase button, and every other item uses the general one, so
            // exactly one of the two buttons is visible afterwards.
            if (((FensaTec.Resources.GeneralResources.LISTPICKER_PAYPAL_TEXT).Equals(paymentMethodsPicker.SelectedItem.ToString())))
            {
                this.purchaseButtonPayPal.Visibility = Visibility.Visible;
                this.purchaseButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.purchaseButton.Visibility = Visibility.Visible;
                this.purchaseButtonPayPal.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Sets the payment modes.
        /// </summary>
        /// <param name="appl">The appl.</param>
        private void SetPaymentModes(Appl appl)
        {
            KeyValuePair<string, PaymentMode> paymentMethod;
            // The pair starts as the default; each branch below overwrites it by matching the
            // selected display text against the four known texts.
            paymentMethod = new KeyValuePair<string, PaymentMode>();

            if ((this.paymentMethodsPicker.SelectedItem.ToString()).Equals(FensaTec.Resources.GeneralResources.LISTPICKER_VC_TEXT))
            {
                // SingleOrDefault throws InvalidOperationException if more than one PaymentModes
                // entry has this key, and the catch in LoadApplDetails swallows it.
                paymentMethod = appl.PaymentModes.SingleOrDefault(x => x.Key == (PaymentModes.VC).ToString());
                // The price text is prefix, then price, then suffix; for example prefix "$", price
                // 5 and suffix " USD" give "$5 USD". VC and Cherry Credits use the price's default
                // text, while MOL and PayPal format it with a looked-up format string.
                this.priceSpecifications.Text = paymentMethod.Value.CurrencyPrefix + paymentMethod.Value.Price + paymentMethod.Value.CurrencySuffix;
            }

            if ((this.paymentMethodsPicker.SelectedItem.ToString()).Equals(FensaTec.Resources.GeneralResources.LISTPICKER_MOL_TEXT))
            {
                paymentMethod = appl.PaymentModes.SingleOrDefault(x => x.Key == (PaymentModes.MOL).ToString());
                this.priceSpecifications.Text = paymentMethod.Value.CurrencyPrefix + paymentMethod.Value.Price.ToString(StringLookup.Lookup(1289531372)) + paymentMethod.Value.CurrencySuffix;
            }

            if ((this.paymentMethodsPicker.SelectedItem.ToString()).Equals(FensaTec.Resources.GeneralResources.LISTPICKER_PAYPAL_TEXT))
            {
                paymentMethod = appl.PaymentModes.SingleOrDefault(x => x.Key == (PaymentModes.PAYPAL).ToString());
                this.priceSpecifications.Text = paymentMethod.Value.CurrencyPrefix + paymentMethod.Value.Price.ToString(StringLookup.Lookup(1289531372)) + paymentMethod.Value.CurrencySuffix;
            }

            if ((this.paymentMethodsPicker.SelectedItem.ToString()).Equals(FensaTec.Resources.GeneralResources.LISTPICKER_CHERRY_CREDITS_TEXT))
            {
                paymentMethod = appl.PaymentModes.SingleOrDefault(x => x.Key == (PaymentModes.CHERRY_CREDITS).ToString());
                this.priceSpecifications.Text = paymentMethod.Value.CurrencyPrefix + paymentMethod.Value.Price + paymentMethod.Value.CurrencySuffix;
            }

            // This runs after the price, so the button always matches the item whose price is
            // shown.
            this.SetVSButtonVisibility(this.paymentMethodsPicker);

        }

        /// <summary>
        /// Sets the pay pal.
        /// </summary>
        /// <param name="appl">The appl.</param>
        private void SetPayPal(Appl appl)
        {
            // For the matching application type, the terms panel is shown and the link is hidden.
            // Otherwise the terms panel is hidden, and the link shows only until
            // PAYPAL_ENABLED_KEY exists in settings.
            if (appl.ApplicationType == StringLookup.Lookup(1289527837))
            {
                this.termsOfServices.Visibility = System.Windows.Visibility.Visible;
                this.hlLink.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (!IsolatedSettingsStore.GetInstance().ContainsKey(StorageKeys.PAYPAL_ENABLED_KEY))
                {
                    this.hlLink.Visibility = Visibility.Visible;
                }
                else
                {
                    this.hlLink.Visibility = Visibility.Collapsed;
                }

                this.termsOfServices.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets the app duration.
        /// </summary>
        /// <param name="appl">The appl.</param>
        private void SetAppDuration(Appl appl)
        {
            // For the matching type, the text is Duration followed by a looked-up suffix. A null
            // Duration leaves the previous text in place, and every other type shows LIC_TEXT.
            if (appl.ApplicationType == StringLookup.Lookup(1289527816))
            {
                if (appl.Duration != null)
                {
                    this.applDurationText.Text = appl.Duration + StringLookup.Lookup(1289531292);
                }
            }
            else
            {
                this.applDurationText.Text = CommonConstants.LIC_TEXT;
            }
        }

        /// <summary>
        /// Sets the payment methods in picker.
        /// </summary>
        /// <param name="appl">The appl.</param>
        private void SetPaymentMethodsInPicker(Appl appl)
        {
            // A new list is built on every call, so the picker's ItemsSource is replaced rather
            // than appended to.
            IList<string> paymentMethodDisplay = new List<string>();

            // Each raw method code maps to one display text. Codes matching none of the four
            // looked-up strings are dropped, and the list keeps the order of appl.PaymentMethods,
            // so a repeated code gives a repeated entry.
            foreach (string pm in appl.PaymentMethods)
            {
                if (pm == StringLookup.Lookup(1289531385))
                {
                    paymentMethodDisplay.Add(FensaTec.Resources.GeneralResources.LISTPICKER_PAYPAL_TEXT);
                }

                if (pm == StringLookup.Lookup(1289531380))
                {
                    paymentMethodDisplay.Add(FensaTec.Resources.GeneralResources.LISTPICKER_VC_TEXT);
                }

                if (pm == StringLookup.Lookup(1289531343))
                {
                    paymentMethodDisplay.Add(FensaTec.Resources.GeneralResources.LISTPICKER_MOL_TEXT);
                }

                if (pm == StringLookup.Lookup(1289531353))
                {
                    paymentMethodDisplay.Add(FensaTec.Resources.GeneralResources.LISTPICKER_CHERRY_CREDITS_TEXT);
                }

            }

            this.paymentMethodsPicker.ItemsSource = paymentMethodDisplay;
        }

        #endregion Appl methods


        #region PaymentChooser Private Methods

        /// <summary>
        /// Handles the ClickedEvent event of the HyperLinkButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void hyperlinkButton1_Click(object sender, RoutedEventArgs e)
        {
            // No parameters are passed; the target screen is named directly.
            Navigator.GetInstance().GoToNextScreen(this, null, NavigationScreen.ALREADY_PURCHASED);
        }

        /// <summary>
        /// Handles the <see cref="E:SelectionChanged" /> event of the <see cref="ListPicker" /> control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void listPicker1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A full reload recomputes the price and purchase button for the new selection, and it
            // also rebuilds the picker items.
            this.LoadApplDetails();
        }

        /// <summary>
        /// Handles the ClickedEvent event of the PurchaseButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void purchaseButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the indeterminate state is treated as not agreed.
            if (this.cbAgree.IsChecked == true)
            {

                // String.Equals(object) compares by value against the display text placed in the
                // picker, and a selection matching none of the four texts does nothing.
                if ((FensaTec.Resources.GeneralResources.LISTPICKER_VC_TEXT).Equals(this.paymentMethodsPicker.SelectedItem))
                {
                    Navigator.GetInstance().GoToNextScreen(this, PaymentModes.VC);
                }

                if ((FensaTec.Resources.GeneralResources.LISTPICKER_PAYPAL_TEXT).Equals(this.paymentMethodsPicker.SelectedItem))
                {
                    Navigator.GetInstance().GoToNextScreen(this, PaymentModes.PAYPAL);
                }

                if ((FensaTec.Resources.GeneralResources.LISTPICKER_MOL_TEXT).Equals(this.paymentMethodsPicker.SelectedItem))
                {
                    Navigator.GetInstance().GoToNextScreen(this, PaymentModes.MOL);
                }

                if ((FensaTec.Resources.GeneralResources.LISTPICKER_CHERRY_CREDITS_TEXT).Equals(this.paymentMethodsPicker.SelectedItem))
                {
                    Navigator.GetInstance().GoToNextScreen(this, PaymentModes.CHERRY_CREDITS);
                }

            }
            else
            {
                // The result type's name is used as the message box caption.
                MessageBox.Show(FensaTec.Resources.GeneralResources.FensaTec_Payment_TOS_Warning_Text, ResultType.INFO.ToString(), MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Handles the Click event of the cancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The Navigator decides which screen counts as previous for this page.
            Navigator.GetInstance().GoBackToPreviousScreen(this);
        }

        private void TOSHyperLink_Click(object sender, RoutedEventArgs e)
        {
            // An empty parameter dictionary is passed, not null.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            Navigator.GetInstance().ShowTermsOfService(this, parameters);
        }

        #endregion paymentChooser Private Methods

        public void ShowProgressBar()
        {
            // Only the bar is shown; ResponseCallback hides it again, whatever the result.
            this.ProgressBar.Visibility = Visibility.Visible;
        }

        private void toolsButton_Click(object sender, RoutedEventArgs e)
        {
            // The Navigator performs the update; this page passes nothing to it.
            Navigator.GetInstance().UpdateApplication();
        }


     
    }
}
