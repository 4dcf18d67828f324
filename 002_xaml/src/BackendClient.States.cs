using System.Net;

static partial class BackendClient
{
    private sealed partial class CultureCheckState
    {
        /// <summary>
        /// The licence is valid when the backend answers 200. The client query's hash is then kept
        /// as the session hash, so the session is asked again only once the query changes.
        /// </summary>
        public void OnResponse(ServerResponse response)
        {
            bool isValid = response.GetHttpStatusCode() == HttpStatusCode.OK;
            if (isValid)
            {
                ActivationStore.GetInstance().SetSessionHash(hash);
                ActivationStore.GetInstance().Save();
            }
            callback(isValid);
        }
    }

    private sealed partial class SessionCheckState
    {
        /// <summary>
        /// Same rule as the licence check: a 200 keeps the hash and reports the session valid.
        /// </summary>
        public void OnResponse(ServerResponse response)
        {
            bool isValid = response.GetHttpStatusCode() == HttpStatusCode.OK;
            if (isValid)
            {
                ActivationStore.GetInstance().SetSessionHash(hash);
                ActivationStore.GetInstance().Save();
            }
            callback(isValid);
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
