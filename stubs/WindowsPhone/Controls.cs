// Stand-in for the Windows Phone SDK (System.Windows.Controls and its Primitives, the
// ChildWindow of System.Windows.Controls.dll, System.Windows.Shapes), headless: controls keep
// their values and raise their events; a ChildWindow runs its open and close lifecycle on the
// one UI dispatcher. Not the phone's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        private bool isEnabled = true;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        protected object DefaultStyleKey { get; set; }

        public bool Focus()
        {
            return WindowsPhone.Device.SetFocus(this);
        }
    }

    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                Adopt(this, value);
            }
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get
            {
                var child = content as DependencyObject;
                if (child != null)
                {
                    yield return child;
                }
            }
        }
    }

    public class UserControl : Control
    {
        private UIElement content;

        public UIElement Content
        {
            get { return content; }
            set
            {
                content = value;
                Adopt(this, value);
            }
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get
            {
                if (content != null)
                {
                    yield return content;
                }
            }
        }
    }

    /// <summary>A popup window over the page: Show and Close run the phone's lifecycle, headless.</summary>
    public class ChildWindow : ContentControl
    {
        internal bool IsOpen { get; private set; }

        public event EventHandler<CancelEventArgs> Closing;

        public event EventHandler Closed;

        public void Show()
        {
            if (IsOpen)
            {
                return;
            }
            IsOpen = true;
            WindowsPhone.Device.WindowOpened(this);
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (IsOpen)
                {
                    FrameworkElement.RaiseLoaded(this);
                    OnOpened();
                }
            }));
        }

        public void Close()
        {
            if (!IsOpen)
            {
                return;
            }
            var e = new CancelEventArgs();
            OnClosing(e);
            if (e.Cancel)
            {
                return;
            }
            IsOpen = false;
            WindowsPhone.Device.WindowClosed(this);
            FrameworkElement.RaiseUnloaded(this);
            Dispatcher.BeginInvoke(new Action(() => OnClosed(EventArgs.Empty)));
        }

        protected virtual void OnOpened()
        {
        }

        protected virtual void OnClosing(CancelEventArgs e)
        {
            var handler = Closing;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnClosed(EventArgs e)
        {
            var handler = Closed;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }

        public NavigationContext NavigationContext { get; internal set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        internal void RaiseNavigatedTo(NavigationEventArgs e)
        {
            OnNavigatedTo(e);
        }

        internal void RaiseNavigatedFrom(NavigationEventArgs e)
        {
            OnNavigatedFrom(e);
        }

        internal void RaiseNavigatingFrom(NavigatingCancelEventArgs e)
        {
            OnNavigatingFrom(e);
        }
    }

    public class Frame : ContentControl
    {
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly DependencyObject owner;

        internal UIElementCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            DependencyObject.Adopt(owner, item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            base.SetItem(index, item);
            DependencyObject.Adopt(owner, item);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get { return Children.Cast<DependencyObject>(); }
        }
    }

    public sealed class RowDefinition : DependencyObject
    {
        public GridLength Height { get; set; }
    }

    public sealed class ColumnDefinition : DependencyObject
    {
        public GridLength Width { get; set; }
    }

    public class Grid : Panel
    {
        public Grid()
        {
            RowDefinitions = new List<RowDefinition>();
            ColumnDefinitions = new List<ColumnDefinition>();
        }

        public List<RowDefinition> RowDefinitions { get; private set; }

        public List<ColumnDefinition> ColumnDefinitions { get; private set; }

        public static void SetRow(UIElement element, int value)
        {
            element.SetAttached("Grid.Row", value);
        }

        public static void SetColumn(UIElement element, int value)
        {
            element.SetAttached("Grid.Column", value);
        }

        public static void SetColumnSpan(UIElement element, int value)
        {
            element.SetAttached("Grid.ColumnSpan", value);
        }
    }

    public class StackPanel : Panel
    {
    }

    public class Canvas : Panel
    {
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class Border : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        private string text = string.Empty;

        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; }
        }

        public TextWrapping TextWrapping { get; set; }

        public double FontSize { get; set; }
    }

    public class TextBox : Control
    {
        private string text = string.Empty;

        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; }
        }

        public int MaxLength { get; set; }

        public InputScope InputScope { get; set; }
    }

    public sealed class PasswordBox : Control
    {
        private string password = string.Empty;

        public string Password
        {
            get { return password; }
            set { password = value ?? string.Empty; }
        }

        public int MaxLength { get; set; }
    }

    public sealed class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ItemsControl : Control
    {
        private readonly List<object> items = new List<object>();
        private IEnumerable itemsSource;

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                OnItemsChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>The items shown: the ItemsSource when one is set, else the items added.</summary>
        public IList Items
        {
            // With an ItemsSource set, this stub returns a new list on every read, so an Add to it
            // is silently lost, unlike Silverlight, where changing Items throws
            // InvalidOperationException while ItemsSource is in use.
            get { return itemsSource != null ? itemsSource.Cast<object>().ToList() : items; }
        }

        protected virtual void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get { return items.OfType<DependencyObject>(); }
        }
    }

    public class ListBox : Selector
    {
    }

    public class ListBoxItem : ContentControl
    {
    }

    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
    }

    public class CheckBox : ToggleButton
    {
    }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        public System.Windows.Input.ICommand Command { get; set; }

        internal virtual void OnClick()
        {
            if (!IsEnabled)
            {
                return;
            }
            var handler = Click;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs());
            }
            if (Command != null)
            {
                // Runs the Command with a null parameter and without asking CanExecute;
                // Silverlight passes CommandParameter and keeps the button disabled while
                // CanExecute is false.
                Command.Execute(null);
            }
        }
    }

    public class ToggleButton : ButtonBase
    {
        private bool? isChecked = false;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                // A null value raises Unchecked in this stub, unlike Silverlight, which raises
                // Indeterminate for null.
                var handler = value == true ? Checked : Unchecked;
                if (handler != null)
                {
                    handler(this, new RoutedEventArgs());
                }
            }
        }

        public event RoutedEventHandler Checked;

        public event RoutedEventHandler Unchecked;

        internal override void OnClick()
        {
            if (!IsEnabled)
            {
                return;
            }
            IsChecked = IsChecked != true;
            base.OnClick();
        }
    }

    public abstract class Selector : ItemsControl
    {
        private int selectedIndex = -1;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set { Select(value); }
        }

        public object SelectedItem
        {
            get
            {
                var list = Items;
                return selectedIndex >= 0 && selectedIndex < list.Count ? list[selectedIndex] : null;
            }
            set { Select(Items.IndexOf(value)); }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            selectedIndex = -1;
        }

        private void Select(int index)
        {
            if (index < -1 || index >= Items.Count)
            {
                throw new ArgumentOutOfRangeException("value");
            }
            if (index == selectedIndex)
            {
                return;
            }
            selectedIndex = index;
            var handler = SelectionChanged;
            if (handler != null)
            {
                // The args carry no AddedItems or RemovedItems here, unlike Silverlight's
                // SelectionChangedEventArgs.
                handler(this, new SelectionChangedEventArgs());
            }
        }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
    }
}
