using System.Windows.Controls;
using System.Windows.Media;

namespace BRIRETO.platform1.xaml
{
    /// <summary>
    /// States of a native menu button. NativeMenuController keeps one image per state, indexed by
    /// the state's value.
    /// </summary>
    public enum MenuButtonState
    {
        Normal,
        Highlighted,
        Disabled
    }

    /// <summary>
    /// A button of the native bottom menu: its label, the image of its state, whether it shows
    /// pressed, and a badge count. NativeMenuController sets them and listens to its Tap.
    /// </summary>
    public class NativeMenuButton : Control
    {
        public string MenuText { get; set; }

        public ImageSource MenuImageSource { get; set; }

        public bool IsPressed { get; set; }

        public int Count { get; set; }
    }
}
