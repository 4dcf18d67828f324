/*
 * Checks PurchaseManager on a stored purchase that is still in process for a product the SDK does
 * not hold. After initialization and a restore, that purchase is cleared, the API reports ready
 * and the store allows a new purchase.
 */
using Tests.Sdk;
using Xunit;

namespace Tests.App
{
    public class PurchaseManagerTests : SdkTest
    {
        /// <summary>The products the portal lists are checked with the SDK, which holds none of them here.</summary>
        [Fact]
        public void ARecordedPurchaseTheSdkDoesNotHoldIsDroppedAndANewPurchaseMayStart()
        {
            // An unfinished purchase of "sword" is recorded first, so restoring has a stale entry
            // to drop.
            ActivationStore.GetInstance().SetActivation(ActivationMode.PurchaseInProcess, "sword", "transaction");
            OnPhone(() => PurchaseManager.GetInstance().Initialize(new HostPage()));

            PurchaseManager.GetInstance().RestorePurchases(new[] { "sword", "shield" });

            Assert.True(PurchaseManager.GetInstance().IsApiReady());
            Assert.Equal(ActivationMode.OkToBuyNewProduct, ActivationStore.GetInstance().GetActivationMode());
            Assert.Equal(string.Empty, ActivationStore.GetInstance().GetProductId());
            Assert.False(AppShell.IsPurchaseInProgress());
        }
    }
}
