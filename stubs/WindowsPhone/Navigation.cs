// Stand-in for the Windows Phone SDK (System.Windows.Navigation): page navigation inside the
// phone's frame, headless. A navigation runs on the UI dispatcher, as on the phone: the page
// is found from its XAML address, created, and told OnNavigatedFrom/To; the back stack keeps
// the pages. Not the phone's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace System.Windows.Navigation
{
    public enum NavigationMode
    {
        New,
        Back
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri, NavigationMode mode)
        {
            Uri = uri;
            NavigationMode = mode;
        }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigatingCancelEventArgs : CancelEventArgs
    {
        public NavigatingCancelEventArgs(Uri uri, bool isNavigationInitiator)
        {
            Uri = uri;
            IsNavigationInitiator = isNavigationInitiator;
        }

        public Uri Uri { get; private set; }

        public bool IsNavigationInitiator { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }

        public bool Handled { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);

    public delegate void LoadCompletedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public sealed class JournalEntry : DependencyObject
    {
        internal JournalEntry(Uri source, Page page)
        {
            Page = page;
        }

        public Uri Source { get; private set; }

        internal Page Page { get; private set; }
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(Uri uri)
        {
            QueryString = new Dictionary<string, string>();
            var text = uri == null ? string.Empty : uri.OriginalString;
            var mark = text.IndexOf('?');
            if (mark < 0)
            {
                return;
            }
            foreach (var pair in text.Substring(mark + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var equals = pair.IndexOf('=');
                var key = equals < 0 ? pair : pair.Substring(0, equals);
                var value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                QueryString[Uri.UnescapeDataString(key)] = Uri.UnescapeDataString(value);
            }
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    /// <summary>The frame's navigation: Navigate and GoBack run on the UI dispatcher.</summary>
    public sealed class NavigationService
    {
        private readonly PhoneApplicationFrame frame;
        private readonly LinkedList<JournalEntry> backStack = new LinkedList<JournalEntry>();

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public Uri CurrentSource { get; private set; }

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        public IEnumerable<JournalEntry> BackStack
        {
            get { return backStack.ToList(); }
        }

        public event NavigatedEventHandler Navigated;

        public event NavigatingCancelEventHandler Navigating;

        public event NavigationFailedEventHandler NavigationFailed;

        public bool Navigate(Uri source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            frame.Dispatcher.BeginInvoke(new Action(() => Go(source, NavigationMode.New, null)));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack)
            {
                throw new InvalidOperationException("The back stack is empty.");
            }
            frame.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (backStack.Count == 0)
                {
                    return;
                }
                var entry = backStack.First.Value;
                Go(entry.Source, NavigationMode.Back, entry);
            }));
        }

        public JournalEntry RemoveBackEntry()
        {
            if (backStack.Count == 0)
            {
                return null;
            }
            var entry = backStack.First.Value;
            backStack.RemoveFirst();
            return entry;
        }

        private void Go(Uri source, NavigationMode mode, JournalEntry entry)
        {
            var current = frame.Content as Page;
            var navigating = new NavigatingCancelEventArgs(source, true);
            if (current != null)
            {
                current.RaiseNavigatingFrom(navigating);
            }
            if (!navigating.Cancel && Navigating != null)
            {
                Navigating(frame, navigating);
            }
            if (navigating.Cancel)
            {
                return;
            }

            Page next;
            if (entry != null)
            {
                next = entry.Page;
            }
            else
            {
                try
                {
                    next = CreatePage(source);
                }
                catch (Exception e)
                {
                    var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    var failed = new NavigationFailedEventArgs(inner);
                    if (NavigationFailed != null)
                    {
                        NavigationFailed(frame, failed);
                    }
                    if (!failed.Handled)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(inner).Throw();
                    }
                    return;
                }
            }

            if (current != null)
            {
                current.RaiseNavigatedFrom(new NavigationEventArgs(source, mode));
                if (mode == NavigationMode.New)
                {
                    backStack.AddFirst(new JournalEntry(CurrentSource, current));
                }
                FrameworkElement.RaiseUnloaded(current);
            }
            if (mode == NavigationMode.Back)
            {
                backStack.RemoveFirst();
            }

            next.NavigationService = this;
            next.NavigationContext = new NavigationContext(source);
            CurrentSource = source;
            frame.Content = next;
            WindowsPhone.Device.PageShown(next, source, mode);
            var navigated = new NavigationEventArgs(source, mode);
            next.RaiseNavigatedTo(navigated);
            if (Navigated != null)
            {
                Navigated(frame, navigated);
            }
            frame.RaiseNavigated(navigated);
            frame.Dispatcher.BeginInvoke(new Action(() => FrameworkElement.RaiseLoaded(next)));
        }

        /// <summary>Finds the page's XAML among the loaded assemblies' resources and creates its class.</summary>
        private static Page CreatePage(Uri source)
        {
            var path = source.OriginalString;
            var mark = path.IndexOf('?');
            if (mark >= 0)
            {
                path = path.Substring(0, mark);
            }
            var component = path.IndexOf(";component/", StringComparison.Ordinal);
            if (component >= 0)
            {
                path = path.Substring(component + ";component/".Length);
            }
            path = path.TrimStart('/');
            var type = global::WindowsPhone.XamlLoader.FindClass(path);
            if (type == null)
            {
                throw new InvalidOperationException("No XAML page at " + source.OriginalString);
            }
            return (Page)Activator.CreateInstance(type, true);
        }
    }
}
