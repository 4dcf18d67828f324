/*
 * Calls FensaTecAPI's public methods directly and checks the purchase state read from a session
 * stored with ServiceHelper.SaveSession. SessionReply and Signature build that session for a
 * product type given by one of the three integer constants. The key passed to GetInstance decides
 * whether the record's signature is accepted. Calls that need the server fail here, so those tests
 * check only the host's callbacks, the screen, or that local records are kept.
 */
using System.Linq;
using System.Net.NetworkInformation;
using FensaTec;
using FensaTec.DBA;
using FensaTec.Resources;
using WindowsPhone;
using Xunit;

namespace Tests.Sdk
{
    public class PublicApiTests : SdkTest
    {
        /// <summary>
        /// Passed unchanged as productType to SessionReply.
        /// </summary>
        private const int Activation = 1289527916;
        private const int Subscription = 1289527816;
        private const int Consumable = 1289527837;

        [Fact]
        public void GetInstanceWithoutAnApiKeySaysSoAndGivesNothing()
        {
            // An empty API key makes GetInstance return null and show the API-key error instead of
            // starting.
            var sdk = FensaTecAPI.GetInstance(new HostPage(), "", "test-app");

            Assert.Null(sdk);
            Assert.Contains("message: " + GeneralResources.FensaTec_ERROR_Developer_APIKey, Device.Screen);
        }

        [Fact]
        public void GetInstanceSendsTheStartUpRequestsAndTheHostHearsTheConnectionFailure()
        {
            HostPage page = null;
            OnPhone(() => page = Start());

            // Which branch runs depends on whether the test machine has a network.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                // The server's address is hidden, so the activation sync and the parental status both fail.
                Assert.Equal(2, page.Callbacks.Count(c => c == ResultType.INFO + " " + GeneralResources.FensaTec_ERROR_Connection));
            }
            else
            {
                Assert.Contains("message: " + GeneralResources.FensaTec_ERROR_Connection, Device.Screen);
            }
        }

        [Fact]
        public void IsProductPurchasedWithoutARecordIsNotPurchased()
        {
            // No session has been saved, so there is no record of "sword" to read.
            var sdk = FensaTecAPI.GetInstance(new HostPage(), ApiKey, "test-app");

            Assert.Equal(PurchaseStatus.NON_PURCHASED, sdk.IsProductPurchased("sword"));
        }

        [Theory]
        [InlineData(Activation, 0, PurchaseStatus.PURCHASED)]
        [InlineData(Subscription, 3600, PurchaseStatus.PURCHASED)]
        [InlineData(Subscription, -3600, PurchaseStatus.NON_PURCHASED)]
        public void IsProductPurchasedReadsTheSignedRecordAndTheExpiry(int productType, long expirySeconds, PurchaseStatus expected)
        {
            var sdk = FensaTecAPI.GetInstance(new HostPage(), ApiKey, "test-app");
            // expirySeconds goes on to SessionReply. A Subscription is purchased when it is 3600
            // ahead and not when it is 3600 past; an Activation with 0 is purchased.
            ServiceHelper.SaveSession(SessionReply("sword", productType, Signature("sword"), expirySeconds));

            Assert.Equal(expected, sdk.IsProductPurchased("sword"));
        }

        [Fact]
        public void ARecordSignedForAnotherKeyIsNotPurchased()
        {
            var sdk = FensaTecAPI.GetInstance(new HostPage(), "another-key", "test-app");
            // The instance uses "another-key", while the record comes from the same Signature call
            // that the passing tests pair with ApiKey, so the signature does not match.
            ServiceHelper.SaveSession(SessionReply("sword", Activation, Signature("sword")));

            Assert.Equal(PurchaseStatus.NON_PURCHASED, sdk.IsProductPurchased("sword"));
        }

        [Fact]
        public void ConsumeProductUsesUpAPurchasedConsumableOnce()
        {
            var sdk = FensaTecAPI.GetInstance(new HostPage(), ApiKey, "test-app");
            ServiceHelper.SaveSession(SessionReply("potion", Consumable, Signature("potion")));

            // The first consume succeeds and removes the purchase. A second call finds nothing to
            // consume and returns false.
            Assert.True(sdk.ConsumeProduct("potion"));
            Assert.Equal(PurchaseStatus.NON_PURCHASED, sdk.IsProductPurchased("potion"));
            Assert.False(sdk.ConsumeProduct("potion"));
        }

        [Fact]
        public void ConsumeProductLeavesOtherProductTypesAlone()
        {
            var sdk = FensaTecAPI.GetInstance(new HostPage(), ApiKey, "test-app");
            ServiceHelper.SaveSession(SessionReply("sword", Activation, Signature("sword")));

            // An Activation product is not consumed: ConsumeProduct returns false and the record
            // stays purchased.
            Assert.False(sdk.ConsumeProduct("sword"));
            Assert.Equal(PurchaseStatus.PURCHASED, sdk.IsProductPurchased("sword"));
        }

        [Fact]
        public void DeleteProductsKeepsTheLocalProductsWhenTheServerCannotBeReached()
        {
            var sdk = FensaTecAPI.GetInstance(new HostPage(), ApiKey, "test-app");
            ServiceHelper.SaveSession(SessionReply("sword", Activation, Signature("sword")));

            // DeleteProducts needs the server; its request fails, so the saved record stays in
            // place.
            OnPhone(() => sdk.DeleteProducts(new[] { "sword" }));

            Assert.Equal(PurchaseStatus.PURCHASED, sdk.IsProductPurchased("sword"));
        }
    }
}
