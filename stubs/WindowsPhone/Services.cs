// Stand-in for the Windows Phone SDK (Microsoft.Phone.Info, .Notification, .Tasks and XNA's
// GamerServices): the device's properties answered from this machine, a push channel whose
// address points at this machine, tasks and Guide message boxes recorded on the device's
// screen. Not the phone's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Microsoft.Phone.Info
{
    /// <summary>The device's extended properties, answered from this machine.</summary>
    public static class DeviceExtendedProperties
    {
        public static object GetValue(string propertyName)
        {
            if (propertyName != "DeviceUniqueId")
            {
                throw new ArgumentOutOfRangeException("propertyName", propertyName, "No such device property.");
            }
            return MachineId();
        }

        /// <summary>A 20-byte id of this machine, as the phone's DeviceUniqueId is.</summary>
        private static byte[] MachineId()
        {
            string seed = null;
            foreach (var path in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
            {
                if (File.Exists(path))
                {
                    seed = File.ReadAllText(path).Trim();
                    break;
                }
            }
            using (var sha = SHA1.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(seed ?? System.Environment.MachineName));
            }
        }
    }

    public static class DeviceStatus
    {
        public static string DeviceName
        {
            get { return System.Environment.MachineName; }
        }
    }
}

namespace Microsoft.Phone.Notification
{
    public class NotificationChannelUriEventArgs : EventArgs
    {
        public NotificationChannelUriEventArgs(Uri channelUri)
        {
            ChannelUri = channelUri;
        }

        public Uri ChannelUri { get; private set; }
    }

    /// <summary>
    /// A push channel, headless: opening it gives it an address on this machine (there is no
    /// push service here); channels stay known by name for the rest of the run.
    /// </summary>
    public class HttpNotificationChannel
    {
        private static readonly Dictionary<string, HttpNotificationChannel> channels = new Dictionary<string, HttpNotificationChannel>();

        public HttpNotificationChannel(string channelName)
        {
            ChannelName = channelName;
        }

        public string ChannelName { get; private set; }

        public Uri ChannelUri { get; private set; }

        public bool IsShellTileBound { get; private set; }

        public bool IsShellToastBound { get; private set; }

        public event EventHandler<NotificationChannelUriEventArgs> ChannelUriUpdated;

        public static HttpNotificationChannel Find(string channelName)
        {
            HttpNotificationChannel channel;
            lock (channels)
            {
                channels.TryGetValue(channelName, out channel);
            }
            return channel;
        }

        public void Open()
        {
            lock (channels)
            {
                if (channels.ContainsKey(ChannelName))
                {
                    throw new InvalidOperationException("The channel is already open.");
                }
                channels[ChannelName] = this;
            }
            var address = System.Environment.GetEnvironmentVariable("PHONE_PUSH_SERVICE") ?? "http://localhost:8088/push/";
            Dispatcher.UI.BeginInvoke(new Action(() =>
            {
                ChannelUri = new Uri(address + Uri.EscapeDataString(ChannelName) + "/" + Guid.NewGuid().ToString("N"));
                if (ChannelUriUpdated != null)
                {
                    ChannelUriUpdated(this, new NotificationChannelUriEventArgs(ChannelUri));
                }
            }));
        }

        public void BindToShellTile()
        {
            IsShellTileBound = true;
        }

        public void BindToShellToast()
        {
            IsShellToastBound = true;
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum MarketplaceContentType
    {
        Applications
    }

    /// <summary>Opens the store's page for an app: on this device it is recorded on the screen.</summary>
    public sealed class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }

        public string ContentIdentifier { get; set; }

        public void Show()
        {
            WindowsPhone.Device.Report("marketplace", ContentType + " " + ContentIdentifier);
        }
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Warning
    }

    public class GuideAlreadyVisibleException : Exception
    {
        public GuideAlreadyVisibleException() : base("A Guide message box is already shown.")
        {
        }
    }

    /// <summary>XNA's Guide message box: shown on the device's screen, answered by the device.</summary>
    public static class Guide
    {
        private static int visible;

        private sealed class Result : IAsyncResult
        {
            public object AsyncState { get; set; }

            public WaitHandle AsyncWaitHandle { get; set; }

            public bool CompletedSynchronously { get; set; }

            public bool IsCompleted { get; set; }

            public int? Answer { get; set; }
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            if (Interlocked.CompareExchange(ref visible, 1, 0) != 0)
            {
                throw new GuideAlreadyVisibleException();
            }
            var labels = buttons.ToList();
            var result = new Result { AsyncState = state, AsyncWaitHandle = new ManualResetEvent(false) };
            result.Answer = WindowsPhone.Device.ShowGuideMessageBox(title, text, labels, focusButton);
            result.IsCompleted = true;
            Volatile.Write(ref visible, 0);
            ((ManualResetEvent)result.AsyncWaitHandle).Set();
            if (callback != null)
            {
                // The phone calls back on a thread of its own, not on the UI thread.
                var dispatcher = Dispatcher.UI;
                dispatcher.OperationStarted();
                Task.Run(() =>
                {
                    try
                    {
                        callback(result);
                    }
                    finally
                    {
                        dispatcher.OperationCompleted();
                    }
                });
            }
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Result)result).Answer;
        }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    /// <summary>Placeholder: the code imports this namespace and uses none of its types.</summary>
    public enum NetworkInterfaceType
    {
        None
    }
}
