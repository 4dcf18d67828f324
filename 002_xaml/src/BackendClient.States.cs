using System;
using System.Net;

static partial class BackendClient
{
    /// <summary>
    /// A check is valid when the backend answers 200. The client query's hash is then kept as the
    /// session hash, so the session is asked again only once the query changes.
    /// </summary>
    private static void OnCheckResponse(ServerResponse response, string hash, Action<bool> callback)
    {
        bool isValid = response.GetHttpStatusCode() == HttpStatusCode.OK;
        if (isValid)
        {
            ActivationStore.GetInstance().SetSessionHash(hash);
            ActivationStore.GetInstance().Save();
        }
        callback(isValid);
    }

    private sealed partial class CultureCheckState
    {
        public void OnResponse(ServerResponse response)
        {
            OnCheckResponse(response, hash, callback);
        }
    }

    private sealed partial class SessionCheckState
    {
        public void OnResponse(ServerResponse response)
        {
            OnCheckResponse(response, hash, callback);
        }
    }

    private sealed partial class EmailRequestState
    {
        /// <summary>
        /// RequestByEmail reports to no one, so the reply is not read.
        /// </summary>
        public void OnResponse(ServerResponse response)
        {
        }
    }
}
