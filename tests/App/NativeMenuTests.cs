/*
 * Drives a NativeMenuController over two buttons in a Grid and checks what taps, selection,
 * enabling and visibility do to the navigation callback and to the buttons' images. Each test gets
 * a fresh controller from the constructor, which registers both buttons with a path and with
 * normal, highlighted and disabled image names. Taps are simulated through Device, and every path
 * handed to the callback is recorded in opened, in order.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using BRIRETO.platform1.xaml;
using WindowsPhone;
using Xunit;

namespace Tests.App
{
    public class NativeMenuTests : PhoneTest
    {
        private readonly Grid menu = new Grid();
        private readonly NativeMenuButton first = new NativeMenuButton();
        private readonly NativeMenuButton second = new NativeMenuButton();
        private readonly List<string> opened = new List<string>();
        private readonly NativeMenuController controller;

        public NativeMenuTests()
        {
            // The callback ignores the sender and keeps only the path, so opened lists every
            // navigation the controller made, in order.
            controller = new NativeMenuController(menu, (sender, path) => opened.Add(path));
            controller.RegisterButton(first, "/first");
            controller.SetButtonContent(first, "First", "n1.png", "h1.png", "d1.png");
            controller.RegisterButton(second, "/second");
            controller.SetButtonContent(second, "Second", "n2.png", "h2.png", "d2.png");
        }

        [Fact]
        public void ATapOpensTheButtonsPathUnlessTheButtonIsDisabled()
        {
            controller.SetButtonEnabled(first, false);
            Device.Tap(first);
            Device.Tap(second);
            // Selecting the second button does not stop a later tap on it from opening its path
            // again, which is why "/second" is expected twice.
            controller.SelectButtonByIndex(1);
            Device.Tap(second);

            Assert.Equal(new[] { "/second", "/second" }, opened);
            // The disabled first button shows the last image name given to SetButtonContent.
            Assert.Equal("d1.png", Image(first));
        }

        [Fact]
        public void SelectingAButtonHighlightsItAndReleasesThePreviousOne()
        {
            controller.SelectButtonByIndex(0);
            controller.SelectButtonByIndex(1);

            // Selecting index 1 puts the first button back to its normal image and its unpressed
            // state.
            Assert.Equal("n1.png", Image(first));
            Assert.False(first.IsPressed);
            Assert.Equal("h2.png", Image(second));
            Assert.True(second.IsPressed);
        }

        [Fact]
        public void OfflineTheMenuTakesNoTaps()
        {
            controller.SetAllButtonsEnabled(false);
            Device.Tap(first);
            controller.SetVisible(false);

            Assert.Empty(opened);
            Assert.Equal(Visibility.Collapsed, menu.Visibility);
        }

        /// <summary>The portal page's script message, handled as BrowserPage's ScriptNotify handler does.</summary>
        [Fact]
        public void AScriptMessagePairWithoutAValueIsSkipped()
        {
            // The page's constructor stops at its first hidden string, so the handler runs on a page that was never built.
            var page = (BrowserPage)RuntimeHelpers.GetUninitializedObject(typeof(BrowserPage));

            // Only that the call returns without throwing is checked: "badge&" has a key and
            // nothing after the separator.
            typeof(BrowserPage).GetMethod("RefreshButtonsFromScriptNotify", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { "badge&" });
        }

        private static string Image(NativeMenuButton button)
        {
            // The cast throws if the image source is not a BitmapImage. OriginalString returns the
            // URI text as it was given, so it compares equal to the names passed to
            // SetButtonContent.
            return ((BitmapImage)button.MenuImageSource).UriSource.OriginalString;
        }
    }
}
