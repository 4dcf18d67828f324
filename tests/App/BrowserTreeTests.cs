using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Xunit;

namespace Tests.App
{
    public class BrowserTreeTests : PhoneTest
    {
        /// <summary>The walk BrowserPage's Loaded takes to find the browser's Border.</summary>
        [Fact]
        public void DescendantsOfTypeWalkInsideTheElement()
        {
            var browser = new WebBrowser();
            var grid = new Grid();
            grid.Children.Add(browser);
            grid.Children.Add(new Border());

            Assert.Same(VisualTreeHelper.GetChild(browser, 0), VisualTreeHelperEx.Descendants<Border>(browser).Last());
        }
    }
}
