/*
 * Exercises the SDK's user dashboard and the parental-control screens it opens, driving them
 * through the simulated Device and checking the windows, messages and host callbacks that result.
 * StartShown starts the SDK on a HostPage placed in a PhoneApplicationFrame and clears its
 * callbacks; every other helper relies on the page field it sets. Requests to the server fail
 * here, so tests feed replies in by handler name with Reply, building the JSON from StringLookup
 * keys. Work that touches the UI runs inside OnPhone.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using FensaTec;
using FensaTec.Model;
using FensaTec.Resources;
using FensaTec.UI;
using Microsoft.Phone.Controls;
using Newtonsoft.Json.Linq;
using WindowsPhone;
using Xunit;

namespace Tests.Sdk
{
    public class DashboardScreensTests : SdkTest
    {
        // The screens' application bars hold cancel first, then OK.
        private const int Ok = 1;

        /// <summary>
        /// Set by StartShown. Press reads this page's application bar, so StartShown must run
        /// before Press.
        /// </summary>
        private HostPage page;

        /// <summary>The SDK started from a page that the phone's frame shows, so the back key reaches it.</summary>
        private void StartShown()
        {
            OnPhone(() => page = Start());
            new PhoneApplicationFrame { Content = page };
            // Clearing drops the callbacks from the start-up requests, so later assertions see
            // only what the test itself caused.
            page.Callbacks.Clear();
        }

        /// <summary>Opens the dashboard as its screens do; a parent e-mail means parental control is on.</summary>
        private UserDashboard OpenDashboard(string parentEmail)
        {
            StartShown();
            // Set before the dashboard opens. A null value leaves parental control off, which is
            // why the setup test passes null.
            FensaTecAPI.GetSharedInstance().ParentUser.Email = parentEmail;
            UserDashboard dashboard = null;
            // The assignment inside the lambda carries the instance returned by
            // DashboardHolder.GetInstance(null) out of OnPhone, and Show then opens it.
            OnPhone(() => (dashboard = DashboardHolder.GetInstance(null)).Show());
            return dashboard;
        }

        private void Press(int button)
        {
            // Buttons are taken from the page's current application bar, so index 0 (cancel) and
            // Ok refer to whichever screen is on top.
            OnPhone(() => Device.Click(page.ApplicationBar.Buttons[button]));
        }

        private static void Choose(UserDashboard dashboard, ListBoxItem option)
        {
            OnPhone(() =>
            {
                // The option is selected first and the list is then tapped, the same order a
                // user's tap produces.
                dashboard.ParentalOptions.SelectedItem = option;
                Device.Tap(dashboard.ParentalOptions);
            });
        }

        /// <summary>Presses the back key and tells which window the phone shows right after it, before queued replies run.</summary>
        private static ChildWindow PressBack()
        {
            ChildWindow shown = null;
            OnPhone(() =>
            {
                Device.PressBack();
                // TopWindow is read inside the same OnPhone call, so work that the back press
                // queues on the dispatcher has not run yet.
                shown = Device.TopWindow;
            });
            return shown;
        }

        [Fact]
        public void ShowUserDashboardOpensTheDashboard()
        {
            StartShown();

            OnPhone(() => FensaTecAPI.GetSharedInstance().ShowUserDashboard());

            // The outcome depends on the machine. With a network the request is sent and fails;
            // without one the SDK shows the error and never opens the dashboard.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                // The parental status cannot be had (hidden address), and the failed purchase history closes the dashboard.
                Assert.Equal(new[] { "window: open UserDashboard", "window: close UserDashboard" }, Device.Screen.Where(l => l.StartsWith("window:")));
                // The host is told only once, with INFO and the connection error text.
                Assert.Equal(new[] { ResultType.INFO + " " + GeneralResources.FensaTec_ERROR_Connection }, page.Callbacks);
            }
            else
            {
                Assert.DoesNotContain("window: open UserDashboard", Device.Screen);
                Assert.Contains("message: " + GeneralResources.FensaTec_ERROR_Connection, Device.Screen);
            }
        }

        [Fact]
        public void SettingUpParentalControlChecksThePinsAndTheEmailAndTheLimitScreenSendsTheSetup()
        {
            // With no parent e-mail the check box turns parental control on, which starts at the
            // intro screen.
            var dashboard = OpenDashboard(null);

            OnPhone(() => Device.Click(dashboard.ParentalControlCheckBox));
            Assert.IsType<PCIntro>(Device.TopWindow);
            Press(Ok);
            var pin = Assert.IsType<ChangePCPin>(Device.TopWindow);
            pin.newPinPasswordBox.Password = "1234";
            pin.newPin2PasswordBox.Password = "4321";
            // New PINs that differ make OK show the mismatch message. The second box is then
            // corrected on the same screen.
            Press(Ok);
            Assert.Contains("message: " + GeneralResources.FensaTec_Msg_PasswdMismatch, Device.Screen);

            pin.newPin2PasswordBox.Password = "1234";
            Press(Ok);
            var email = Assert.IsType<ChangeRecoveryEmail>(Device.TopWindow);
            email.emailTextBox1.Text = email.emailTextBox2.Text = "parent@example";
            Press(Ok);
            // "parent@example" is refused and the e-mail screen stays on top; the same address
            // ending in ".com" is accepted below.
            Assert.Contains("message: " + GeneralResources.FensaTec_Msg_InvalidEmailFormat, Device.Screen);
            Assert.Same(email, Device.TopWindow);

            email.emailTextBox1.Text = email.emailTextBox2.Text = "parent@example.com";
            Press(Ok);
            var limit = Assert.IsType<ChangeTransactionLimit>(Device.TopWindow);
            // With parental control not yet set up, the limit screen hides its old-PIN box.
            Assert.Equal(Visibility.Collapsed, limit.OldPinBox.Visibility);

            // OK on the limit screen sends the setup. The request fails, yet the e-mail entered
            // earlier is already held by ParentalControl.
            Press(Ok);
            AssertConnectionFailure(page, Device.Screen);
            Assert.Equal("parent@example.com", ParentalControl.GetInstance().ParentEmail);

            // The server accepts the setup, then gives the parental status back.
            Reply(limit, "LimitChangeCompleted", new JObject { [StringLookup.Lookup(1289528434)] = new JObject() }.ToString());
            // Once this status is handed to the ParentalStatusCompleted handler, the e-mail in it
            // becomes the API's ParentUser.Email.
            var status = new JObject
            {
                [StringLookup.Lookup(1289520380)] = "parent@example.com",
                [StringLookup.Lookup(1289529278)] = "true",
                [StringLookup.Lookup(1289520279)] = "5000",
                [StringLookup.Lookup(1289521762)] = "0"
            };
            Reply(limit, "ParentalStatusCompleted", new JObject { [StringLookup.Lookup(1289528434)] = new JObject { [StringLookup.Lookup(1289521692)] = status, [StringLookup.Lookup(1289522138)] = string.Empty } }.ToString());
            Assert.Equal("parent@example.com", FensaTecAPI.GetSharedInstance().ParentUser.Email);
        }

        [Fact]
        public void TheOptionsOpenTheChangeScreensWhichCheckTheirInputAndTheBackKeyReturnsToTheDashboard()
        {
            // A parent e-mail means parental control is on, so the change screens are also filled
            // with an old PIN.
            var dashboard = OpenDashboard("parent@example.com");

            // ProfileListItem opens the PIN change screen, and BalanceListItem opens the recovery
            // e-mail screen.
            Choose(dashboard, dashboard.ProfileListItem);
            var pin = Assert.IsType<ChangePCPin>(Device.TopWindow);
            pin.oldPinPasswordBox.Password = "1111";
            pin.newPinPasswordBox.Password = "1234";
            pin.newPin2PasswordBox.Password = "4321";
            Press(Ok);
            Assert.Contains("message: " + GeneralResources.FensaTec_Msg_PasswdMismatch, Device.Screen);

            // While a PIN box holds the focus, the back key only takes it away.
            OnPhone(() => pin.newPinPasswordBox.Focus());
            Assert.Same(pin, PressBack());
            // The second back press closes the PIN screen and leaves the dashboard on top.
            Assert.Same(dashboard, PressBack());

            Choose(dashboard, dashboard.BalanceListItem);
            var email = Assert.IsType<ChangeRecoveryEmail>(Device.TopWindow);
            email.oldPinPasswordBox.Password = "1111";
            email.emailTextBox1.Text = email.emailTextBox2.Text = "parent@example";
            Press(Ok);
            Assert.Contains("message: " + GeneralResources.FensaTec_Msg_InvalidEmailFormat, Device.Screen);
            Assert.Same(dashboard, PressBack());

            // None of the back presses reached the app itself, so the app was never closed.
            Assert.DoesNotContain("app: closed", Device.Screen);
        }

        [Fact]
        public void ForgotPinOpensFromTheOptionsAndItsFailedRequestReachesTheHost()
        {
            var dashboard = OpenDashboard("parent@example.com");
            // OpenDashboard cleared the callbacks before opening; clearing again drops those that
            // opening the dashboard produced.
            page.Callbacks.Clear();

            Choose(dashboard, dashboard.HelpListItem);

            Assert.Contains("window: open ForgotPCPin", Device.Screen);
            // The help option opens ForgotPCPin, whose request fails and reaches the host as a
            // connection failure.
            AssertConnectionFailure(page, Device.Screen);
        }

        [Fact]
        public void TheHistorysButtonAsksForTheNextPage()
        {
            StartShown();
            // The dashboard is fetched without OpenDashboard, so the parent e-mail stays as
            // start-up left it.
            var dashboard = DashboardHolder.GetInstance(null);
            OnPhone(() =>
            {
                dashboard.Show();
                // Once the dashboard has asked for the first page, the PIN screen opens above it, so
                // that the failure of that request (hidden address) closes the PIN screen.
                Device.Dispatcher.BeginInvoke(new Action(() =>
                {
                    dashboard.ParentalOptions.SelectedItem = dashboard.ProfileListItem;
                    Device.Tap(dashboard.ParentalOptions);
                }));
            });
            // The first page holds ten copies of this one row, and the test then expects the
            // more-history button to ask for another page.
            var row = new JObject
            {
                [StringLookup.Lookup(1289521913)] = new JObject { [StringLookup.Lookup(1289521571)] = "0.99", [StringLookup.Lookup(1289521805)] = "$", [StringLookup.Lookup(1289521811)] = string.Empty },
                [StringLookup.Lookup(1289521538)] = "0"
            };
            var firstPage = new JObject { [StringLookup.Lookup(1289521729)] = new JArray(Enumerable.Repeat(row, 10)), [StringLookup.Lookup(1289522138)] = string.Empty };
            // The reply goes to the view model's GetDataFromService handler, not to the dashboard
            // itself.
            Reply(dashboard.GetViewModel(), "GetDataFromService", new JObject { [StringLookup.Lookup(1289528434)] = firstPage }.ToString());
            // Screen entries up to here are skipped, so the check below sees only what follows the
            // click.
            var shown = Device.Screen.Count;

            OnPhone(() => Device.Click(dashboard.MoreHistoryButton));

            // The next page's request fails here: it closes the dashboard, or a phone without network says so.
            var failure = NetworkInterface.GetIsNetworkAvailable() ? "window: close UserDashboard" : "message: " + GeneralResources.FensaTec_ERROR_Connection;
            // The failure arrives asynchronously, so the dispatcher is drained repeatedly for up
            // to 5000 milliseconds until the expected line appears. SpinUntil returns false on
            // timeout, and the assert then fails.
            Assert.True(SpinWait.SpinUntil(() =>
            {
                Device.RunUntilIdle();
                return Device.Screen.Skip(shown).Contains(failure);
            }, 5000));
        }

        [Fact]
        public void WhileTheNextPageIsLoadingTheHistoryStaysBusy()
        {
            StartShown();
            TransactionViewModel history = null;
            OnPhone(() => history = new TransactionViewModel());
            var busy = false;

            OnPhone(() =>
            {
                // LoadNextPage is private and is called by reflection. Busy is read in the same
                // OnPhone call, before any reply could run.
                typeof(TransactionViewModel).GetMethod("LoadNextPage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(history, null);
                busy = history.Busy;
            });

            Assert.True(busy);
        }

        [Fact]
        public void AnEnvironmentReplyWithNoSessionsLeavesTheEnvironmentUnknown()
        {
            StartShown();
            var dashboard = DashboardHolder.GetInstance(null);
            // The reply names LIVE but carries an empty object where the test name places the
            // sessions; FensaTecAPI.Environment must stay null after it.
            var data = new JObject { [StringLookup.Lookup(1289521973)] = "LIVE", [StringLookup.Lookup(1289521874)] = new JObject() };

            Reply(dashboard, "GetInfoCompleted", new JObject { [StringLookup.Lookup(1289528434)] = data }.ToString());

            Assert.Null(FensaTecAPI.Environment);
        }

        [Fact]
        public void UncheckingParentalControlAsksForThePinAndTheBackKeyClosesTheScreen()
        {
            var dashboard = OpenDashboard("parent@example.com");

            // With parental control on, the same check box opens TurnOffPC instead of the intro.
            OnPhone(() => Device.Click(dashboard.ParentalControlCheckBox));
            var turnOff = Assert.IsType<TurnOffPC>(Device.TopWindow);
            // OK with no PIN entered gives the invalid-PIN message and keeps TurnOffPC on top.
            Press(Ok);
            Assert.Contains("message: " + GeneralResources.FensaTec_ERROR_InvalidPin_Text, Device.Screen);
            Assert.Same(turnOff, Device.TopWindow);

            // The back key closes TurnOffPC without closing the app.
            Assert.NotSame(turnOff, PressBack());
            Assert.DoesNotContain("app: closed", Device.Screen);
        }

        [Fact]
        public void TheLinkButtonOpensTheLoginWhoseBackKeyReturnsToTheDashboard()
        {
            var dashboard = OpenDashboard(null);

            // LinkPurchaseButton opens the GoogleLogin screen above the dashboard.
            OnPhone(() => Device.Click(dashboard.LinkPurchaseButton));
            Assert.IsType<GoogleLogin>(Device.TopWindow);

            Assert.Same(dashboard, PressBack());
            Assert.DoesNotContain("app: closed", Device.Screen);
        }
    }
}
