// Stand-in for the Windows Phone SDK (System.Windows.Input, System.Windows.Media and its
// Imaging and Animation namespaces), headless: input arguments, images that keep their
// address, the visual tree over the element tree, storyboards that set their end values.
// Not the phone's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace System.Windows.Input
{
    public enum Key
    {
        Enter = 3
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; private set; }

        public int PlatformKeyCode { get; private set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public class MouseButtonEventArgs : RoutedEventArgs
    {
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public enum InputScopeNameValue
    {
        EmailSmtpAddress
    }

    public sealed class InputScopeName
    {
        public InputScopeNameValue NameValue { get; set; }
    }

    public sealed class InputScope
    {
        public InputScope()
        {
            Names = new List<InputScopeName>();
        }

        public IList<InputScopeName> Names { get; private set; }
    }
}

namespace System.Windows.Media
{
    public abstract class ImageSource : DependencyObject
    {
    }

    /// <summary>The visual tree: on this headless device, the tree of elements itself.</summary>
    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            return reference.LogicalParent;
        }

        public static int GetChildrenCount(DependencyObject reference)
        {
            return reference.LogicalChildren.Count();
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return reference.LogicalChildren.ElementAt(childIndex);
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }

        internal DependencyObject Target { get; set; }

        internal PropertyPath TargetProperty { get; set; }

        internal abstract void ApplyEnd();
    }

    public sealed class TimelineCollection : List<Timeline>
    {
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }

        public double? To { get; set; }

        internal override void ApplyEnd()
        {
            if (Target == null || TargetProperty == null || !To.HasValue)
            {
                return;
            }
            var property = Target.GetType().GetProperty(TargetProperty.Path, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.PropertyType == typeof(double))
            {
                property.SetValue(Target, To.Value);
            }
        }
    }

    /// <summary>A storyboard: nothing is drawn, so Begin sets each animation's end value and completes.</summary>
    public sealed class Storyboard : Timeline
    {
        public Storyboard()
        {
            Children = new TimelineCollection();
        }

        public TimelineCollection Children { get; private set; }

        public event EventHandler Completed;

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            timeline.Target = target;
        }

        public static void SetTargetProperty(Timeline timeline, PropertyPath path)
        {
            timeline.TargetProperty = path;
        }

        public void Begin()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ApplyEnd();
                var handler = Completed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }));
        }

        internal override void ApplyEnd()
        {
            foreach (var child in Children)
            {
                child.ApplyEnd();
            }
        }
    }
}
