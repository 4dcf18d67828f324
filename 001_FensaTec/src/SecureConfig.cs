/// <summary>
/// Holds the program's configuration strings and service endpoint URLs, all read from StringLookup
/// when the class is first used. It also has a helper that decrypts Base64 AES text with a key
/// derived from a password and salt. Every endpoint is the base URL joined with a path, so changing
/// GetBaseUrl moves all of them at once.
/// </summary>
internal sealed class SecureConfig
{
    internal static readonly string ConfigStringZero = StringLookup.Lookup(1289523950);

    internal static readonly string ConfigStringE = StringLookup.Lookup(1289523744);
    
    internal static readonly string ConfigStringF = StringLookup.Lookup(1289523597);
    
    internal static readonly string ConfigStringG = StringLookup.Lookup(1289523591);
    
    /// <summary>
    /// Static initializers run in textual order, so BaseUrl must stay above the endpoints. Moved
    /// below them, each endpoint would be joined with null, which string.Concat treats as empty,
    /// leaving only the path.
    /// </summary>
    internal static readonly string BaseUrl = GetBaseUrl();
    
    internal static readonly string ConfigStringH = StringLookup.Lookup(1289523604);
   
    /// <summary>
    /// Plain concatenation adds no separator, so the base URL or each path must supply the slash
    /// between them.
    /// </summary>
    internal static readonly string ApiEndpoint01 = string.Concat(BaseUrl, StringLookup.Lookup(1289523672));
    
    internal static readonly string ApiEndpoint02 = string.Concat(BaseUrl, StringLookup.Lookup(1289523513)),
    
    ApiEndpoint03 = string.Concat(BaseUrl, StringLookup.Lookup(1289523458)),
    
    ApiEndpoint04 = string.Concat(BaseUrl, StringLookup.Lookup(1289523478)),
    
    ApiEndpoint05 = string.Concat(BaseUrl, StringLookup.Lookup(1289523583)),
    
    ApiEndpoint06 = string.Concat(BaseUrl, StringLookup.Lookup(1289523520)),
    
    ApiEndpoint07 = string.Concat(BaseUrl, StringLookup.Lookup(1289523364)),
    
    ApiEndpoint08 = string.Concat(BaseUrl, StringLookup.Lookup(1289523332)),
    
    ApiEndpoint09 = string.Concat(BaseUrl, StringLookup.Lookup(1289523437)),
    
    ApiEndpoint10 = string.Concat(BaseUrl, StringLookup.Lookup(1289523445)),
    
    ApiEndpoint11 = string.Concat(BaseUrl, StringLookup.Lookup(1289523420)),
    
    ApiEndpoint12 = string.Concat(BaseUrl, StringLookup.Lookup(1289523232)),
    
    ApiEndpoint13 = string.Concat(BaseUrl, StringLookup.Lookup(1289523255)),
    
    ApiEndpoint14 = string.Concat(BaseUrl, StringLookup.Lookup(1289523220)),
    
    ApiEndpoint15 = string.Concat(BaseUrl, StringLookup.Lookup(1289523312)),
    
    ApiEndpoint16 = string.Concat(BaseUrl, StringLookup.Lookup(1289523294)),
    
    ApiEndpoint17 = string.Concat(BaseUrl, StringLookup.Lookup(1289525183)),
    
    ApiEndpoint18 = string.Concat(BaseUrl, StringLookup.Lookup(1289525142)),
    
    ApiEndpoint19 = string.Concat(BaseUrl, StringLookup.Lookup(1289525196)),
    
    ApiEndpoint20 = string.Concat(BaseUrl, StringLookup.Lookup(1289525033)),
    
    ApiEndpoint21 = string.Concat(BaseUrl, StringLookup.Lookup(1289525002)),
    
    ApiEndpoint22 = string.Concat(BaseUrl, StringLookup.Lookup(1289525097)),
    
    ApiEndpoint23 = string.Concat(BaseUrl, StringLookup.Lookup(1289525116)),
    
    ApiEndpoint24 = string.Concat(BaseUrl, StringLookup.Lookup(1289525073)),
    
    ApiEndpoint25 = string.Concat(BaseUrl, StringLookup.Lookup(1289524926)),
    
    ApiEndpoint26 = string.Concat(BaseUrl, StringLookup.Lookup(1289524895)),
    
    ApiEndpoint27 = string.Concat(BaseUrl, StringLookup.Lookup(1289524986)),
    
    ApiEndpoint28 = string.Concat(BaseUrl, StringLookup.Lookup(1289524934)),
    
    ApiEndpoint29 = string.Concat(BaseUrl, StringLookup.Lookup(1289524770)),
    
    ApiEndpoint30 = string.Concat(BaseUrl, StringLookup.Lookup(1289524740)),
    
    ApiEndpoint31 = string.Concat(BaseUrl, StringLookup.Lookup(1289524862)),
    
    ApiEndpoint32 = string.Concat(BaseUrl, StringLookup.Lookup(1289524807));
    
    /// <summary>
    /// These four and DefaultLevel are not readonly, so other code can reassign them at run time.
    /// </summary>
    internal static string ConfigStringA = StringLookup.Lookup(1289523966),
    ConfigStringB = StringLookup.Lookup(1289523912),
    ConfigStringC = StringLookup.Lookup(1289523906),
    ConfigStringD = StringLookup.Lookup(1289523922);
    
    internal static int DefaultLevel = 1;
    
    internal static string GetBaseUrl()
    {
        return StringLookup.Lookup(1289523854);
    }
    
    /// <summary>
    /// Returns the UTF-8 text of cipherText, or an empty string when anything fails. Failures
    /// include bad Base64, a password or salt that does not match the padding check, and a salt
    /// shorter than the 8 bytes that Rfc2898DeriveBytes requires.
    /// </summary>
    public static string Decrypt(string cipherText, string password, string salt)
    {
        try
        { 
            using(System.Security.Cryptography.Aes aes = new System.Security.Cryptography.AesManaged())
            {
                // PBKDF2 with the class defaults, so the same password and salt always give the
                // same key.
                System.Security.Cryptography.Rfc2898DeriveBytes keyDerivation = new System.Security.Cryptography.Rfc2898DeriveBytes(password, System.Text.Encoding.UTF8.GetBytes(salt));
               
                // Sixteen bytes select AES-128.
                aes.Key = keyDerivation.GetBytes(16);
                aes.IV = aes.Key;
            
                using(System.IO.MemoryStream output = new System.IO.MemoryStream())
                {
                    // Decryption happens as ciphertext is written into the stream. Leaving this
                    // using block disposes the CryptoStream, which processes the final block and
                    // removes padding. Flush alone does not complete that block, so the output
                    // must be read only after the block ends.
                    using(System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(output, aes.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        byte[] cipherBytes = System.Convert.FromBase64String(cipherText);
                    
                        cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
                        cryptoStream.Flush();
                    }

                    // ToArray still works after the CryptoStream has closed the MemoryStream.
                    byte[] plainBytes = output.ToArray();
                    
                    return System.Text.Encoding.UTF8.GetString(plainBytes, 0, plainBytes.Length);
                }
            }
        } 
        catch
        {
            return string.Empty;   
        }
    }
}
