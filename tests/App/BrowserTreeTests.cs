/*
 * Checks the tree-walking helpers on small trees built by hand, so the expected results can be
 * read straight from the setup.
 */
using System.Linq;
using System.Windows;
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

            // The last Border found below the browser is its own first visual child. So the walk
            // never leaves the browser to reach the Border added beside it in the grid.
            Assert.Same(VisualTreeHelper.GetChild(browser, 0), VisualTreeHelperEx.Descendants<Border>(browser).Last());
        }

        [Fact]
        public void EachWalkGoesWhereItsNameSays()
        {
            var root = new Grid();
            var first = new Border();
            var middle = new StackPanel();
            var text = new TextBlock();
            var last = new Border();
            middle.Children.Add(text);
            root.Children.Add(first);
            root.Children.Add(middle);
            root.Children.Add(last);
            // The set-based helpers take a sequence of starting elements. Here the set holds only
            // the middle panel.
            var set = new DependencyObject[] { middle };

            Assert.Equal(new DependencyObject[] { text }, set.Children());
            Assert.Equal(new DependencyObject[] { text }, set.LogicalChildren());
            Assert.Equal(new DependencyObject[] { text }, set.ChildrenOfType<TextBlock>());
            // The root has no parent, so the walk up from the middle panel yields the root alone.
            Assert.Equal(new DependencyObject[] { root }, set.Ancestors());
            // The walk up from the text skips the middle panel, which is not a Grid, and yields
            // the root.
            Assert.Equal(new DependencyObject[] { root }, new DependencyObject[] { text }.Ancestors<Grid>());
            Assert.Equal(new DependencyObject[] { root }, new DependencyObject[] { text }.AncestorsOfType<Grid>());

            Assert.Equal(new DependencyObject[] { text }, middle.Children<TextBlock>());
            // The panel itself is left out. The two Borders come in tree order, and the Previous
            // and Next walks split them by their position relative to the panel.
            Assert.Equal(new DependencyObject[] { first, last }, middle.Siblings<Border>());
            Assert.Equal(new DependencyObject[] { first }, middle.PreviousSiblings<Border>());
            Assert.Equal(new DependencyObject[] { last }, middle.NextSiblings<Border>());
            // The starting element counts in TreeWalk, so the panel itself is the one StackPanel
            // found.
            Assert.Equal(new DependencyObject[] { middle }, middle.TreeWalk<StackPanel>());
        }
    }
}
