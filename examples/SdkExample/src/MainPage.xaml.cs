/*
 * The page drives the SDK from OnNavigatedTo: it reads ProductId, ApiKey and ApplicationId from
 * the embedded Settings.xml, gets the API with itself as the IFensaTec listener, and starts a
 * purchase. Either purchase callback leads to AfterPurchase, whose purchaseAnswered flag lets the
 * consume and the dashboard run only once for each page instance.
 */
using System;
using System.Windows.Navigation;
using System.Xml.Linq;
using FensaTec;
using Microsoft.Phone.Controls;

namespace SdkExample
{
    /// <summary>
    /// The example's one page: it starts the SDK, asks whether the product is purchased and buys
    /// it; once the purchase answers, it consumes the product and opens the user dashboard.
    /// It prints what the SDK answers.
    /// </summary>
    public partial class MainPage : PhoneApplicationPage, IFensaTec
    {
        private FensaTecAPI fensaTec;
        private string productId;
        private bool purchaseAnswered;

        public MainPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            var settings = XDocument.Load(typeof(MainPage).Assembly.GetManifestResourceStream("Settings.xml")).Root;
            // A missing attribute casts to null rather than throwing, so a null product id or key
            // is passed on to the SDK as it is.
            productId = (string)settings.Attribute("ProductId");

            fensaTec = FensaTecAPI.GetInstance(this, (string)settings.Attribute("ApiKey"), (string)settings.Attribute("ApplicationId"));
            Console.WriteLine("GetInstance: " + (fensaTec == null ? "null" : fensaTec.GetType().FullName));
            // When GetInstance gives null, no purchase is started.
            if (fensaTec == null)
            {
                return;
            }

            Console.WriteLine("IsProductPurchased(" + productId + "): " + fensaTec.IsProductPurchased(productId));
            fensaTec.PurchaseProduct(productId);
        }

        public void PurchaseSuccessCallback(NavigationService source, String productId, String transactionId)
        {
            Console.WriteLine("PurchaseSuccessCallback: " + productId + ", transaction " + transactionId);
            AfterPurchase();
        }

        public void PurchaseFailureCallback(NavigationService source, ResultType resultType, String errorMessage, String productId)
        {
            Console.WriteLine("PurchaseFailureCallback: " + resultType + ", " + errorMessage + ", " + productId);
            AfterPurchase();
        }

        private void AfterPurchase()
        {
            // OnNavigatedTo runs again each time the page is navigated to and starts another
            // purchase, but this flag stays set, so a later answer neither consumes nor reopens
            // the dashboard; it also keeps a second callback for the same purchase from doing
            // either.
            if (purchaseAnswered)
            {
                return;
            }
            purchaseAnswered = true;

            Console.WriteLine("ConsumeProduct(" + productId + "): " + fensaTec.ConsumeProduct(productId));
            fensaTec.ShowUserDashboard();
        }
    }
}
