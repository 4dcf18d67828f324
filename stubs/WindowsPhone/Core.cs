// Stand-in for the Windows Phone SDK (System.Windows): the element base classes, message boxes
// and the application object, headless. Properties keep their values, events can be raised,
// nothing is drawn. Not the phone's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

namespace System.Windows
{
    public class DependencyObject
    {
        private Dictionary<string, object> attached;
        private List<KeyValuePair<System.Reflection.PropertyInfo, string>> bindings;

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.UI; }
        }

        internal DependencyObject LogicalParent { get; set; }

        internal virtual IEnumerable<DependencyObject> LogicalChildren
        {
            get { yield break; }
        }

        internal void SetAttached(string name, object value)
        {
            if (attached == null)
            {
                attached = new Dictionary<string, object>();
            }
            attached[name] = value;
        }

        /// <summary>A one-way {Binding Path}: the property follows the path on the nearest DataContext.</summary>
        internal void AddBinding(System.Reflection.PropertyInfo property, string path)
        {
            if (bindings == null)
            {
                bindings = new List<KeyValuePair<System.Reflection.PropertyInfo, string>>();
            }
            bindings.Add(new KeyValuePair<System.Reflection.PropertyInfo, string>(property, path));
            UpdateBindings(this);
        }

        /// <summary>Re-reads the bindings of this element and of its tree.</summary>
        internal static void UpdateBindings(DependencyObject root)
        {
            if (root.bindings != null)
            {
                object source = null;
                for (var scope = root; scope != null && source == null; scope = scope.LogicalParent)
                {
                    var element = scope as FrameworkElement;
                    source = element == null ? null : element.DataContext;
                }
                foreach (var binding in root.bindings)
                {
                    object value = source;
                    foreach (var part in binding.Value.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        value = value == null ? null : value.GetType().GetProperty(part).GetValue(value);
                    }
                    binding.Key.SetValue(root, value);
                }
            }
            foreach (var child in new List<DependencyObject>(root.LogicalChildren))
            {
                UpdateBindings(child);
            }
        }

        internal static void Adopt(DependencyObject parent, object child)
        {
            var element = child as DependencyObject;
            if (element != null)
            {
                element.LogicalParent = parent;
            }
        }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum HorizontalAlignment
    {
        /// <summary>
        /// Right is the only value and, as 0, the default of every element in this stub, unlike
        /// Silverlight, whose default is Stretch.
        /// </summary>
        Right
    }

    public enum TextWrapping
    {
        /// <summary>
        /// Wrap is the only value and so TextBlock's default in this stub, unlike Silverlight,
        /// which defaults to NoWrap.
        /// </summary>
        Wrap
    }

    public enum GridUnitType
    {
        Auto,
        Pixel,
        Star
    }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom) : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }
    }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type) : this()
        {
            Value = value;
            GridUnitType = type;
        }

        public static GridLength Auto
        {
            get { return new GridLength(1, GridUnitType.Auto); }
        }

        public double Value { get; private set; }

        public GridUnitType GridUnitType { get; private set; }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) : this()
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; private set; }
    }

    public sealed class PropertyPath
    {
        public PropertyPath(string path, params object[] pathParameters)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    public class Style
    {
    }

    public sealed class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject
    {
        private double opacity = 1;

        public Visibility Visibility { get; set; }

        public double Opacity
        {
            get { return opacity; }
            set { opacity = value; }
        }

        public event EventHandler<GestureEventArgs> Tap;

        public event EventHandler<GestureEventArgs> DoubleTap;

        public event KeyEventHandler KeyDown;

        public event RoutedEventHandler GotFocus;

        public event RoutedEventHandler LostFocus;

        public event MouseButtonEventHandler MouseLeftButtonUp;

        internal void RaiseTap()
        {
            // A disabled control takes no input.
            var control = this as Control;
            if (control != null && !control.IsEnabled)
            {
                return;
            }
            var handler = Tap;
            if (handler != null)
            {
                handler(this, new GestureEventArgs());
            }
            var mouse = MouseLeftButtonUp;
            if (mouse != null)
            {
                mouse(this, new MouseButtonEventArgs());
            }
        }

        internal void RaiseFocus(bool got)
        {
            var handler = got ? GotFocus : LostFocus;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs());
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        private Dictionary<string, object> nameScope;
        private bool loaded;

        public string Name { get; set; }

        private object dataContext;

        public object DataContext
        {
            get { return dataContext; }
            set
            {
                dataContext = value;
                UpdateBindings(this);
            }
        }

        public Thickness Margin { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public Style Style { get; set; }

        public XmlLanguage Language { get; set; }

        public event RoutedEventHandler Loaded;

        public event RoutedEventHandler Unloaded;

        public virtual void OnApplyTemplate()
        {
        }

        public object FindName(string name)
        {
            for (DependencyObject scope = this; scope != null; scope = scope.LogicalParent)
            {
                var element = scope as FrameworkElement;
                object found;
                if (element != null && element.nameScope != null && element.nameScope.TryGetValue(name, out found))
                {
                    return found;
                }
            }
            return null;
        }

        internal void RegisterName(string name, object value)
        {
            if (nameScope == null)
            {
                nameScope = new Dictionary<string, object>();
            }
            nameScope[name] = value;
        }

        /// <summary>Raises Loaded on this element and its tree, once while it stays attached.</summary>
        internal static void RaiseLoaded(DependencyObject root)
        {
            var element = root as FrameworkElement;
            if (element != null && !element.loaded)
            {
                element.loaded = true;
                var handler = element.Loaded;
                if (handler != null)
                {
                    handler(element, new RoutedEventArgs());
                }
            }
            foreach (var child in new List<DependencyObject>(root.LogicalChildren))
            {
                RaiseLoaded(child);
            }
        }

        internal static void RaiseUnloaded(DependencyObject root)
        {
            var element = root as FrameworkElement;
            if (element != null && element.loaded)
            {
                element.loaded = false;
                var handler = element.Unloaded;
                if (handler != null)
                {
                    handler(element, new RoutedEventArgs());
                }
            }
            foreach (var child in new List<DependencyObject>(root.LogicalChildren))
            {
                RaiseUnloaded(child);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplateVisualStateAttribute : Attribute
    {
        public string Name { get; set; }

        public string GroupName { get; set; }
    }

    public class VisualStateManager : DependencyObject
    {
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            // Records the name and always returns true, even for a state no template defines;
            // Silverlight returns false when the state is not found.
            control.SetAttached("VisualState", stateName);
            return true;
        }
    }

    public enum MessageBoxResult
    {
        OK = 1,
        Cancel = 2
    }

    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1
    }

    /// <summary>The device's message box: the text is shown (recorded) and the device answers.</summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, string.Empty, MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return WindowsPhone.Device.ShowMessageBox(messageBoxText, caption, button);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exception)
        {
            ExceptionObject = exception;
        }

        public Exception ExceptionObject { get; private set; }

        public bool Handled { get; set; }
    }

    public class Application
    {
        private static Application current;
        private UIElement rootVisual;

        public Application()
        {
            current = this;
            Resources = new ResourceDictionary();
            ApplicationLifetimeObjects = new List<object>();
        }

        public static Application Current
        {
            get { return current; }
        }

        public ResourceDictionary Resources { get; private set; }

        public IList<object> ApplicationLifetimeObjects { get; private set; }

        public UIElement RootVisual
        {
            get { return rootVisual; }
            set
            {
                rootVisual = value;
                if (value != null)
                {
                    FrameworkElement.RaiseLoaded(value);
                }
            }
        }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            global::WindowsPhone.XamlLoader.Load(component, resourceLocator);
        }

        /// <summary>Offers an exception to the app's handler; true when the app handled it.</summary>
        internal bool OfferUnhandled(Exception e)
        {
            var handler = UnhandledException;
            if (handler == null)
            {
                return false;
            }
            var args = new ApplicationUnhandledExceptionEventArgs(e);
            handler(this, args);
            return args.Handled;
        }
    }
}

namespace System.Windows.Markup
{
    public sealed class XmlLanguage
    {
        private XmlLanguage()
        {
        }

        public static XmlLanguage GetLanguage(string ietfLanguageTag)
        {
            // The tag is ignored and each call gives a new object with no tag, unlike Silverlight,
            // whose XmlLanguage keeps the IETF tag it was given.
            return new XmlLanguage();
        }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message)
        {
        }
    }
}

namespace System.Windows.Ink
{
    /// <summary>Placeholder: the code imports this namespace and uses none of its types.</summary>
    public sealed class Stroke
    {
    }
}

namespace System.Windows.Documents
{
    /// <summary>Placeholder: the code imports this namespace and uses none of its types.</summary>
    public sealed class LineBreak
    {
    }
}

namespace System.Windows.Resources
{
    /// <summary>Placeholder: the code imports this namespace and uses none of its types.</summary>
    public sealed class StreamResourceInfo
    {
    }
}

namespace System.Device.Location
{
    /// <summary>Placeholder: the code imports this namespace and uses none of its types.</summary>
    public sealed class GeoCoordinate
    {
    }
}
