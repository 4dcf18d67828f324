using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace FensaTec.Navigation
{
    /// <summary>
    /// Moves between the page screens in the app's frame. A screen's parameters travel in the
    /// query string of its address, where the page reads them.
    /// </summary>
    internal sealed class Navigator
    {
        internal const string SCREEN_PATH = "/FensaTec;component/FensaTec/UI/";

        private static Navigator instance;

        private Navigator()
        {
        }

        internal static Navigator GetInstance()
        {
            return (instance = (instance == null) ? new Navigator() : instance);
        }

        /// <summary>
        /// Changing the PIN has its own page; a purchase, and a purchase made before, are loaded
        /// by the loading page.
        /// </summary>
        internal void GoToNextScreen(IFensaTecUI page, Dictionary<string, string> parameters, NavigationScreen screen)
        {
            Dictionary<string, string> query = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters);
            query["RequestType"] = screen.ToString();
            Navigate(page, screen == NavigationScreen.CHANGE_PIN ? "ChangePin" : "LoadingPage", query);
        }

        /// <summary>
        /// The parental-control introduction leads on to setting the PIN.
        /// </summary>
        internal void GoToNextScreen(IFensaTecUI page, Dictionary<string, string> parameters)
        {
            GoToNextScreen(page, parameters, NavigationScreen.CHANGE_PIN);
        }

        /// <summary>
        /// Virtual currency is paid from the account, so its PIN approves the purchase first. The
        /// other modes are paid on a web page whose address the server gives for the product.
        /// </summary>
        internal void GoToNextScreen(IFensaTecUI page, PaymentModes mode)
        {
            if (mode == PaymentModes.VC)
            {
                Dictionary<string, string> query = new Dictionary<string, string>();
                query[CommonConstants.SECURITY_CALLER_PAGE] = NavigationScreen.PURCHASE.ToString();
                Navigate(page, "SecurityPin", query);
                return;
            }

            string url = SecureConfig.ApiEndpoint15;
            if (mode == PaymentModes.PAYPAL)
            {
                url = SecureConfig.ApiEndpoint08;
            }
            else if (mode == PaymentModes.MOL)
            {
                url = SecureConfig.ApiEndpoint11;
            }

            page.ShowProgressBar();
            ServiceHelper.UploadWithRetry(url, FensaTecAPI.GetParameters(), (sender, e) =>
            {
                if (ControlEngine.Respond(page, e))
                {
                    Dictionary<string, string> query = new Dictionary<string, string>();
                    query["redirectUrl"] = ResponseParser.GetField(e.Result, StringLookup.Lookup(1289531174));
                    if (mode == PaymentModes.PAYPAL)
                    {
                        query["MPAYPAL"] = FensaTecAPI.ProductId;
                    }
                    Navigate(page, "WebPayment", query);
                }
            }, null);
        }

        /// <summary>
        /// The key is stored as acknowledged, so the notice it belongs to is not shown again.
        /// </summary>
        internal void GoToNextScreen(string key)
        {
            IsolatedSettingsStore.GetInstance().SetValue(key, true);
        }

        internal void GoBackToPreviousScreen(IFensaTecUI page)
        {
            NavigationService navigationService = ((PhoneApplicationPage)page).NavigationService;
            if (navigationService.CanGoBack)
            {
                navigationService.GoBack();
            }
        }

        internal void ShowTermsOfService(IFensaTecUI page, Dictionary<string, string> parameters)
        {
            Navigate(page, "TOS", parameters);
        }

        /// <summary>
        /// Opens this app's page in the store, where its update is installed.
        /// </summary>
        internal void UpdateApplication()
        {
            new MarketplaceDetailTask().Show();
        }

        internal void ShowMessage(ResultType type, string message)
        {
            MessageBox.Show(message, type.ToString(), MessageBoxButton.OK);
        }

        private static void Navigate(IFensaTecUI page, string screen, Dictionary<string, string> parameters)
        {
            ((PhoneApplicationPage)page).NavigationService.Navigate(new Uri(SCREEN_PATH + screen + ".xaml?" + ServiceHelper.BuildQueryString(parameters).TrimEnd('&'), UriKind.Relative));
        }
    }
}
