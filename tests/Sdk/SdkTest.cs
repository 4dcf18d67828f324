using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Controls;
using System.Windows.Navigation;
using FensaTec;
using FensaTec.Resources;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Xunit;

namespace Tests.Sdk
{
    /// <summary>The app's page as the SDK sees it: it records the callbacks it receives.</summary>
    public sealed class HostPage : PhoneApplicationPage, IFensaTec
    {
        public readonly List<string> Callbacks = new List<string>();

        public void PurchaseSuccessCallback(NavigationService source, string productId, string transactionId)
        {
            Callbacks.Add("success " + productId);
        }

        public void PurchaseFailureCallback(NavigationService source, ResultType resultType, string errorMessage, string productId)
        {
            Callbacks.Add(resultType + " " + errorMessage);
        }
    }

    /// <summary>Each SDK test starts with no SDK instance, no SDK windows and an empty local database.</summary>
    public abstract class SdkTest : PhoneTest
    {
        internal const string ApiKey = "test-api-key";

        protected SdkTest()
        {
            var sdk = typeof(FensaTecAPI).Assembly;
            foreach (var type in sdk.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                {
                    if (!field.IsLiteral && !field.IsInitOnly && (typeof(ChildWindow).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(FensaTecAPI) || field.FieldType == typeof(IFensaTec)))
                    {
                        field.SetValue(null, null);
                    }
                }
            }
            FensaTecAPI.Environment = null;
            using (var database = new LocalDatabase())
            {
                if (database.DatabaseExists())
                {
                    database.DeleteDatabase();
                }
            }
        }

        internal static HostPage Start()
        {
            var page = new HostPage();
            FensaTecAPI.GetInstance(page, ApiKey, "test-app");
            return page;
        }

        /// <summary>The local product signature, worked out apart from the SDK: sha1(code + device id + key).</summary>
        internal static string Signature(string code)
        {
            var deviceId = BitConverter.ToString((byte[])DeviceExtendedProperties.GetValue("DeviceUniqueId")).Replace("-", "");
            using (var sha = SHA1.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(code + deviceId + ApiKey))).Replace("-", "").ToLower();
            }
        }

        /// <summary>A WebClient's completion with the server's reply.</summary>
        internal static UploadStringCompletedEventArgs Completion(string reply)
        {
            return (UploadStringCompletedEventArgs)Activator.CreateInstance(typeof(UploadStringCompletedEventArgs), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { reply, null, false, null }, null);
        }

        /// <summary>The server's reply reaches the handler its request named, as the WebClient's completion does.</summary>
        internal static void Reply(object receiver, string handler, string reply)
        {
            OnPhone(() => receiver.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(receiver, new object[] { null, Completion(reply) }));
        }

        /// <summary>A request fails here (the server's address is hidden): the host hears it, or a phone without network says so.</summary>
        internal static void AssertConnectionFailure(HostPage page, IEnumerable<string> shown)
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                Assert.Contains(ResultType.INFO + " " + GeneralResources.FensaTec_ERROR_Connection, page.Callbacks);
            }
            else
            {
                Assert.Contains("message: " + GeneralResources.FensaTec_ERROR_Connection, shown);
            }
        }

        /// <summary>A purchase-status reply of the server, in the SDK's own field names.</summary>
        internal static string SessionReply(string code, int productType, string note, long expirySeconds = 0)
        {
            var data = new Newtonsoft.Json.Linq.JObject
            {
                [StringLookup.Lookup(1289531180)] = code,
                [StringLookup.Lookup(1289521967)] = StringLookup.Lookup(productType),
                [StringLookup.Lookup(1289529278)] = PurchaseStatus.PURCHASED.ToString(),
                [StringLookup.Lookup(1289521976)] = note,
                [StringLookup.Lookup(1289521857)] = expirySeconds.ToString(),
                [StringLookup.Lookup(1289522138)] = string.Empty
            };
            return new Newtonsoft.Json.Linq.JObject { [StringLookup.Lookup(1289528434)] = data }.ToString();
        }
    }
}
