/*
 * Drives three phone screen controls and checks what they show or store. It checks the progress
 * bar's text once its window opens, what the pin page writes to the application settings when
 * navigated to, and how the keypad caps input at four digits and handles its remove key.
 */
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Navigation;
using FensaTec.Resources;
using FensaTec.UI;
using WindowsPhone;
using Xunit;

namespace Tests.Sdk
{
    public class ScreenPartsTests : PhoneTest
    {
        [Fact]
        public void ProgressBarShowsItsLoadingTextOnceLoadedInAWindow()
        {
            var bar = new ProgressBar { LoadingText = "Loading" };
            var window = new ChildWindow { Content = bar };

            // The text block is read only after the window is shown, because the assertion expects
            // the text to be set once the bar has loaded inside the window.
            OnPhone(window.Show);

            Assert.Equal("Loading", bar.LoadingTextBlock.Text);
        }

        [Fact]
        public void ThePinPageKeepsNoPinInPlainTextInTheSettings()
        {
            var page = new ChangePin();
            page.TextBoxPin.Password = page.TextBoxPin2.Password = "1234";

            // OnNavigatedTo is not public, so reflection calls it with a Back navigation and a
            // null uri. Both saved entries are then expected to hold something other than the
            // typed digits.
            typeof(ChangePin).GetMethod("OnNavigatedTo", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { new NavigationEventArgs(null, NavigationMode.Back) });

            Assert.DoesNotContain("1234", (string)IsolatedStorageSettings.ApplicationSettings["pin1"]);
            Assert.DoesNotContain("1234", (string)IsolatedStorageSettings.ApplicationSettings["pin2"]);
        }

        [Fact]
        public void TheKeypadHoldsFourDigitsAndRemovesTheLast()
        {
            var pad = new keypad();
            var buttons = ((Panel)pad.LayoutRoot).Children.OfType<Button>().ToList();

            // The keys are five digits and then remove: the fifth press is expected to be ignored
            // at four digits, and remove drops the 4, leaving 123.
            foreach (var key in new[] { "1", "2", "3", "4", "5", GeneralResources.FensaTec_Char_Remove })
            {
                Device.Click(buttons.Single(b => (string)b.Content == key));
            }

            Assert.Equal("123", pad.TextBoxPin.Password);
        }
    }
}
