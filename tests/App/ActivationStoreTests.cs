/*
 * Records a purchase that is under way, saves it, and unloads the settings. It then checks that
 * the store and the shell both report the record.
 */
using System.IO.IsolatedStorage;
using Xunit;

namespace Tests.App
{
    public class ActivationStoreTests : PhoneTest
    {
        [Fact]
        public void ThePurchaseRecordIsKeptAcrossARestart()
        {
            ActivationStore.GetInstance().SetActivation(ActivationMode.PurchaseInProcess, "product", "transaction");
            ActivationStore.GetInstance().Save();

            // Stands for the restart in the test's name and falls between the save and the reads.
            IsolatedStorageSettings.Unload();

            Assert.Equal(ActivationMode.PurchaseInProcess, ActivationStore.GetInstance().GetActivationMode());
            Assert.Equal("product", ActivationStore.GetInstance().GetProductId());
            Assert.Equal("transaction", ActivationStore.GetInstance().GetPurchaseToken());
            Assert.True(AppShell.IsPurchaseInProgress());
        }
    }
}
