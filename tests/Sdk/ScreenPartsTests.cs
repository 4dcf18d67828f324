using System.Linq;
using System.Windows.Controls;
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

            OnPhone(window.Show);

            Assert.Equal("Loading", bar.LoadingTextBlock.Text);
        }

        [Fact]
        public void TheKeypadHoldsFourDigitsAndRemovesTheLast()
        {
            var pad = new keypad();
            var buttons = ((Panel)pad.LayoutRoot).Children.OfType<Button>().ToList();

            foreach (var key in new[] { "1", "2", "3", "4", "5", GeneralResources.FensaTec_Char_Remove })
            {
                Device.Click(buttons.Single(b => (string)b.Content == key));
            }

            Assert.Equal("123", pad.TextBoxPin.Password);
        }
    }
}
