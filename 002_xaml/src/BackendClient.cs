/*
 * Builds backend request URLs and sends license, session, purchase and e-mail requests through
 * ServerResponse.Create, each with its own completion handler. URLs start from AppConfig's backend
 * URI plus a looked-up path. AppendPath adds query parameters, and AppendAuthToken signs a URL
 * with the API key, a hash and a Unix timestamp. ApplyHostMode rewrites a URL according to the
 * static alternate-host flag. Small state objects carry a hash, callback or e-mail address into
 * the response handlers. The client query hash lets CheckSessionState skip the request when
 * nothing has changed since the stored session hash.
 */
using System;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using BRIRETO.platform1;

/// <summary>
/// Wrapper class for backend server services.  This class builds signed request URIs
/// and sends the license, session, purchase and e-mail requests.
/// </summary>
static partial class BackendClient
{
    /// <summary>
    /// Process-wide flag shared by every caller; it starts false and is read only by ApplyHostMode
    /// through GetAlternateHost.
    /// </summary>
    private static bool s_useAlternateHost = false;
    public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Tells whether requests are routed to the alternate host.
    /// </summary>
    public static bool GetAlternateHost()
    {
        return (s_useAlternateHost);
    }

    /// <summary>
    /// Sets whether requests are routed to the alternate host.
    /// </summary>
    public static void SetAlternateHost(bool useAlternateHost)
    {
        s_useAlternateHost = useAlternateHost;
    }

    private static uint GetTimestamp()
    {
        // Whole seconds since the Unix epoch in UTC; the cast to uint drops the fractional part.
        return (uint)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
    }

    /// <summary>
    /// Appends the key, hash and timestamp query string parameters to a URI string,
    /// unless it already carries them.
    /// </summary>
    public static string AppendAuthToken(string path)
    {
        uint ts = GetTimestamp();
        // The signature input is API key, then secret key, then the timestamp's decimal text; for
        // timestamp 1000 it ends in "1000". The hex MD5 of it is lower-cased before use.
        string tohash = ActivationStore.GetInstance().GetAPIKey() + ActivationStore.GetInstance().GetSecretKey() + ts;
        string hmac = Md5Hash.ComputeHashHexUtf8(tohash).ToLower();

        // && binds tighter than ||, so the path is returned unchanged when it holds all three
        // markers of either set. The timestamp and hash above are computed even in that case.
        if (path.Contains(StringResolver.LookupString(-1662088636)) &&
            path.Contains(StringResolver.LookupString(-1662088646)) &&
            path.Contains(StringResolver.LookupString(-1662088656)) ||
            path.Contains(StringResolver.LookupString(-1662088666)) &&
            path.Contains(StringResolver.LookupString(-1662088675)) &&
            path.Contains(StringResolver.LookupString(-1662088684)))
        {
            return path;
        }

        // The appended text begins with the first marker of the second set, so a URL signed here
        // passes the check above on a later call and is not signed twice.
        return AppendPath(path, StringResolver.LookupString(-1662088666) + ActivationStore.GetInstance().GetAPIKey() + StringResolver.LookupString(-1662088693) + hmac + StringResolver.LookupString(-1662088703) + ts);
    }

    /// <summary>
    /// Rewrites a URI string for the current host mode.
    /// </summary>
    public static string ApplyHostMode(string path)
    {
        // The first block swaps one looked-up host marker for its counterpart, or appends it. With
        // the alternate host off, the swap runs in reverse, so a URL rewritten in either mode can
        // be switched back.
        if (GetAlternateHost())
        {
            if (path.Contains(StringResolver.LookupString(-1662088457)))
            {
                path = path.Replace(StringResolver.LookupString(-1662088467), StringResolver.LookupString(-1662088478));
            }
            else if (path.Contains(StringResolver.LookupString(-1662088489)))
            {
                path = path.Replace(StringResolver.LookupString(-1662088498), StringResolver.LookupString(-1662088508));
            }
            else
            {
                path = AppendPath(path, StringResolver.LookupString(-1662088508));
            }
        }
        else if (path.Contains(StringResolver.LookupString(-1662088478)))
        {
            path = path.Replace(StringResolver.LookupString(-1662088478), StringResolver.LookupString(-1662088467));
        }
        else if (path.Contains(StringResolver.LookupString(-1662088508)))
        {
            path = path.Replace(StringResolver.LookupString(-1662088508), StringResolver.LookupString(-1662088498));
        }

        // This second rewrite runs in both modes. A path holding neither marker always gets the
        // looked-up parameter appended.
        if (path.Contains(StringResolver.LookupString(-1662088518)))
        {
            path = path.Replace(StringResolver.LookupString(-1662088528), StringResolver.LookupString(-1662088539));
        }
        else if (path.Contains(StringResolver.LookupString(-1662088550)))
        {
            path = path.Replace(StringResolver.LookupString(-1662088559), StringResolver.LookupString(-1662088569));
        }
        else
        {
            path = AppendPath(path, StringResolver.LookupString(-1662088569));
        }
        return path;
    }

    public static string GetBackendUri()
    {
        return AppConfig.Instance.BackendUri;
    }

    /// <summary>
    /// Appends query string parameters to a URI string.
    /// </summary>
    /// <param name="path">A URI string.</param>
    /// <param name="queryParams">URL-encoded query string parameters to be appended.</param>
    /// <returns>Returns the URI with the parameters appended</returns>
    public static string AppendPath(string path, string queryParams)
    {
        // Only an exactly empty parameter string is skipped. Otherwise one looked-up separator is
        // chosen by whether the path already contains the first one, and the parameters follow it.
        if (queryParams == string.Empty)
        {
            return path;
        }
        if (path.Contains(StringResolver.LookupString(-1662087811)))
        {
            path += StringResolver.LookupString(-1662087819);
        }
        else
        {
            path += StringResolver.LookupString(-1662087811);
        }
        return path + queryParams;
    }

    public static void CheckLicense(Action<bool> onComplete)
    {
        string locale, query, url;
        // The state object carries the callback and the query hash into the response handler,
        // because the result arrives later through ServerResponse.
        CultureCheckState state = new CultureCheckState();
        state.callback = onComplete;

        // The locale goes in underscore form, e.g. "en-US" becomes "en_US". Unlike the session,
        // purchase and e-mail requests, this URL is not passed through AppendAuthToken.
        locale = Thread.CurrentThread.CurrentCulture.ToString().Replace('-', '_');
        query = BuildClientQuery();
        state.hash = Md5Hash.ComputeHashHexUtf8(query);
        url = AppendPath(GetBackendUri() + StringResolver.LookupString(-1662087827), StringResolver.LookupString(-1662087850) + locale);
        url = AppendPath(url, query);
        ServerResponse.Create(new Uri(url), StringResolver.LookupString(-1662087874), string.Empty, new Action<ServerResponse>(state.OnResponse));
    }

    public static void CheckSessionState(Action<bool> onComplete)
    {
        string query, url;
        SessionCheckState state = new SessionCheckState();
        state.callback = onComplete;

        query = BuildClientQuery();
        state.hash = Md5Hash.ComputeHashHexUtf8(query);
        // When the hash matches the stored session hash, no request is sent and the callback runs
        // synchronously with true. Any change to document key, device name or version changes the
        // hash and forces a signed request.
        if (state.hash != ActivationStore.GetInstance().GetSessionHash())
        {
            url = AppendPath(AppendAuthToken(GetBackendUri() + StringResolver.LookupString(-1662087884)), query);
            ServerResponse.Create(new Uri(url), StringResolver.LookupString(-1662087874), string.Empty, new Action<ServerResponse>(state.OnResponse));
            return;
        }
        state.callback(true);
    }

    public static void SubmitSessionPayload()
    {
        // Product id and purchase token are logged as a purchase-verification event before the
        // request is built.
        NameValuePair[] pairs = new NameValuePair[2];
        pairs[0] = new NameValuePair(StringResolver.LookupString(-1662087924), ActivationStore.GetInstance().GetProductId());
        pairs[1] = new NameValuePair(StringResolver.LookupString(-1662087684), ActivationStore.GetInstance().GetPurchaseToken());
        Logger.Log(LogEvent.PurchaseVerification, pairs);

        string payload = StringResolver.LookupString(-1662087704) + ActivationStore.GetInstance().GetProductId()
            + StringResolver.LookupString(-1662087731) + ActivationStore.GetInstance().GetPurchaseToken()
            + StringResolver.LookupString(-1662087755);
        byte[] bytes = Encoding.UTF8.GetBytes(payload);
        string encodedPayload = Convert.ToBase64String(bytes);
        // The signature is the hex MD5 of secret key, payload and a looked-up suffix, then UTF-8
        // encoded and Base64 encoded. The payload itself is sent as Base64 of its UTF-8 bytes.
        bytes = Encoding.UTF8.GetBytes(Md5Hash.ComputeHashHexUtf8(ActivationStore.GetInstance().GetSecretKey() + payload + StringResolver.LookupString(-1662087764)));
        string signature = Convert.ToBase64String(bytes);

        string url = AppendPath(AppendAuthToken(GetBackendUri() + StringResolver.LookupString(-1662087779)), StringResolver.LookupString(-1662087802) + encodedPayload + StringResolver.LookupString(-1662088079) + signature);
        ServerResponse.Create(new Uri(url), StringResolver.LookupString(-1662087874), string.Empty, new Action<ServerResponse>(OnSessionPayloadResponse));
    }

    public static void RequestByEmail(string email)
    {
        EmailRequestState state = new EmailRequestState();
        state.email = email;

        string url = AppendPath(AppendAuthToken(GetBackendUri() + StringResolver.LookupString(-1662088089)), StringResolver.LookupString(-1662088116) + HttpUtility.UrlEncode(state.email));
        ServerResponse.Create(new Uri(url), StringResolver.LookupString(-1662087874), string.Empty, new Action<ServerResponse>(state.OnResponse));
    }

    public static void SendWithoutCallback()
    {
        string url = GetBackendUri() + StringResolver.LookupString(-1662088139);
        url = AppendAuthToken(url);
        url = ApplyHostMode(url);
        // A null callback means the response is never inspected. Only this request and ResolveUrl
        // apply both signing and host-mode rewriting.
        ServerResponse.Create(new Uri(url), StringResolver.LookupString(-1662087874), string.Empty, null);
    }

    /// <summary>
    /// Signs a URI string and rewrites it for the current host mode.
    /// </summary>
    public static string ResolveUrl(string path)
    {
        path = AppendAuthToken(path);
        path = ApplyHostMode(path);
        return path;
    }

    // Query string describing this client: document key, device name and version.
    private static string BuildClientQuery()
    {
        // The result feeds the hash in CheckLicense and CheckSessionState, so the order and
        // encoding of these parameters decide whether the stored session hash still matches.
        return HttpUtility.UrlEncode(StringResolver.LookupString(-1662088160))
            + StringResolver.LookupString(-1662088183) + HttpUtility.UrlEncode(ActivationStore.GetInstance().GetDocKey())
            + StringResolver.LookupString(-1662088191) + HttpUtility.UrlEncode(DeviceInfo.GetDeviceName())
            + StringResolver.LookupString(-1662088079) + HttpUtility.UrlEncode(VersionReader.GetVersion(Assembly.GetExecutingAssembly()).ToString(3));
    }

    private static void OnSessionPayloadResponse(ServerResponse response)
    {
        string responseText = response.GetResponseString();
        string productId = ActivationStore.GetInstance().GetProductId();
        // A non-empty response body counts as success and is handed to ConsumeProduct with the
        // stored purchase token. A null or empty body is reported as a GENERAL_ERROR for the
        // stored product id.
        if (!string.IsNullOrEmpty(responseText))
        {
            // The backend has the purchase: the stored transaction is consumed and completed.
            PurchaseManager.GetInstance().ConsumeProduct(ActivationStore.GetInstance().GetPurchaseToken(), responseText);
            return;
        }
        PurchaseManager.GetInstance().ReportResult(FensaTec.ResultType.GENERAL_ERROR, StringResolver.LookupString(-1662087950), productId);
    }

    private sealed partial class CultureCheckState
    {
        public string hash;
        public Action<bool> callback;
    }

    private sealed partial class SessionCheckState
    {
        public string hash;
        public Action<bool> callback;
    }

    private sealed partial class EmailRequestState
    {
        public string email;
    }
}
