/*
 * Sends a one-time device report to the configured tracking URL and records the opt-in once the
 * server confirms it. ReportTracking is the entry point and hands off to DeviceLanded.
 * DeviceLanded does nothing while the activation store reports offline. Otherwise it builds a URL
 * from configuration, device, culture, version and activation-key values, then issues it through
 * ServerResponse.Create with a completion callback. NameValuePair is a plain name/value holder
 * that BackendClient uses for logging.
 */
using System;
using System.Net;
using System.Threading;
using BRIRETO.platform1;

sealed class NameValuePair
{
    public string Name;
    public string Value;

    public NameValuePair(string name, string value)
    {
        Name = name;
        Value = value;
    }
}

/// <summary>
/// Static utilities for reporting to the mobile tracking servlet.
/// Records the opt-in when the servlet confirms the report.
/// </summary>
static class TrackingReporter
{
    public static void ReportTracking()
    {
        TrackingReporter.DeviceLanded();
    }

    static private void DeviceLanded()
    {
        // The offline check runs before any device or key lookups, so an offline call makes no
        // request and never touches the store.
        if ( ActivationStore.GetInstance().IsOffline() )
        {
            return;  //No tracking while offline
        }

        string url = AppConfig.Instance.MobileTrackingUrl + StringResolver.LookupString(-1662084055);
        url += StringResolver.LookupString(-1662084075);
        url = url + StringResolver.LookupString(-1662084094) + AppConfig.Instance.GameAssemblyName;
        url = url + StringResolver.LookupString(-1662083851) + HttpUtility.UrlEncode(DeviceInfo.GetDeviceId());
        // The culture is sent with underscores, so for example "en-US" is sent as "en_US".
        url = url + StringResolver.LookupString(-1662083869) + Thread.CurrentThread.CurrentCulture.ToString().Replace('-', '_');
        url = url + StringResolver.LookupString(-1662083884) + HttpUtility.UrlEncode(DeviceInfo.GetDeviceName());
        url = url + StringResolver.LookupString(-1662083898) + VersionReader.GetExecutingVersion().ToString(3);
        // The device id and name above are URL-encoded, but the API key and document key are
        // appended as they are.
        url = url + StringResolver.LookupString(-1662083914) + ActivationStore.GetInstance().GetAPIKey();
        url = url + StringResolver.LookupString(-1662083932) + ActivationStore.GetInstance().GetDocKey();
        Action<ServerResponse> onComplete = (ServerResponse response) =>
            {
                // The store changes only on an OK status whose trimmed body equals the looked-up
                // confirmation string. Any other status or body leaves the opt-in and tracking
                // state untouched.
                if (response.GetHttpStatusCode() == HttpStatusCode.OK)
                {
                    if (response.GetResponseString().Trim().Equals(StringResolver.LookupString(-1662083960)))
                    {
                        ActivationStore.GetInstance().SetOptIn(true);
                        ActivationStore.GetInstance().TrackCompleted();
                    }
                }
            };
        ServerResponse.Create(new Uri(url), StringResolver.LookupString(-1662083949), string.Empty, onComplete);
    }
}
