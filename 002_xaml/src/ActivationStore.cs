using System.IO.IsolatedStorage;

/// <summary>
/// State of the app's purchase record. OkToBuyNewProduct has no product or transaction recorded;
/// the other modes have both.
/// </summary>
internal enum ActivationMode
{
    None,
    OkToBuyNewProduct,
    PurchaseInProcess,
    PurchaseComplete
}

/// <summary>
/// What the app keeps between runs: the purchase record, the user and session, the start-up status,
/// the push channel and tracking. Values live in the application settings; changes are kept only
/// once Save writes them. The one instance also serves as the lock for purchase record changes.
/// </summary>
internal sealed class ActivationStore
{
    private static readonly ActivationStore s_instance = new ActivationStore();

    private ActivationStore()
    {
    }

    public static ActivationStore GetInstance()
    {
        return s_instance;
    }

    public void Save()
    {
        IsolatedStorageSettings.ApplicationSettings.Save();
    }

    /// <summary>
    /// Records the purchase mode with its product and transaction (the purchase token).
    /// </summary>
    public void SetActivation(ActivationMode mode, string productId, string purchaseToken)
    {
        SetValue("ActivationMode", mode);
        SetValue("ProductId", productId);
        SetValue("PurchaseToken", purchaseToken);
    }

    public ActivationMode GetActivationMode()
    {
        return GetValue("ActivationMode", ActivationMode.None);
    }

    public string GetProductId()
    {
        return GetValue("ProductId", string.Empty);
    }

    public string GetPurchaseToken()
    {
        return GetValue("PurchaseToken", string.Empty);
    }

    public void SetEnabled(bool enabled)
    {
        SetValue("Enabled", enabled);
    }

    public void SetExpired(bool expired)
    {
        SetValue("Expired", expired);
    }

    /// <summary>
    /// Start-up status; null until ActivationHelper sets the first one.
    /// </summary>
    public string GetStatus()
    {
        return GetValue<string>("Status", null);
    }

    public void SetStatus(string status)
    {
        SetValue("Status", status);
    }

    /// <summary>
    /// The user's id; string.Empty while no user is known.
    /// </summary>
    public string GetUserIdFromStorage()
    {
        return GetValue("UserId", string.Empty);
    }

    public string GetAPIKey()
    {
        return GetValue("APIKey", string.Empty);
    }

    public string GetSecretKey()
    {
        return GetValue("SecretKey", string.Empty);
    }

    public string GetDocKey()
    {
        return GetValue("DocKey", string.Empty);
    }

    /// <summary>
    /// Hash of the client query the backend last accepted.
    /// </summary>
    public string GetSessionHash()
    {
        return GetValue("SessionHash", string.Empty);
    }

    public void SetSessionHash(string hash)
    {
        SetValue("SessionHash", hash);
    }

    public bool IsOffline()
    {
        return GetValue("Offline", false);
    }

    public void SetOptIn(bool optIn)
    {
        SetValue("OptIn", optIn);
    }

    public void TrackCompleted()
    {
        SetValue("TrackCompleted", true);
    }

    /// <summary>
    /// Name of the push channel; string.Empty until PushChannel sets it.
    /// </summary>
    public string GetPushChannelName()
    {
        return GetValue("PushChannelName", string.Empty);
    }

    public void SetPushChannelName(string name)
    {
        SetValue("PushChannelName", name);
    }

    /// <summary>
    /// The push channel address last handled.
    /// </summary>
    public string GetCachedPushNotificationUri()
    {
        return GetValue("PushNotificationUri", string.Empty);
    }

    public void SetCachedPushNotificationUri(string uri)
    {
        SetValue("PushNotificationUri", uri);
    }

    private static T GetValue<T>(string key, T defaultValue)
    {
        T value;
        if (IsolatedStorageSettings.ApplicationSettings.TryGetValue<T>(key, out value))
        {
            return value;
        }

        return defaultValue;
    }

    private static void SetValue(string key, object value)
    {
        IsolatedStorageSettings.ApplicationSettings[key] = value;
    }
}
