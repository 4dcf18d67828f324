using System.Windows.Controls;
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
            Assert.Same(bar.LoadingTextBlock, bar.FindName("LoadingTextBlock"));
        }
    }
}
