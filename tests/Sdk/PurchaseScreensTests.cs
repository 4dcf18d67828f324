/*
 * Walks the SDK's purchase screens from the product reply through payment selection, sign-in, the
 * web payment and linking, using simulated taps, back presses and fed-in server replies. Begin
 * starts the SDK on a HostPage that carries the host's own application bar and records how much
 * the device had shown, so Shown and the callback checks see only what each test causes.
 * OpenPaymentSelection builds on Begin, and OpenWebPayment builds on both; they put a parsed
 * product into the SDK's static and pending state before a screen opens. Many tests also require
 * windowStack to list the open windows in reverse of Device.Windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Controls;
using FensaTec;
using FensaTec.Resources;
using FensaTec.UI;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Newtonsoft.Json.Linq;
using WindowsPhone;
using Xunit;

namespace Tests.Sdk
{
    /// <summary>The purchase path's screens, opened as the SDK opens them.</summary>
    public class PurchaseScreensTests : SdkTest
    {
        /// <summary>
        /// Handed to the web view as the payment link; no check depends on what it points to.
        /// </summary>
        private const string PaymentLink = "https://pay.example/checkout";

        /// <summary>
        /// The host's own bar, kept so tests can check that it is back on the page once the SDK's
        /// screens are gone.
        /// </summary>
        private readonly ApplicationBar hostBar = new ApplicationBar();
        private HostPage page;
        /// <summary>
        /// Count of screen entries at the end of Begin; Shown skips that many.
        /// </summary>
        private int shown;

        /// <summary>What the device showed since the SDK started.</summary>
        private IEnumerable<string> Shown
        {
            get { return Device.Screen.Skip(shown); }
        }

        private FensaTecAPI Sdk
        {
            get { return FensaTecAPI.GetSharedInstance(); }
        }

        private object Bar(int button)
        {
            // Reads the page's current bar, which an open SDK screen replaces, so the same index
            // means a different button on each screen.
            return page.ApplicationBar.Buttons[button];
        }

        /// <summary>Starts the SDK on the host's page and forgets what its start-up requests brought.</summary>
        private void Begin()
        {
            OnPhone(() =>
            {
                page = new HostPage { ApplicationBar = hostBar };
                FensaTecAPI.GetInstance(page, ApiKey, "test-app");
            });
            page.Callbacks.Clear();
            shown = Device.Screen.Count;
        }

        /// <summary>The server's reply on a product, offering PayPal and virtual currency, in the SDK's own field names.</summary>
        private static string ProductReply(string purchaseState, global::Environment account)
        {
            // Builds one payment mode's object from "$", an empty string and the given price.
            Func<string, JObject> mode = price => new JObject
            {
                [StringLookup.Lookup(1289521805)] = "$",
                [StringLookup.Lookup(1289521811)] = string.Empty,
                [StringLookup.Lookup(1289521913)] = price
            };
            // purchaseState and account fill the product's state and environment fields; the
            // product code is always "sword".
            var data = new JObject
            {
                [StringLookup.Lookup(1289531180)] = "sword",
                [StringLookup.Lookup(1289521967)] = StringLookup.Lookup(1289527916),
                [StringLookup.Lookup(1289529278)] = purchaseState,
                [StringLookup.Lookup(1289521973)] = account.ToString(),
                [StringLookup.Lookup(1289522138)] = string.Empty,
                [StringLookup.Lookup(1289521992)] = new JObject { [StringLookup.Lookup(1289522014)] = new JArray(StringLookup.Lookup(1289531385), StringLookup.Lookup(1289531380)) },
                [StringLookup.Lookup(1289521852)] = new JObject { [PaymentModes.PAYPAL.ToString()] = mode("0.99"), [PaymentModes.VC.ToString()] = mode("100") }
            };
            // The data is wrapped under one outer key, the same envelope every reply in these
            // tests uses.
            return new JObject { [StringLookup.Lookup(1289528434)] = data }.ToString();
        }

        /// <summary>Payment selection for a product not yet bought, as the purchase-status reply leaves the SDK.</summary>
        private SelectPayment OpenPaymentSelection()
        {
            Begin();
            // The reply is parsed as the SDK would parse it, and the product is set by code, as
            // current and as pending before the screen opens.
            var session = ResponseParser.ParseSession(ProductReply(PurchaseStatus.NON_PURCHASED.ToString(), global::Environment.LIVE));
            FensaTecAPI.ProductId = session.Code;
            FensaTecAPI.CurrentProduct = session;
            Sdk.PendingProduct = session;
            SelectPayment payment = null;
            // CreateInstance builds the screen for the session, and Show puts it on top of the
            // device's windows.
            OnPhone(() => (payment = PaymentSelectionHolder.CreateInstance(session)).Show());
            return payment;
        }

        /// <summary>The web payment, opened as payment selection opens it once the server gave the payment link.</summary>
        private WebViewWindow OpenWebPayment()
        {
            var payment = OpenPaymentSelection();
            WebViewWindow web = null;
            OnPhone(() =>
            {
                // The SDK's screen is closed before the web view is shown; payment still supplies
                // the transaction id and the first argument to ShowWebView.
                Sdk.CloseFensaTecScreen(null);
                (web = WebViewLauncher.ShowWebView(payment, payment.GetTransactionId(), PaymentLink)).Show();
            });
            return web;
        }

        [Fact]
        public void PurchaseProductAsksTheServerAndTheHostHearsTheConnectionFailure()
        {
            Begin();

            // No product reply comes, so the failed request only reaches the host and no window is
            // opened.
            OnPhone(() => Sdk.PurchaseProduct("sword"));

            AssertConnectionFailure(page, Shown);
            Assert.Empty(Device.Windows);
        }

        [Theory]
        [InlineData(0, typeof(SelectPayment))]
        [InlineData(1, null)]
        public void TheSandboxNoticeGoesOnToPaymentSelectionOrGivesTheHostItsPageBack(int choice, Type next)
        {
            Begin();
            // The queued answer picks the guide's button: 0 goes on to payment selection, and 1
            // gives the host its page and bar back.
            Device.GuideAnswers.Enqueue(choice);

            // A SANDBOX account in the reply makes the SDK show the sandbox notice before anything
            // else.
            Reply(Sdk, "GetFensaTecTransactionCompleted", ProductReply(PurchaseStatus.NON_PURCHASED.ToString(), global::Environment.SANDBOX));

            Assert.Contains(Shown, s => s.StartsWith("guide: " + GeneralResources.FensaTec_Notice_Heading + " | " + GeneralResources.FensaTec_Sandbox_Notice_Text));
            Assert.Equal(next, Device.TopWindow?.GetType());
            // windowStack holds the newest window first, the reverse of Device.Windows.
            Assert.Equal(Device.Windows.Reverse(), Sdk.windowStack);
            if (next == null)
            {
                Assert.Same(hostBar, page.ApplicationBar);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ProceedSendsThePaymentRequestOnlyOnceTheTermsAreAccepted(bool accepted)
        {
            var payment = OpenPaymentSelection();

            OnPhone(() =>
            {
                payment.TosCheckBox.IsChecked = accepted;
                // Index 2 on the selection screen's bar is the proceed button.
                Device.Click(Bar(2));
                // A second tap before the reply sends nothing more.
                Device.Click(Bar(2));
            });

            // With the terms accepted, the request goes out and fails. Without them, only the
            // warning is shown and the screen stays.
            if (accepted)
            {
                AssertConnectionFailure(page, Shown);
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    // A single callback shows that the second tap sent nothing.
                    Assert.Single(page.Callbacks);
                }
            }
            else
            {
                Assert.Contains("message: " + GeneralResources.FensaTec_Payment_TOS_Warning_Text, Shown);
                Assert.DoesNotContain("message: " + GeneralResources.FensaTec_ERROR_Connection, Shown);
                Assert.Empty(page.Callbacks);
                Assert.Same(payment, Device.TopWindow);
            }
        }

        [Fact]
        public void VirtualCurrencyWithoutAnAccountAsksForASignInAndAnEmptyEmailFailsIt()
        {
            var payment = OpenPaymentSelection();
            OnPhone(() =>
            {
                // Virtual currency needs an account, so proceeding opens GoogleLogin instead of
                // sending a request.
                payment.PaymentPicker.SelectedItem = GeneralResources.LISTPICKER_VC_TEXT;
                payment.TosCheckBox.IsChecked = true;
                Device.Click(Bar(2));
            });
            var login = Assert.IsType<GoogleLogin>(Device.TopWindow);

            // Index 1 on the sign-in bar submits it. With the e-mail box left empty, the sign-in
            // fails and the screen stays on top.
            OnPhone(() => Device.Click(Bar(1)));

            Assert.Contains("message: " + GeneralResources.FensaTec_ERROR_GOOGLE_LOGIN_FAILED, Shown);
            Assert.Same(login, Device.TopWindow);
            Assert.Empty(page.Callbacks);
        }

        [Fact]
        public void CancellingTheSignInGoesBackToOnePaymentSelection()
        {
            var payment = OpenPaymentSelection();
            // The already-purchased link opens the sign-in above payment selection.
            OnPhone(() => Device.Click(payment.AlreadyPurchasedLink));
            Assert.IsType<GoogleLogin>(Device.TopWindow);

            // Index 0 cancels the sign-in. Exactly one SelectPayment must remain, not a second one
            // opened on the way back.
            OnPhone(() => Device.Click(Bar(0)));

            Assert.IsType<SelectPayment>(Assert.Single(Device.Windows));
            Assert.Equal(Device.Windows.Reverse(), Sdk.windowStack);
        }

        [Theory]
        [InlineData("CANCEL", "CLIENT_ERROR", null)]
        [InlineData("PURCHASED", null, typeof(LinkPurchase))]
        public void TheWebPaymentsConfirmationEndsThePaymentOrOffersToLinkIt(string purchaseState, string result, Type next)
        {
            var web = OpenWebPayment();

            // The reply's purchase state decides the ending. CANCEL reports CLIENT_ERROR with the
            // canceled text and leaves no window; PURCHASED opens LinkPurchase.
            Reply(web, "client_UploadStringCompleted", ProductReply(purchaseState, global::Environment.LIVE));

            Assert.Equal(result == null ? new string[0] : new[] { result + " " + GeneralResources.FensaTec_ERROR_CANCELED }, page.Callbacks);
            Assert.Equal(next, Device.TopWindow?.GetType());
            Assert.Equal(Device.Windows.Reverse(), Sdk.windowStack);
        }

        [Theory]
        [InlineData("cancel", "success sword", null)]
        [InlineData("try again", null, typeof(GoogleLogin))]
        [InlineData("view cancel", "success sword", null)]
        public void LinkPurchaseEndsThePurchaseOrSignsInToLinkIt(string button, string result, Type next)
        {
            var web = OpenWebPayment();
            Reply(web, "client_UploadStringCompleted", ProductReply(PurchaseStatus.PURCHASED.ToString(), global::Environment.LIVE));
            var link = Assert.IsType<LinkPurchase>(Device.TopWindow);
            // The third choice is the last Button in the LinkPurchase content panel, not a button
            // on the application bar.
            var buttons = new Dictionary<string, object>
            {
                { "cancel", Bar(0) },
                { "try again", Bar(1) },
                { "view cancel", ((Panel)link.Content).Children.OfType<Button>().Last() }
            };

            OnPhone(() => Device.Click(buttons[button]));

            // Both kinds of cancel report "success sword" to the host. Trying again reports
            // nothing and opens the sign-in.
            Assert.Equal(result == null ? new string[0] : new[] { result }, page.Callbacks);
            Assert.Equal(next, Device.TopWindow?.GetType());
            Assert.Equal(Device.Windows.Reverse(), Sdk.windowStack);
            if (next != null)
            {
                // A sign-in opened from here is marked as entered from the purchase screen.
                Assert.Equal(DialogKind.LOGIN_FROM_PURCHASE_SCREEN, ((GoogleLogin)Device.TopWindow).GetEntryMode());
            }
        }

        [Fact]
        public void TheBackKeyFirstGivesUpTheFocusThenClosesTheTopWindowAndShowsTheScreenBefore()
        {
            var payment = OpenPaymentSelection();
            new PhoneApplicationFrame { Content = page };
            OnPhone(() => Device.Click(payment.AlreadyPurchasedLink));
            var login = Assert.IsType<GoogleLogin>(Device.TopWindow);
            // With the focus in the e-mail box, the first back press only drops the focus.
            OnPhone(() => login.emailTextBox.Focus());

            OnPhone(Device.PressBack);
            Assert.Same(login, Device.TopWindow);

            OnPhone(Device.PressBack);
            Assert.IsType<SelectPayment>(Assert.Single(Device.Windows));
            Assert.Equal(Device.Windows.Reverse(), Sdk.windowStack);

            // The last back press closes payment selection, empties windowStack and restores the
            // host's bar without closing the app.
            OnPhone(Device.PressBack);
            Assert.Empty(Device.Windows);
            Assert.Empty(Sdk.windowStack);
            Assert.Same(hostBar, page.ApplicationBar);
            Assert.DoesNotContain("app: closed", Shown);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AfterTheAppIsDeactivatedAndActivatedOrTheSdkIsStartedAgainOneBackPressClosesOnlyTheTopWindow(bool startedAgain)
        {
            var payment = OpenPaymentSelection();
            new PhoneApplicationFrame { Content = page };
            OnPhone(() => Device.Click(payment.AlreadyPurchasedLink));
            // Either a second GetInstance on the same page or a deactivate-activate cycle happens
            // before the back press.
            if (startedAgain)
            {
                OnPhone(() => FensaTecAPI.GetInstance(page, ApiKey, "test-app"));
            }
            else
            {
                OnPhone(Device.Deactivate);
                OnPhone(Device.Activate);
            }

            OnPhone(Device.PressBack);

            // One press must close only the sign-in and leave payment selection, so the back key
            // is handled once per press after either event.
            Assert.IsType<SelectPayment>(Assert.Single(Device.Windows));
            Assert.DoesNotContain("app: closed", Shown);
        }
    }
}
