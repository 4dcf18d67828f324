using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Controls;
using System.Windows.Markup;
using FensaTec;
using FensaTec.Resources;
using FensaTec.UI;
using Microsoft.Phone.Controls;
using WindowsPhone;
using Xunit;

namespace Tests.Sdk
{
    public class DashboardScreensTests : SdkTest
    {
        // The screens' application bars hold cancel first, then OK.
        private const int Ok = 1;

        private HostPage page;

        /// <summary>The SDK started from a page that the phone's frame shows, so the back key reaches it.</summary>
        private void StartShown()
        {
            OnPhone(() => page = Start());
            new PhoneApplicationFrame { Content = page };
            page.Callbacks.Clear();
        }

        /// <summary>Opens the dashboard as its screens do; a parent e-mail means parental control is on.</summary>
        private UserDashboard OpenDashboard(string parentEmail)
        {
            StartShown();
            FensaTecAPI.GetSharedInstance().ParentUser.Email = parentEmail;
            UserDashboard dashboard = null;
            OnPhone(() => (dashboard = DashboardHolder.GetInstance(null)).Show());
            return dashboard;
        }

        private void Press(int button)
        {
            OnPhone(() => Device.Click(page.ApplicationBar.Buttons[button]));
        }

        private static void Choose(UserDashboard dashboard, ListBoxItem option)
        {
            OnPhone(() =>
            {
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
                shown = Device.TopWindow;
            });
            return shown;
        }

        [Fact]
        public void ShowUserDashboardOpensTheDashboard()
        {
            StartShown();

            OnPhone(() => FensaTecAPI.GetSharedInstance().ShowUserDashboard());

            if (NetworkInterface.GetIsNetworkAvailable())
            {
                // The parental status cannot be had (hidden address), and the failed purchase history closes the dashboard.
                Assert.Equal(new[] { "window: open UserDashboard", "window: close UserDashboard" }, Device.Screen.Where(l => l.StartsWith("window:")));
                Assert.Equal(new[] { ResultType.INFO + " " + GeneralResources.FensaTec_ERROR_Connection }, page.Callbacks);
            }
            else
            {
                Assert.DoesNotContain("window: open UserDashboard", Device.Screen);
                Assert.Contains("message: " + GeneralResources.FensaTec_ERROR_Connection, Device.Screen);
            }
        }

        [Fact]
        public void SettingUpParentalControlChecksThePinsAndTheEmailAndStopsAtTheLimitScreen()
        {
            var dashboard = OpenDashboard(null);

            OnPhone(() => Device.Click(dashboard.ParentalControlCheckBox));
            Assert.IsType<PCIntro>(Device.TopWindow);
            Press(Ok);
            var pin = Assert.IsType<ChangePCPin>(Device.TopWindow);
            pin.newPinPasswordBox.Password = "1234";
            pin.newPin2PasswordBox.Password = "4321";
            Press(Ok);
            Assert.Contains("message: " + GeneralResources.FensaTec_Msg_PasswdMismatch, Device.Screen);

            pin.newPin2PasswordBox.Password = "1234";
            Press(Ok);
            var email = Assert.IsType<ChangeRecoveryEmail>(Device.TopWindow);
            email.emailTextBox1.Text = email.emailTextBox2.Text = "parent@example";
            Press(Ok);
            Assert.Contains("message: " + GeneralResources.FensaTec_Msg_InvalidEmailFormat, Device.Screen);
            Assert.Same(email, Device.TopWindow);

            // ChangeTransactionLimit's view path is hidden: loading it throws.
            email.emailTextBox1.Text = email.emailTextBox2.Text = "parent@example.com";
            Assert.Throws<XamlParseException>(() => Press(Ok));
        }

        [Fact]
        public void TheOptionsOpenTheChangeScreensWhichCheckTheirInputAndTheBackKeyReturnsToTheDashboard()
        {
            var dashboard = OpenDashboard("parent@example.com");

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
            Assert.Same(dashboard, PressBack());

            Choose(dashboard, dashboard.BalanceListItem);
            var email = Assert.IsType<ChangeRecoveryEmail>(Device.TopWindow);
            email.oldPinPasswordBox.Password = "1111";
            email.emailTextBox1.Text = email.emailTextBox2.Text = "parent@example";
            Press(Ok);
            Assert.Contains("message: " + GeneralResources.FensaTec_Msg_InvalidEmailFormat, Device.Screen);
            Assert.Same(dashboard, PressBack());

            Assert.DoesNotContain("app: closed", Device.Screen);
        }

        [Theory]
        [InlineData("ReceiptListItem")]
        [InlineData("HelpListItem")]
        public void TheLimitAndForgotPinOptionsStopAtTheirHiddenViews(string option)
        {
            var dashboard = OpenDashboard("parent@example.com");

            Assert.Throws<XamlParseException>(() => Choose(dashboard, (ListBoxItem)dashboard.FindName(option)));
        }

        [Fact]
        public void UncheckingParentalControlAsksForThePinAndTheBackKeyClosesTheScreen()
        {
            var dashboard = OpenDashboard("parent@example.com");

            OnPhone(() => Device.Click(dashboard.ParentalControlCheckBox));
            var turnOff = Assert.IsType<TurnOffPC>(Device.TopWindow);
            Press(Ok);
            Assert.Contains("message: " + GeneralResources.FensaTec_ERROR_InvalidPin_Text, Device.Screen);
            Assert.Same(turnOff, Device.TopWindow);

            Assert.NotSame(turnOff, PressBack());
            Assert.DoesNotContain("app: closed", Device.Screen);
        }

        [Fact]
        public void TheLinkButtonOpensTheLoginWhoseBackKeyReturnsToTheDashboard()
        {
            var dashboard = OpenDashboard(null);

            OnPhone(() => Device.Click(dashboard.LinkPurchaseButton));
            Assert.IsType<GoogleLogin>(Device.TopWindow);

            Assert.Same(dashboard, PressBack());
            Assert.DoesNotContain("app: closed", Device.Screen);
        }
    }
}
