/*
 * Sends a string body to a URL with one shared WebClient and keeps the URL and payload of the last
 * request it started. Callers get the single instance from GetInstance and call PostAsync. The
 * request then runs in the background, and its reply is not passed back to the caller. A call made
 * while the client is still busy is dropped. With no network, a connection error message box is
 * shown instead.
 */
using System;
using System.Net;
using System.Windows;
using System.Text;
using System.Net.NetworkInformation;
using FensaTec.Resources;

internal sealed class ApiClient
{
    private WebClient webClient;
    private static ApiClient instance;
    
    private string requestUrl;
    
    public string GetRequestUrl()
    {
        return this.requestUrl;
    }
    
    private void SetRequestUrl(string url)
    {
        this.requestUrl = url;
    }
    
    private string requestPayload;
    
    public string GetRequestPayload()
    {
        return this.requestPayload;
    }
    
    private void SetRequestPayload(string payload)
    {
        this.requestPayload = payload;
    }
    
    private ApiClient()
    {
        webClient = new WebClient();
    }
    
    internal static ApiClient GetInstance()
    {
        // Creates the instance on the first call and returns that same instance on every later
        // call.
        return (instance = (instance == null) ? new ApiClient(): instance);
    }
    
    internal void PostAsync(string url, HttpMethod method, string payload)
    {
        // Any exception raised here, for example from new Uri on a malformed URL, is swallowed and
        // the call simply returns.
        try
        {
            if(webClient == null)
            {
                webClient = new WebClient();
            }
            
            if(NetworkInterface.GetIsNetworkAvailable())
            {
                // WebClient runs one request at a time, so a call made while one is in flight
                // sends nothing and records nothing.
                if(!webClient.IsBusy)
                {
                    // The stored URL and payload change only when a request is actually started,
                    // so GetRequestUrl and GetRequestPayload describe the last request sent.
                    SetRequestPayload(payload);
                    SetRequestUrl(url);
                    
                    webClient.Encoding = Encoding.UTF8;
                    webClient.Headers[StringLookup.Lookup(1289529489)] = StringLookup.Lookup(1289529570);
                    // The verb is always POST, and the body is encoded as UTF-8 as set just above.
                    webClient.UploadStringAsync(new Uri(url, UriKind.RelativeOrAbsolute), HttpMethod.POST.ToString(), payload);
                    
                    webClient.UploadProgressChanged += new UploadProgressChangedEventHandler(OnUploadProgressChanged);
                    webClient.UploadStringCompleted += new UploadStringCompletedEventHandler(OnUploadCompleted);
                }
            }
            else
            {
                MessageBox.Show(GeneralResources.FensaTec_ERROR_Connection);
            }
        }
        catch(Exception)
        {
        }
    }
    
    private void OnUploadCompleted(object sender, UploadStringCompletedEventArgs e)
    {
        // Each handler detaches itself the first time it is called.
        this.webClient.UploadStringCompleted -= new UploadStringCompletedEventHandler(this.OnUploadCompleted);
    }
    
    private void OnUploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
    {
        this.webClient.UploadProgressChanged -= new UploadProgressChangedEventHandler(this.OnUploadProgressChanged);
    }
}
