using System;
using System.IO;
using System.Net;
using System.Text;

/// <summary>
/// One request to a server and its reply. The callback, if any, runs on a background thread once
/// the reply or the failure is in; a request that got no reply has status 0 and an empty text,
/// and an error status has its code and an empty text.
/// </summary>
internal sealed class ServerResponse
{
    private HttpWebRequest m_request;
    private byte[] m_body;
    private Action<ServerResponse> m_callback;
    private HttpStatusCode m_statusCode;
    private string m_responseString = string.Empty;

    private ServerResponse()
    {
    }

    /// <summary>
    /// Starts the request; an empty body sends none.
    /// </summary>
    public static ServerResponse Create(Uri uri, string method, string body, Action<ServerResponse> callback)
    {
        ServerResponse response = new ServerResponse();
        response.m_callback = callback;
        response.m_body = Encoding.UTF8.GetBytes(body);
        response.m_request = (HttpWebRequest)WebRequest.Create(uri);
        response.m_request.Method = method;
        if (response.m_body.Length > 0)
        {
            response.m_request.BeginGetRequestStream(response.OnRequestStream, null);
        }
        else
        {
            response.m_request.BeginGetResponse(response.OnResponse, null);
        }

        return response;
    }

    public HttpStatusCode GetHttpStatusCode()
    {
        return m_statusCode;
    }

    public string GetResponseString()
    {
        return m_responseString;
    }

    private void OnRequestStream(IAsyncResult result)
    {
        try
        {
            using (Stream stream = m_request.EndGetRequestStream(result))
            {
                stream.Write(m_body, 0, m_body.Length);
            }
        }
        catch (WebException)
        {
            Complete(null);
            return;
        }

        m_request.BeginGetResponse(OnResponse, null);
    }

    private void OnResponse(IAsyncResult result)
    {
        HttpWebResponse response;
        try
        {
            response = (HttpWebResponse)m_request.EndGetResponse(result);
        }
        catch (WebException ex)
        {
            // An error status keeps its code, but not its reply's text.
            HttpWebResponse error = ex.Response as HttpWebResponse;
            if (error != null)
            {
                m_statusCode = error.StatusCode;
                error.Close();
            }
            response = null;
        }

        Complete(response);
    }

    private void Complete(HttpWebResponse response)
    {
        if (response != null)
        {
            m_statusCode = response.StatusCode;
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                m_responseString = reader.ReadToEnd();
            }
            response.Close();
        }

        if (m_callback != null)
        {
            m_callback(this);
        }
    }
}
