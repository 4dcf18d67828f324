using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Notification;
using System.Linq;
using Microsoft.Phone.Shell;
using BRIRETO.platform1;

sealed class PushChannel
{
    static PushChannel _instance;
    HttpNotificationChannel _channel;
    EventHandler<NotificationChannelUriEventArgs> _channelUriUpdated;

    private PushChannel()
    {
        // Obtain the channel, or create a new one. 
        // Channel names cannot exceed 25 characters.

        // Set the name of the channel for the first time.  
        if (ActivationStore.GetInstance().GetPushChannelName() == String.Empty)
        { ActivationStore.GetInstance().SetPushChannelName(AppConfig.Instance.AppQualifiedName + ".ServerCommands"); ActivationStore.GetInstance().Save(); }

        // This attempts to re-open the HttpNotificationChannel
        // after the user terminates the app.
        try
        {
            // Find returns null when no channel of this name exists yet, so a channel that is
            // still open is reused instead of being opened twice.
            _channel = HttpNotificationChannel.Find(ActivationStore.GetInstance().GetPushChannelName());
            // If we did not already have a channel stored in settings
            // that we could find, create a new HttpNotificationChannel.
            if (_channel == null)
            {
                // Only a new channel is opened; a found channel is already open.
                _channel = new HttpNotificationChannel(ActivationStore.GetInstance().GetPushChannelName());
                // Open the newly created channel.  
                if (_channel != null)
                    _channel.Open();
            }

            // Register for the notification events. 
            if (_channel != null)
            {
                // Register for the channel URI update event
                _channel.ChannelUriUpdated +=
                  new EventHandler<NotificationChannelUriEventArgs>(Channel_ChannelUriUpdated);

                // Bind the channel to Toast and Tile notifications.  
                if (!_channel.IsShellTileBound)
                    _channel.BindToShellTile();
                // The Is*Bound checks stop the channel from being bound a second time on later
                // launches.
                if (!_channel.IsShellToastBound)
                    _channel.BindToShellToast();
            }
        }
        catch { }
    }

    /// <summary>
    /// An explicit static constructor keeps the type from being marked beforefieldinit.
    /// </summary>
    static PushChannel()
    {
    }

    public static PushChannel GetInstance()
    {
        // The singleton method. If no instance of the class exists, create a new instance.
        if(_instance == null)
            _instance = new PushChannel();
        // Every call after the first returns the same instance. If the constructor swallowed an
        // exception, the instance may hold no channel.
        return _instance;
    }
    public void AddChannelUriUpdated(EventHandler<NotificationChannelUriEventArgs> handler)
    {
        EventHandler<NotificationChannelUriEventArgs> current = _channelUriUpdated;
        EventHandler<NotificationChannelUriEventArgs> previous;
        // Lock-free add: retries until no other thread has replaced the delegate between the read
        // and the swap.
        do{
            previous = current;
            EventHandler<NotificationChannelUriEventArgs> updated = (EventHandler<NotificationChannelUriEventArgs>)System.Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref _channelUriUpdated, updated, previous);
        }while(current != previous);
    }
    public void RemoveChannelUriUpdated(EventHandler<NotificationChannelUriEventArgs> handler)
    {
        EventHandler<NotificationChannelUriEventArgs> current = _channelUriUpdated;
        EventHandler<NotificationChannelUriEventArgs> previous;
        // Same compare-and-swap retry as the add. Removing a handler that was never added leaves
        // the list unchanged.
        do{
            previous = current;
            EventHandler<NotificationChannelUriEventArgs> updated = (EventHandler<NotificationChannelUriEventArgs>)System.Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref _channelUriUpdated, updated, previous);
        }while(current != previous);
    }
    private void Channel_ChannelUriUpdated(object sender, NotificationChannelUriEventArgs e)
    {
        EventHandler<NotificationChannelUriEventArgs> handler = _channelUriUpdated;
        if (handler != null)
        {
            // Register for notifications using the new channel
            handler(sender, e);
        }
    }
    public Uri GetChannelUri()
    {
        if (_channel != null)
        {
            // Can still be null while the service has not yet assigned an address;
            // ChannelUriUpdated fires once it has.
            return _channel.ChannelUri;
        }
        return null;
    }
    public void ResetShellTile()
    {
        // Obtain the current tile.
        ShellTile tile;
        // Returns without change when no active tile exists.
        if (ShellTile.ActiveTiles.Any())
            tile = ShellTile.ActiveTiles.First();
        else
            return;

        // Set the properties to new values.
        StandardTileData tileData = new StandardTileData();
        tileData.Title = StringResolver.LookupString(-1662087574);
        tileData.BackgroundImage = new Uri(@"Background.png", UriKind.Relative);

        // Clear the properties we don't use.
        tileData.BackContent = String.Empty;
        // Empty back fields and a count of 0 clear the back of the tile and hide the count badge.
        tileData.BackBackgroundImage = new Uri(String.Empty, UriKind.Relative);
        tileData.BackTitle = String.Empty;
        tileData.Count = 0;

        // Pass the TileData object to the Update method.
        tile.Update(tileData);
    }
}
