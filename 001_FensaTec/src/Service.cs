/*
 * Helpers behind the payment client's network and local security work. Requests go out through
 * ApiClient2's PostSignedAsync or PostWithDefaultsAsync, and replies reach caller handlers, which
 * can pass the event args to HandleUploadCompleted; that method runs ParseResponse and maps error
 * codes to localized text through GetErrorMessage. BuildRequestParams assembles the outgoing field
 * set and signs it with ComputeParamsHash, and ComputeSignature hashes a session code together
 * with the id from GetDeviceId. The remaining members convert Unix times, check PINs and email
 * addresses, encrypt strings with a PBKDF2-derived key, store parsed sessions in LocalStore, and
 * convert values between types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Net;
using System.Text;
using FensaTec;
using System.Text.RegularExpressions;
using FensaTec.Model;
using FensaTec.DBA;
using System.IO;
using FensaTec.Resources;
using System.Security.Cryptography;
using Microsoft.Phone.Controls;
using Newtonsoft.Json.Linq;

/// <summary>
/// Every member is static and no field is shared, so these calls carry no state between them and
/// can be made in any order.
/// </summary>
internal sealed class ServiceHelper
{
    internal static void Initialize()
    {
    }

    /// <summary>
    /// Posts the fields through PostSignedAsync. If creating or starting the client throws a
    /// WebException, the same post is made once more on a fresh client, and any exception from that
    /// second attempt reaches the caller. A null handler is simply not attached.
    /// </summary>
    internal static void UploadWithRetry(string url, Dictionary<string, string> dic, UploadStringCompletedEventHandler webResponseCompletedEvent, UploadProgressChangedEventHandler webUploadProgressChangedEvent)
    {
        try
        {
            var webClient = new ApiClient2();
            webClient.PostSignedAsync(url, dic);
            if (webResponseCompletedEvent != null)
            {
                webClient.UploadStringCompleted += new UploadStringCompletedEventHandler(webResponseCompletedEvent);
            }

            if (webUploadProgressChangedEvent != null)
            {
                webClient.UploadProgressChanged += new UploadProgressChangedEventHandler(webUploadProgressChangedEvent);
            }
        }
        catch (WebException)
        {
            var webClient = new ApiClient2();
            webClient.PostSignedAsync(url, dic);
            if (webResponseCompletedEvent != null)
            {
                webClient.UploadStringCompleted += new UploadStringCompletedEventHandler(webResponseCompletedEvent);
            }
            if (webUploadProgressChangedEvent != null)
            {
                webClient.UploadProgressChanged += new UploadProgressChangedEventHandler(webUploadProgressChangedEvent);
            }
        }
    }

    /// <summary>
    /// Follows the same flow as UploadWithRetry but uses PostWithDefaultsAsync and makes no second
    /// attempt, so any exception goes straight to the caller.
    /// </summary>
    internal static void UploadString(string url, Dictionary<string, string> dic, UploadStringCompletedEventHandler webResponseCompletedEvent, UploadProgressChangedEventHandler webUploadProgressChangedEvent)
    {
        var webClient = new ApiClient2();
        webClient.PostWithDefaultsAsync(url, dic);
        if (webResponseCompletedEvent != null)
        {
            webClient.UploadStringCompleted += new UploadStringCompletedEventHandler(webResponseCompletedEvent);
        }

        if (webUploadProgressChangedEvent != null)
        {
            webClient.UploadProgressChanged += new UploadProgressChangedEventHandler(webUploadProgressChangedEvent);
        }
    }

    /// <summary>
    /// Reads the response key first. One looked-up key yields an Error object and another yields a
    /// JObject of the whole text. Any other key, or any exception while parsing, yields null, which
    /// HandleUploadCompleted treats as a connection error.
    /// </summary>
    internal static object ParseResponse(string jsonString)
    {
        try
        {
            string responseKey = ResponseParser.GetResponseKey(jsonString);
            if (responseKey == StringLookup.Lookup(1289528422))
            {
                return ResponseParser.ParseError(jsonString);
            }
            else if (responseKey == StringLookup.Lookup(1289528434))
            {
                return JObject.Parse(jsonString);
            }
        }
        catch (Exception)
        { }
        return null;
    }

    /// <summary>
    /// Maps a server or PIN error code to its localized message. A null, empty or unlisted code
    /// falls through to the generic connection error text.
    /// </summary>
    internal static string GetErrorMessage(string errorCode)
    {
        if (null != errorCode && errorCode != string.Empty)
        {
            switch (errorCode)
            {
                case Constants.ERROR_Code_100:
                    return GeneralResources.FensaTec_ERROR_100;
                case Constants.ERROR_Code_101:
                    return GeneralResources.FensaTec_ERROR_101;
                case Constants.ERROR_Code_102:
                    return GeneralResources.FensaTec_ERROR_102;
                case Constants.ERROR_Code_103:
                    return GeneralResources.FensaTec_ERROR_103;
                case Constants.ERROR_Code_104:
                    return GeneralResources.FensaTec_ERROR_104;
                case Constants.ERROR_Code_105:
                    return GeneralResources.FensaTec_ERROR_105;
                case Constants.ERROR_Code_106:
                    return GeneralResources.FensaTec_ERROR_106;
                case Constants.ERROR_Code_107:
                    return GeneralResources.FensaTec_ERROR_107;
                case Constants.ERROR_Code_108:
                    // This is the only case with a side effect: the stored product ids are cleared
                    // through FensaTecAPI before the message is returned.
                    FensaTecAPI.ClearProductIds();
                    return GeneralResources.FensaTec_ERROR_108;
                case Constants.ERROR_Code_109:
                    return GeneralResources.FensaTec_ERROR_109;
                case Constants.ERROR_Code_110:
                    return GeneralResources.FensaTec_ERROR_110;
                case Constants.ERROR_Code_111:
                    return GeneralResources.FensaTec_ERROR_111;
                case Constants.ERROR_Code_112:
                    return GeneralResources.FensaTec_ERROR_112;
                case Constants.ERROR_Code_113:
                    return GeneralResources.FensaTec_ERROR_113;
                case Constants.ERROR_Code_114:
                    return GeneralResources.FensaTec_ERROR_114;
                case Constants.ERROR_Code_115:
                    return GeneralResources.FensaTec_ERROR_115;
                case Constants.ERROR_Code_116:
                    return GeneralResources.FensaTec_ERROR_116;
                case Constants.ERROR_Code_117:
                    return GeneralResources.FensaTec_ERROR_117;
                case Constants.ERROR_Code_150:
                    return GeneralResources.FensaTec_ERROR_150;
                case Constants.ERROR_Code_200:
                    return GeneralResources.FensaTec_ERROR_200;
                case Constants.ERROR_Code_201:
                    return GeneralResources.FensaTec_ERROR_201;
                case Constants.ERROR_Code_202:
                    return GeneralResources.FensaTec_ERROR_202;
                case Constants.ERROR_Code_203:
                    return GeneralResources.FensaTec_ERROR_203;
                case Constants.ERROR_Code_205:
                    return GeneralResources.FensaTec_ERROR_205;
                case Constants.ERROR_Code_206:
                    return GeneralResources.FensaTec_ERROR_206;
                case Constants.ERROR_Code_209:
                    return GeneralResources.FensaTec_ERROR_209;
                case Constants.ERROR_Code_300:
                    return GeneralResources.FensaTec_ERROR_300;
                case Constants.ERROR_Code_301:
                    return GeneralResources.FensaTec_ERROR_301;
                case Constants.ERROR_Code_302:
                    return GeneralResources.FensaTec_ERROR_302;
                case Constants.ERROR_Code_303:
                    return GeneralResources.FensaTec_ERROR_303;
                case Constants.ERROR_Code_500:
                    return GeneralResources.FensaTec_ERROR_500;
                case Constants.ERROR_Code_600:
                    return GeneralResources.FensaTec_ERROR_600;
                case Constants.ERROR_Code_700:
                    return GeneralResources.FensaTec_ERROR_700;
                case Constants.ERROR_Code_800:
                    return GeneralResources.FensaTec_ERROR_800;
                case Constants.ERROR_Code_801:
                    return GeneralResources.FensaTec_ERROR_801;
                case Constants.PC_ERROR_PCE001:
                    return GeneralResources.FensaTec_ERROR_PCE001;
                case Constants.PC_ERROR_PCE002:
                    return GeneralResources.FensaTec_ERROR_PCE002;
                case Constants.PC_ERROR_PCE003:
                    return GeneralResources.FensaTec_ERROR_PCE003;
                case Constants.PC_ERROR_PCE004:
                    return GeneralResources.FensaTec_ERROR_PCE004;
                case Constants.PC_ERROR_PCE005:
                    return GeneralResources.FensaTec_ERROR_PCE005;
                case Constants.PC_ERROR_PCE006:
                    return GeneralResources.FensaTec_ERROR_PCE006;
                case Constants.PC_ERROR_PCE007:
                    return GeneralResources.FensaTec_ERROR_PCE007;
                case Constants.PC_ERROR_PCE008:
                    return GeneralResources.FensaTec_ERROR_PCE008;
                case Constants.ERROR_Code_GOOGLE_LOGIN_FAILED:
                    return GeneralResources.FensaTec_ERROR_GOOGLE_LOGIN_FAILED;
                case Constants.ERROR_Code_204:
                    return GeneralResources.FensaTec_ERROR_204;
                case Constants.ERROR_Code_304:
                    return GeneralResources.FensaTec_Email_Check_Error;
            }
        }
        return GeneralResources.FensaTec_ERROR_Connection;
    }

    /// <summary>
    /// Returns true only when the upload ended without a transport error, the reply parsed, and the
    /// result is either not an Error or an Error whose code IsInvalidPin accepts. Every other path
    /// returns false, and any exception is swallowed into false without showing anything.
    /// </summary>
    internal static bool HandleUploadCompleted(UploadStringCompletedEventArgs e)
    {
        if (null == e.Error)
        {
            try
            {
                Object jsonResult = ParseResponse(e.Result);

                if (null == jsonResult)
                {
                    // Casts FensaTecAPI.Client to a PhoneApplicationPage. If the client is not a
                    // page the cast throws, and the catch below returns false.
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client, ResultType.GENERAL_ERROR, FensaTec.Resources.GeneralResources.FensaTec_ERROR_Connection);
                    return false;
                }

                if (jsonResult is Error)
                {
                    // PIN error codes go to IsInvalidPin, which may show its own message box.
                    // Those codes skip this branch, so the method ends up returning true for them.
                    if (!IsInvalidPin(((Error)jsonResult).ErrorCode))
                    {
                        MessageBox.Show(GetErrorMessage(((Error)jsonResult).ErrorCode));
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true for PCE001 through PCE008 and false for every other code. Only PCE002 and
    /// PCE007 show the invalid-PIN message here; the others return without any UI.
    /// </summary>
    private static bool IsInvalidPin(string ErrorCode)
    {
        switch (ErrorCode)
        {
            case Constants.PC_ERROR_PCE001:
            case Constants.PC_ERROR_PCE003:
            case Constants.PC_ERROR_PCE004:
            case Constants.PC_ERROR_PCE005:
            case Constants.PC_ERROR_PCE006:
            case Constants.PC_ERROR_PCE008:
                return true;

            case Constants.PC_ERROR_PCE002:
                MessageBox.Show(FensaTec.Resources.GeneralResources.FensaTec_ERROR_InvalidPin_Text);
                return true;

            case Constants.PC_ERROR_PCE007:
                MessageBox.Show(FensaTec.Resources.GeneralResources.FensaTec_ERROR_InvalidPin_Text);
                return true;
        }

        return false;
    }

    /// <summary>
    /// Joins each pair as key, SIGN_EQUAL, URL-encoded value, SIGN_ADD, in dictionary enumeration
    /// order. Keys are not encoded, and the separator follows every pair including the last:
    /// {a:"1", b:"2"} gives a SIGN_EQUAL 1 SIGN_ADD b SIGN_EQUAL 2 SIGN_ADD. A null or empty
    /// dictionary gives an empty string.
    /// </summary>
    internal static string BuildQueryString(Dictionary<string, string> dicParas)
    {
        if (null != dicParas && dicParas.Count > 0)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kvp in dicParas)
            {
                sb.Append(kvp.Key + Constants.SIGN_EQUAL + HttpUtility.UrlEncode(kvp.Value) + Constants.SIGN_ADD);
            }

            return sb.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Reads the device unique id and renders it as hex. BitConverter.ToString separates bytes with
    /// hyphens, for example "0A-FF", and every SIGN_MINUS is then removed from that text. If the
    /// property is missing, is not a byte array, or reading it throws, the result is an empty
    /// string, which then adds nothing to any hash input.
    /// </summary>
    internal static string GetDeviceId()
    {
        try
        {
            if (Microsoft.Phone.Info.DeviceExtendedProperties.GetValue(Constants.DEVICE_UNIQUEID) is byte[])
            {
                byte[] deviceId = Microsoft.Phone.Info.DeviceExtendedProperties.GetValue(Constants.DEVICE_UNIQUEID) as byte[];
                return BitConverter.ToString(deviceId).Replace(Constants.SIGN_MINUS, string.Empty);
            }
        }
        catch (Exception)
        {

        }

        return string.Empty;
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of the session code, the device id and the key, concatenated in that
    /// order, with SHA-1 and returns lowercase hex. All three recognised statuses build the same
    /// input. Any other status leaves the buffer null, so the result is an empty string.
    /// </summary>
    internal static string ComputeSignature(PaymentSession p, string strKey)
    {
        SHA1Managed objSHA = new SHA1Managed();
        byte[] buffer = null;
        string status = p.GetStatus();
        if (status == StringLookup.Lookup(1289527916))
        {
            buffer = Encoding.UTF8.GetBytes(p.Code + GetDeviceId() + strKey);
        }
        else if (status == StringLookup.Lookup(1289527816))
        {
            buffer = Encoding.UTF8.GetBytes(p.Code + GetDeviceId() + strKey);
        }
        else if (status == StringLookup.Lookup(1289527837))
        {
            buffer = Encoding.UTF8.GetBytes(p.Code + GetDeviceId() + strKey);
        }

        if (null != buffer)
        {
            return BitConverter.ToString(objSHA.ComputeHash(buffer)).Replace(Constants.SIGN_MINUS, string.Empty).ToLower();
        }

        return string.Empty;
    }

    /// <summary>
    /// Concatenates the values in ascending key order, using the default string comparer, then
    /// appends the key and returns the lowercase hex SHA-1. Keys are not hashed, and null or empty
    /// values are skipped. For example, {b:"2", a:"1", c:""} with key "k" hashes "12k". A null
    /// dictionary throws.
    /// </summary>
    internal static string ComputeParamsHash(Dictionary<string, string> dicParas, string strKey)
    {
        StringBuilder sb = new StringBuilder();
        IEnumerable<string> sortedKeys = from key in dicParas.Keys
                                         orderby key ascending
                                         select key;
        var sortedParams = from key in sortedKeys
                           select dicParas[key];

        foreach (string value in sortedParams)
        {
            if (value != string.Empty && null != value)
            {
                sb.Append(value);
            }
        }

        sb.Append(strKey);
        var clearContent = Encoding.UTF8.GetBytes(sb.ToString());
        var sha = new SHA1Managed();
        var hashValue = sha.ComputeHash(clearContent);

        return BitConverter.ToString(hashValue).Replace(Constants.SIGN_MINUS, string.Empty).ToLower();
    }

    /// <summary>
    /// Adds the method name, the caller's fields, the device id and two config values, then signs
    /// all of them with ComputeParamsHash. Because X-MV-Sig is added last, it is not part of its
    /// own input. A duplicate key, such as a caller field named X-MV-Method, makes Add throw, and
    /// the method then returns null, which callers must handle.
    /// </summary>
    internal static Dictionary<string, string> BuildRequestParams(Dictionary<string, string> dicData, string strKey, string method)
    {
        try
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("X-MV-Method", method);
            if (null != dicData)
            {
                foreach (KeyValuePair<string, string> pair in dicData)
                {
                    headers.Add(pair.Key, pair.Value);
                }
            }

            headers.Add(Constants.HEADER_Params_DeviceId, GetDeviceId());
            headers.Add(StringLookup.Lookup(1289529787), SecureConfig.ConfigStringZero);
            headers.Add(StringLookup.Lookup(1289529737), SecureConfig.ConfigStringF);
            headers.Add("X-MV-Sig", ComputeParamsHash(headers, strKey));

            return headers;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Adds the seconds to an epoch of unspecified kind, which ToLocalTime treats as UTC. For
    /// example, 86400 gives one day after the epoch, shown in local time.
    /// </summary>
    internal static DateTime FromUnixTime(double seconds)
    {
        DateTime Jan1St1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        return Jan1St1970.AddSeconds(seconds).ToLocalTime();
    }

    /// <summary>
    /// Subtracts the epoch from the date as given, with no time-zone conversion, then floors the
    /// result. A date 90.7 seconds after the epoch gives 90, and any date before the epoch gives a
    /// negative number.
    /// </summary>
    internal static double ToUnixTime(DateTime date)
    {
        TimeSpan ts = date - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        return Math.Floor(ts.TotalSeconds);
    }

    /// <summary>
    /// For example, 36 hours gives 1.5 days.
    /// </summary>
    internal static double HoursToDays(double hour)
    {
        return TimeSpan.FromHours(hour).TotalDays;
    }

    /// <summary>
    /// Returns Base64 of the AES ciphertext of the string's UTF-8 bytes. DecryptString must derive
    /// the same key and IV, so both methods have to change together or earlier ciphertext becomes
    /// unreadable.
    /// </summary>
    internal static string EncryptString(string plainText)
    {
        AesManaged aes = null;
        MemoryStream memoryStream = null;
        CryptoStream cryptoStream = null;
        try
        {
            // PBKDF2 with 10000 iterations, using ShiftEncode-transformed looked-up strings as
            // password and salt. The key takes the first 32 bytes of the stream and the IV the
            // next 16, so swapping the two GetBytes calls changes both.
            Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(ShiftEncode(StringLookup.Lookup(1289529832)), Encoding.UTF8.GetBytes(ShiftEncode(StringLookup.Lookup(1289529845))), 10000);
            aes = new AesManaged();
            aes.Key = deriveBytes.GetBytes(32);
            aes.IV = deriveBytes.GetBytes(16);
            memoryStream = new MemoryStream();
            cryptoStream = new CryptoStream(memoryStream, aes.CreateEncryptor(), CryptoStreamMode.Write);
            byte[] data = Encoding.UTF8.GetBytes(plainText);
            cryptoStream.Write(data, 0, data.Length);
            // Writes the padded last block; reading the stream before this call would miss that
            // block.
            cryptoStream.FlushFinalBlock();
            return Convert.ToBase64String(memoryStream.ToArray());
        }
        finally
        {
            // Runs on both success and failure, closing both streams and clearing the key material
            // held by the AES object.
            if (null != cryptoStream)
            {
                cryptoStream.Close();
            }
            if (null != memoryStream)
            {
                memoryStream.Close();
            }
            if (null != aes)
            {
                aes.Clear();
            }
        }
    }

    /// <summary>
    /// Mirrors EncryptString. Input that is not valid Base64, or ciphertext made with another key,
    /// throws out of here after the finally block has cleared the AES object.
    /// </summary>
    internal static string DecryptString(string cipherText)
    {
        AesManaged aes = null;
        MemoryStream memoryStream = null;
        try
        {
            Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(ShiftEncode(StringLookup.Lookup(1289529832)), Encoding.UTF8.GetBytes(ShiftEncode(StringLookup.Lookup(1289529845))), 10000);
            aes = new AesManaged();
            aes.Key = deriveBytes.GetBytes(32);
            aes.IV = deriveBytes.GetBytes(16);
            memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateDecryptor(), CryptoStreamMode.Write);
            byte[] data = Convert.FromBase64String(cipherText);
            cryptoStream.Write(data, 0, data.Length);
            cryptoStream.FlushFinalBlock();
            byte[] plainBytes = memoryStream.ToArray();
            if (null != cryptoStream)
            {
                cryptoStream.Dispose();
            }
            return Encoding.UTF8.GetString(plainBytes, 0, plainBytes.Length);
        }
        finally
        {
            if (null != memoryStream)
            {
                memoryStream.Dispose();
            }
            if (null != aes)
            {
                aes.Clear();
            }
        }
    }

    /// <summary>
    /// One-shot AES with a caller-supplied key and IV. Null or empty input for any of the three
    /// arguments throws ArgumentNullException before any crypto work starts.
    /// </summary>
    public static byte[] EncryptAes(byte[] plainBytes, byte[] key, byte[] iv)
    {
        if (plainBytes == null || plainBytes.Length == 0)
        {
            throw new ArgumentNullException(StringLookup.Lookup(1289529818));
        }
        if (key == null || key.Length == 0)
        {
            throw new ArgumentNullException(StringLookup.Lookup(1289529815));
        }
        if (iv == null || iv.Length == 0)
        {
            throw new ArgumentNullException(StringLookup.Lookup(1289529815));
        }

        byte[] encrypted;
        using (AesManaged aes = new AesManaged())
        {
            // Assigning Key afterwards sets the key size from the key's own length. The IV has to
            // match the 128-bit block, so it must be 16 bytes.
            aes.KeySize = 128;
            aes.BlockSize = 128;
            aes.Key = key;
            aes.IV = iv;
            ICryptoTransform encryptor = aes.CreateEncryptor();
            encrypted = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
        }

        return encrypted;
    }

    /// <summary>
    /// Inverse of EncryptAes and needs the same key and IV. When the padding check fails,
    /// TransformFinalBlock throws instead of returning bytes.
    /// </summary>
    public static byte[] DecryptAes(byte[] cipherBytes, byte[] key, byte[] iv)
    {
        if (cipherBytes == null || cipherBytes.Length == 0)
        {
            throw new ArgumentNullException(StringLookup.Lookup(1289529633));
        }
        if (key == null || key.Length == 0)
        {
            throw new ArgumentNullException(StringLookup.Lookup(1289529815));
        }
        if (iv == null || iv.Length == 0)
        {
            throw new ArgumentNullException(StringLookup.Lookup(1289529815));
        }

        byte[] decrypted;
        using (AesManaged aes = new AesManaged())
        {
            aes.KeySize = 128;
            aes.BlockSize = 128;
            aes.Key = key;
            aes.IV = iv;
            ICryptoTransform decryptor = aes.CreateDecryptor();
            decrypted = decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
        }

        return decrypted;
    }

    /// <summary>
    /// Adds i + 2 to the byte at position i of the UTF-8 form, wrapping past 255, then decodes the
    /// bytes as UTF-8 again. For example, "AB" (65, 66) becomes 67, 69, which is "CE". The output
    /// feeds the PBKDF2 password and salt, so any change here changes the derived AES key.
    /// </summary>
    internal static string ShiftEncode(string text)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        byte[] bytes = encoding.GetBytes(text);
        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] = (byte)(bytes[i] + (i + 2));
        }

        return encoding.GetString(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// True only when both strings are equal and pin1 is exactly four characters that char.IsNumber
    /// accepts. "1234" with "1234" passes, while "1234" with "1235" and "12a4" fail. char.IsNumber
    /// accepts any Unicode numeric character, not only 0 to 9. Null returns false without throwing.
    /// </summary>
    internal static bool IsMatchingPin(string pin1, string pin2)
    {
        if (pin1 != string.Empty && null != pin1 && pin1.Length == 4 && pin1 == pin2)
        {
            foreach (char c in pin1)
            {
                if (!char.IsNumber(c))
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs the same four-character numeric test as IsMatchingPin, without the comparison; null and
    /// empty input return false.
    /// </summary>
    internal static bool IsFourDigitPin(string strPin)
    {
        if (strPin != string.Empty && null != strPin && strPin.Length == 4)
        {
            foreach (char c in strPin)
            {
                if (!char.IsNumber(c))
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 验证地址合法性
    /// </summary>
    /// <param name="email">地址</param>
    /// <returns>合法性验证</returns>
    internal static bool IsValidEmail(string email)
    {
        // A null email makes Regex.IsMatch throw, and the catch turns that into false.
        try
        {
            if (Regex.IsMatch(email, Constants.SIGN_EMAILPATTERN))
                return true;
        }
        catch (Exception)
        {
            return false;
        }
        return false;
    }

    /// <summary>
    /// Parses the session and, for one looked-up status, stamps it with now plus its expiry seconds
    /// as a UTC file time; for example, 3600 seconds gives one hour from now. The store is disposed
    /// when the block ends, even if parsing or saving throws.
    /// </summary>
    internal static void SaveSession(string jsonString)
    {
        using (LocalStore cryptography = new LocalStore())
        {
            PaymentSession p = ResponseParser.ParseSession(jsonString);
            if (p.GetStatus() == StringLookup.Lookup(1289527816))
            {
                p.SetTimestamp(DateTime.Now.AddSeconds((double)p.GetExpirySeconds()).ToFileTimeUtc());
            }
            cryptography.SubmitAuthority(p);
        }
    }
}

internal static class TypeConversionHelper
{
    /// <summary>
    /// Converts the specified value to the requested data type.
    /// </summary>
    /// <remarks>
    /// Only registered converters are used for conversion from the specified value's data ytpe to
    /// the requested data type. If there is no registered converter for this conversion, null is returned.
    /// </remarks>
    /// <param name="value">The value to be converted.</param>
    /// <param name="type">The data type of the requested converted value.</param>
    public static object ConvertValue(object value, Type type)
    {
        // Validate input
        VallaVex.ArgumentValidator.AssertNotNull(type, "type");

        // Null and already-assignable values come back untouched, so no converter is looked up for
        // them.
        if (value == null || type.IsAssignableFrom(value.GetType()))
        {
            return value;
        }

        TypeConverter converter = GetTypeConverter(type);
        // CanConvertFrom alone decides whether conversion is tried. An exception thrown by
        // ConvertFrom propagates to the caller.
        if (converter != null && converter.CanConvertFrom(value.GetType()))
        {
            value = converter.ConvertFrom(value);
            return value;
        }

        return null;
    }

    /// <summary>
    /// Gets the converter for the specified type.
    /// </summary>
    /// <param name="type">The type.</param>
    public static TypeConverter GetTypeConverter(Type type)
    {
        // Reads only the type's own TypeConverterAttribute, not an inherited one, then loads the
        // named type and builds it with its parameterless constructor. If the name does not
        // resolve or construction throws, the string-based fallback is used. An instance that is
        // not a TypeConverter comes back as null.
        TypeConverterAttribute converterTypeAttribute = Attribute.GetCustomAttribute(type, typeof(TypeConverterAttribute), false) as TypeConverterAttribute;
        if (converterTypeAttribute != null)
        {
            try
            {
                Type converterType = Type.GetType(converterTypeAttribute.ConverterTypeName, false);
                if (converterType != null)
                {
                    return Activator.CreateInstance(converterType) as TypeConverter;
                }
            }
            catch (Exception)
            { }
        }

        //Fallback to converting from the string
        return new VallaVex.ComponentModel.FromStringConverter(type);
    }
}
