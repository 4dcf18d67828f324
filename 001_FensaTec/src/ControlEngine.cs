using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using FensaTec;
using FensaTec.Model;
using FensaTec.Navigation;
using FensaTec.Resources;

/// <summary>
/// The requests of the page screens. The page that asks shows its progress bar, and its
/// ResponseCallback gets the outcome: OK with the reply, SERVER_ERROR when the server refused it
/// (ServiceHelper has shown why), CLIENT_ERROR when the server could not be reached.
/// </summary>
internal sealed class ControlEngine
{
    private static ControlEngine instance;

    private ControlEngine()
    {
    }

    internal static ControlEngine GetInstance()
    {
        return (instance = (instance == null) ? new ControlEngine() : instance);
    }

    /// <summary>
    /// Sends the parental-control PIN the page took. The request type names the flow it was
    /// asked in; the service is the same for each.
    /// </summary>
    internal void PostRequestWithCallBack(IFensaTecUI page, Dictionary<string, string> payload, RequestType requestType)
    {
        page.ShowProgressBar();
        ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint28, payload, (sender, e) => Respond(page, e), null);
    }

    /// <summary>
    /// Loads the product the API asks for, keeps it for the payment chooser and tells the page.
    /// The product request is the same whatever the request type.
    /// </summary>
    internal void InitProductData(IFensaTecUI page, string requestType)
    {
        page.ShowProgressBar();
        ServiceHelper.UploadWithRetry(FensaTecAPI.GetURL(), FensaTecAPI.GetParameters(), (sender, e) =>
        {
            SaveProduct(e);
            Respond(page, e);
        }, null);
    }

    /// <summary>
    /// Loads the product again from the given request and keeps it; no page is told.
    /// </summary>
    internal void InitProductData(string url, Dictionary<string, string> parameters)
    {
        ServiceHelper.UploadWithRetry(url, parameters, (sender, e) => SaveProduct(e), null);
    }

    /// <summary>
    /// Leaves the SDK's pages: those under this one come off the back stack, and the frame goes
    /// back to the app's page.
    /// </summary>
    internal void CloseActiveUI(IFensaTecUI page)
    {
        NavigationService navigationService = ((PhoneApplicationPage)page).NavigationService;

        while (navigationService.BackStack.Any() && navigationService.BackStack.First().Source != null
            && navigationService.BackStack.First().Source.OriginalString.StartsWith(Navigator.SCREEN_PATH))
        {
            navigationService.RemoveBackEntry();
        }

        if (navigationService.CanGoBack)
        {
            navigationService.GoBack();
        }
    }

    /// <summary>
    /// Hands the outcome of a request to the page; true when it succeeded.
    /// </summary>
    internal static bool Respond(IFensaTecUI page, UploadStringCompletedEventArgs e)
    {
        if (e.Error != null)
        {
            page.ResponseCallback(ResultType.CLIENT_ERROR, GeneralResources.FensaTec_ERROR_Connection);
            return false;
        }

        if (!ServiceHelper.HandleUploadCompleted(e))
        {
            page.ResponseCallback(ResultType.SERVER_ERROR, e.Result);
            return false;
        }

        page.ResponseCallback(ResultType.OK, e.Result);
        return true;
    }

    /// <summary>
    /// The product reply, kept as the Appl that the payment chooser shows.
    /// </summary>
    private static void SaveProduct(UploadStringCompletedEventArgs e)
    {
        if (e.Error != null)
        {
            return;
        }

        PaymentSession product = ResponseParser.ParseSession(e.Result);

        if (product != null && product.Code != null)
        {
            Appl appl = new Appl();
            appl.Pid = product.Code;
            appl.Name = product.GetReference();
            appl.Description = product.GetMerchant();
            appl.ApiMode = product.GetAccount();
            appl.ApplicationType = product.GetStatus();
            appl.Status = product.GetCurrency();
            appl.Price = product.GetAmount();
            appl.Duration = product.GetSecret();
            appl.PaymentMethods = product.GetCategories();
            appl.PaymentModes = product.GetPaymentModes();
            IsolatedSettingsStore.GetInstance().SetValue(StorageKeys.APPL_KEY, appl);
        }
    }
}
