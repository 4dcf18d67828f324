/*
 * Checks the rules ServiceHelper and ResponseParser apply to service traffic: request signing,
 * form encoding, error-code messages, pin and email checks, handling of upload replies, and how
 * parsed amounts and expiry times come out. Replies for the parser are built as JSON objects with
 * Newtonsoft.Json, using keys obtained from StringLookup, and are passed in as strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using FensaTec.Resources;
using Xunit;

namespace Tests.Sdk
{
    public class ServiceRulesTests : SdkTest
    {
        [Fact]
        public void RequestParametersAreSignedOverTheirValuesInKeyOrderWithTheKey()
        {
            // The keys are given as b before a. The expected signature below sorts them by key, so
            // the value 1 comes before 2 in the signed text.
            var signed = ServiceHelper.BuildRequestParams(new Dictionary<string, string> { { "b", "2" }, { "a", "1" } }, ApiKey, "POST");

            // Every entry except the signature itself takes part, including X-MV-Method and any
            // other entry the helper adds, so POST is among the joined values.
            var values = signed.Where(p => p.Key != "X-MV-Sig").OrderBy(p => p.Key).Select(p => p.Value);
            using (var sha = SHA1.Create())
            {
                // Takes the SHA-1 of the values joined with no separator followed by the key, then
                // writes it as lowercase hex with BitConverter's dashes removed.
                var expected = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(string.Concat(values) + ApiKey))).Replace("-", "").ToLower();
                Assert.Equal(expected, signed["X-MV-Sig"]);
            }
            Assert.Equal("POST", signed["X-MV-Method"]);
            Assert.Equal("1", signed["a"]);
        }

        [Fact]
        public void TheFormEncodesEachValue()
        {
            // A space becomes +, & becomes %26, and each pair is followed by &, even the last one.
            Assert.Equal("q=a+b%26c&", ServiceHelper.BuildQueryString(new Dictionary<string, string> { { "q", "a b&c" } }));
        }

        [Theory]
        [InlineData("204", nameof(GeneralResources.FensaTec_ERROR_204))]
        [InlineData("999", nameof(GeneralResources.FensaTec_ERROR_Connection))]
        public void AnErrorCodeGivesItsMessage(string code, string resource)
        {
            Assert.Equal(GeneralResources.ResourceManager.GetString(resource), ServiceHelper.GetErrorMessage(code));
        }

        [Theory]
        [InlineData("1234", true)]
        [InlineData("12a4", false)]
        [InlineData("", false)]
        public void APinIsFourDigits(string pin, bool valid)
        {
            Assert.Equal(valid, ServiceHelper.IsFourDigitPin(pin));
            // IsMatchingPin must apply the same four-digit rule, so an empty or non-digit pin
            // fails even when compared with itself.
            Assert.Equal(valid, ServiceHelper.IsMatchingPin(pin, pin));
        }

        [Fact]
        public void TwoDifferentPinsDoNotMatch()
        {
            Assert.False(ServiceHelper.IsMatchingPin("1234", "1235"));
        }

        [Theory]
        [InlineData("parent@example.com", true)]
        [InlineData("parent@example", false)]
        public void AnEmailNeedsAUserAndADomain(string email, bool valid)
        {
            Assert.Equal(valid, ServiceHelper.IsValidEmail(email));
        }

        [Fact]
        public void AReplyThatGivesNoResultIsNoSuccess()
        {
            OnPhone(() => Start());

            // A page with no result in it must count as a failure rather than a success.
            Assert.False(ServiceHelper.HandleUploadCompleted(Completion("<html>not found</html>")));
        }

        [Fact]
        public void PricesAndBalancesKeepTheirDecimalPointWhateverThePhonesCulture()
        {
            var product = new Newtonsoft.Json.Linq.JObject { [StringLookup.Lookup(1289521913)] = "0.99" };
            var sessions = new Newtonsoft.Json.Linq.JObject { [StringLookup.Lookup(1289521874)] = new Newtonsoft.Json.Linq.JObject { ["sword"] = product } };
            var user = new Newtonsoft.Json.Linq.JObject { [StringLookup.Lookup(1289521678)] = "12.5" };
            var culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so 0.99 and 12.5 come out right only if
            // parsing ignores the current culture. The finally block restores the culture for the
            // tests that follow.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(0.99, ResponseParser.ParseSessions(new Newtonsoft.Json.Linq.JObject { [StringLookup.Lookup(1289528434)] = sessions }.ToString()).Single().GetAmount());
                Assert.Equal(12.5, ResponseParser.ParseUser(new Newtonsoft.Json.Linq.JObject { [StringLookup.Lookup(1289528434)] = user }.ToString()).Balance);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ASyncedSubscriptionExpiresFromNow()
        {
            // The 3600 entry is treated as seconds, since the expiry is expected to fall one hour
            // ahead.
            var product = new Newtonsoft.Json.Linq.JObject
            {
                [StringLookup.Lookup(1289521967)] = StringLookup.Lookup(1289527816),
                [StringLookup.Lookup(1289521913)] = "1",
                [StringLookup.Lookup(1289521857)] = "3600"
            };
            var data = new Newtonsoft.Json.Linq.JObject
            {
                [StringLookup.Lookup(1289521973)] = "LIVE",
                [StringLookup.Lookup(1289521874)] = new Newtonsoft.Json.Linq.JObject { ["magazine"] = product }
            };
            var reply = new Newtonsoft.Json.Linq.JObject { [StringLookup.Lookup(1289528434)] = data }.ToString();

            var session = ResponseParser.ParseSessions(reply).Single();

            // GetTimestamp returns a file time. With 3600 seconds, the expiry must land within a
            // minute either side of one hour from now.
            Assert.InRange(DateTime.FromFileTimeUtc(session.GetTimestamp()), DateTime.UtcNow.AddMinutes(59), DateTime.UtcNow.AddMinutes(61));
        }
    }
}
