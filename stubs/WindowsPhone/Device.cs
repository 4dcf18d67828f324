// Stand-in for the Windows Phone device itself: its screen (what it shows is recorded and
// reported), its buttons (back key, taps, keys) and the answers a user gives to message
// boxes. The phone host and the tests drive the device through this class; the phone's own
// API has no such class. Not the phone's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    public static class Device
    {
        private static readonly List<ChildWindow> windows = new List<ChildWindow>();
        private static readonly List<string> screen = new List<string>();

        /// <summary>What the device has shown, one line a thing: "kind: text".</summary>
        public static IList<string> Screen
        {
            get { lock (screen) { return screen.ToList(); } }
        }

        /// <summary>Raised for each thing the device shows (kind, text).</summary>
        public static event Action<string, string> Shown;

        /// <summary>Answers a message box (text, caption, buttons); when unset, OK.</summary>
        public static Func<string, string, MessageBoxButton, MessageBoxResult> MessageBoxAnswer;

        /// <summary>Answers to the next Guide message boxes (button index, or null when dismissed).</summary>
        public static readonly Queue<int?> GuideAnswers = new Queue<int?>();

        /// <summary>Answers a Guide message box that no queued answer covers (title, text, buttons, focused button).</summary>
        public static Func<string, string, IList<string>, int, int?> GuideAnswer;

        public static Dispatcher Dispatcher
        {
            get { return Dispatcher.UI; }
        }

        public static PhoneApplicationFrame Frame { get; internal set; }

        private static Page CurrentPage
        {
            get { return Frame == null ? null : Frame.Content as Page; }
        }

        /// <summary>The ChildWindows open now, the top one last.</summary>
        public static IList<ChildWindow> Windows
        {
            get { return windows.ToList(); }
        }

        public static ChildWindow TopWindow
        {
            get { return windows.LastOrDefault(); }
        }

        private static Control focused;

        /// <summary>Makes the UI dispatcher this thread's synchronization context, as the phone's UI thread has.</summary>
        public static void Attach()
        {
            SynchronizationContext.SetSynchronizationContext(Dispatcher.UI.SynchronizationContext);
        }

        public static bool RunUntilIdle(double seconds = 20)
        {
            return Dispatcher.UI.RunUntilIdle(TimeSpan.FromSeconds(seconds));
        }

        /// <summary>Forgets all state of the device between runs: windows, pages, queued work, answers, settings loaded, lifetime service.</summary>
        public static void Reset()
        {
            Dispatcher.UI.Reset();
            windows.Clear();
            lock (screen)
            {
                screen.Clear();
            }
            GuideAnswers.Clear();
            MessageBoxAnswer = null;
            GuideAnswer = null;
            Frame = null;
            focused = null;
            SystemTray.IsVisible = true;
            IsolatedStorageSettings.Unload();
            // The next run's app has its own lifetime service, with none of this run's handlers.
            new PhoneApplicationService();
        }

        public static void Launch()
        {
            Report("app", "launching");
            PhoneApplicationService.Current.RaiseLaunching();
        }

        /// <summary>The user leaves the app (the Start key): the service's Deactivated.</summary>
        public static void Deactivate()
        {
            PhoneApplicationService.Current.RaiseDeactivated();
            Report("app", "deactivated");
        }

        /// <summary>The user comes back to the app: the service's Activated.</summary>
        public static void Activate()
        {
            PhoneApplicationService.Current.RaiseActivated();
            Report("app", "activated");
        }

        /// <summary>The phone closes the app: the service's Closing.</summary>
        public static void Close()
        {
            PhoneApplicationService.Current.RaiseClosing();
            Report("app", "closed");
        }

        /// <summary>The hardware back key: the page may cancel it; else the frame goes back, or the app closes.</summary>
        public static void PressBack()
        {
            Report("key", "back");
            var page = CurrentPage as PhoneApplicationPage;
            var e = new CancelEventArgs();
            if (page != null)
            {
                page.RaiseBackKeyPress(e);
            }
            if (e.Cancel)
            {
                return;
            }
            if (Frame != null && Frame.CanGoBack)
            {
                Frame.GoBack();
            }
            else
            {
                Close();
            }
        }

        /// <summary>A tap on a button, check box, link or application bar button.</summary>
        public static void Click(object button)
        {
            var buttonBase = button as ButtonBase;
            if (buttonBase != null)
            {
                buttonBase.OnClick();
                return;
            }
            ((ApplicationBarIconButton)button).RaiseClick();
        }

        public static void Tap(UIElement element)
        {
            element.RaiseTap();
        }

        internal static bool SetFocus(Control control)
        {
            if (!control.IsEnabled || control.Visibility != Visibility.Visible)
            {
                return false;
            }
            if (focused == control)
            {
                return true;
            }
            var previous = focused;
            focused = control;
            if (previous != null)
            {
                previous.RaiseFocus(false);
            }
            control.RaiseFocus(true);
            return true;
        }

        internal static void Report(string kind, string text)
        {
            lock (screen)
            {
                screen.Add(kind + ": " + text);
            }
            var handler = Shown;
            if (handler != null)
            {
                handler(kind, text);
            }
        }

        internal static void WindowOpened(ChildWindow window)
        {
            windows.Remove(window);
            windows.Add(window);
            Report("window", "open " + window.GetType().Name);
        }

        internal static void WindowClosed(ChildWindow window)
        {
            windows.Remove(window);
            if (focused != null && !windows.Any())
            {
                focused = null;
            }
            Report("window", "close " + window.GetType().Name);
        }

        internal static void PageShown(Page page, Uri source, NavigationMode mode)
        {
            Report("page", page.GetType().Name + " (" + mode + " " + source + ")");
        }

        internal static MessageBoxResult ShowMessageBox(string text, string caption, MessageBoxButton button)
        {
            Report("message", string.IsNullOrEmpty(caption) ? text : caption + " | " + text);
            MessageBoxResult answer;
            if (MessageBoxAnswer != null)
            {
                answer = MessageBoxAnswer(text, caption, button);
            }
            else
            {
                answer = MessageBoxResult.OK;
            }
            if (button == MessageBoxButton.OK && answer != MessageBoxResult.OK)
            {
                answer = MessageBoxResult.OK;
            }
            return answer;
        }

        internal static int? ShowGuideMessageBox(string title, string text, IList<string> buttons, int focusButton)
        {
            Report("guide", title + " | " + text + " [" + string.Join(", ", buttons) + "]");
            if (GuideAnswers.Count > 0)
            {
                return GuideAnswers.Dequeue();
            }
            if (GuideAnswer != null)
            {
                return GuideAnswer(title, text, buttons, focusButton);
            }
            return focusButton;
        }
    }
}
