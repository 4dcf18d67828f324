using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows;
using FensaTec;
using FensaTec.Resources;

/// <summary>
/// The transport of every SDK request: a form post whose reply comes back through
/// UploadStringCompleted. PostSignedAsync signs the parameters with the API key.
/// </summary>
internal sealed class ApiClient2 : WebClient
{
    internal void PostSignedAsync(string url, Dictionary<string, string> parameters)
    {
        var signedParameters = ServiceHelper.BuildRequestParams(parameters, FensaTecAPI.ApiKey, HttpMethod.POST.ToString());
        PostAsync(url, ServiceHelper.BuildQueryString(signedParameters));
    }

    internal void PostWithDefaultsAsync(string url, Dictionary<string, string> parameters)
    {
        PostAsync(url, ServiceHelper.BuildQueryString(parameters));
    }

    private void PostAsync(string url, string payload)
    {
        if (NetworkInterface.GetIsNetworkAvailable())
        {
            Encoding = Encoding.UTF8;
            Headers[StringLookup.Lookup(1289529489)] = StringLookup.Lookup(1289529570);
            UploadStringAsync(new Uri(url, UriKind.RelativeOrAbsolute), HttpMethod.POST.ToString(), payload);
        }
        else
        {
            MessageBox.Show(GeneralResources.FensaTec_ERROR_Connection);
        }
    }
}
