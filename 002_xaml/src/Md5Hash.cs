using System;
using System.Text;

/// <summary>
/// Hash string generator. 
/// </summary>
internal sealed class Md5Hash
{
    /// <summary>
    /// Generate MD5 hash representation of the input string,
    /// using specified encoding. 
    /// </summary>
    /// <param name="text">String for md5 hash generation. Cannot be <c>NULL</c></param>
    /// <param name="encoding">Encoding, used for the string conversion. Cannot be <c>NULL</c></param>
    /// <returns>16-byte MD5 hash representation of the input string</returns>
    public static byte[] ComputeHash(string text, Encoding encoding)
    {
        if (text == null)
        {
            // Every null check throws ArgumentNullException with resolved parameter name and
            // message.
            throw new ArgumentNullException(StringResolver.LookupString(-1662087663), StringResolver.LookupString(-1662087675));
        }
        if (encoding == null)
        {
            throw new ArgumentNullException(StringResolver.LookupString(-1662087471), StringResolver.LookupString(-1662087486));
        }

        byte[] buffer = encoding.GetBytes(text);
        return ComputeHashBytes(buffer);
    }

    /// <summary>
    /// Generate MD5 hash representation of the input string using default encoding - UTF8 Unicode. 
    /// </summary>
    /// <param name="text">String for md5 hash generation. Cannot be <c>NULL</c></param>
    /// <returns>16-byte MD5 hash representation of the input string</returns>
    public static byte[] ComputeHashUtf8(string text) { return ComputeHash(text, new UTF8Encoding()); }

    /// <summary>
    /// Compute MD5 hash string out of input byte array. 
    /// </summary>
    /// <param name="bytes">Array for md5 hash generation. Cannot be <c>NULL</c></param>
    /// <returns>HEX-encoded MD5 hash of the array.</returns>
    public static string ComputeHashHex(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(StringResolver.LookupString(-1662087663), StringResolver.LookupString(-1662087675));
        }

        string s = BitConverter.ToString(ComputeHashBytes(bytes));
        // Removes the separators BitConverter.ToString places between hex pairs.
        s = s.Replace(StringResolver.LookupString(-1662090952), String.Empty);

        return s;
    }


    /// <summary>
    /// Compute MD5 hash string out of input string using specified encoding. 
    /// </summary>
    /// <param name="text">String for md5 hash generation. Cannot be <c>NULL</c></param>
    /// <returns>HEX-encoded MD5 hash of the string.</returns>
    public static string ComputeHashHex(string text, Encoding encoding)
    {
        if (text == null)
        {
            throw new ArgumentNullException(StringResolver.LookupString(-1662087663), StringResolver.LookupString(-1662087675));
        }

        if (encoding == null)
        {
            throw new ArgumentNullException(StringResolver.LookupString(-1662087471), StringResolver.LookupString(-1662090960));
        }

        byte[] buffer = encoding.GetBytes(text);
        return ComputeHashHex(buffer);
    }

    /// <summary>
    /// Compute MD5 hash string out of input string using default encoding - UTF8 Unicode. 
    /// </summary>
    /// <param name="text">String for md5 hash generation. Cannot be <c>NULL</c></param>
    /// <returns>HEX-encoded MD5 hash of the string.</returns>
    public static string ComputeHashHexUtf8(string text) { return ComputeHashHex(text, new UTF8Encoding()); }

    /// <summary>
    /// Generate MD5 hash representation out of input byte array.
    /// </summary>
    /// <param name="bytes">Array for md5 hash generation. Cannot be <c>NULL</c></param>
    /// <returns>16-byte MD5 hash representation out of input byte array</returns>
    public static byte[] ComputeHashBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(StringResolver.LookupString(-1662087663), StringResolver.LookupString(-1662087675));
        }

        Md5State state = new Md5State();

        // initial values of md buffer
        state.A = 0x67452301;
        state.B = 0xefcdab89;
        state.C = 0x98badcfe;
        state.D = 0x10325476;

        int offset = 0;

        // Processes each full 64-byte block; FinalizeBlock handles the remaining 0 to 63 bytes.
        for (; offset <= bytes.Length - 64; offset += 64)
        {
            ProcessBlock(bytes, ref state, offset);
        }

        // The length is passed in bits, e.g. 3 bytes gives 24.
        return FinalizeBlock(bytes, offset, bytes.Length - offset, state, bytes.Length * 8L);
    }


    /// <summary>
    /// Pads the tail as MD5 requires: a 0x80 byte, zeros, then the 64-bit bit length at bytes 56 to
    /// 63.
    /// </summary>
    internal static byte[] FinalizeBlock(byte[] bytes, int offset, int count, Md5State state, long length)
    {
        byte[] buffer = new byte[64];
        // BitConverter uses machine byte order; MD5 needs little-endian, which this platform uses.
        byte[] lengthBytes = BitConverter.GetBytes(length);

        Array.Copy(bytes, offset, buffer, 0, count);
        buffer[count] = 0x80;

        // if not enough data left in the buffer, proceed to next block
        if (count < 56)
        {
            // fill in the last eight bytes with the length
            Array.Copy(lengthBytes, 0, buffer, 56, 8);

            // transform buffer
            ProcessBlock(buffer, ref state, 0);
        }
        else
        {
            // With 56 to 63 tail bytes the length does not fit, so a second zero block carries it.
            ProcessBlock(buffer, ref state, 0);
            buffer = new byte[64];

            // fill in the last eight bytes with the length
            Array.Copy(lengthBytes, 0, buffer, 56, 8);

            // transform buffer
            ProcessBlock(buffer, ref state, 0);
        }

        // get result to the output array
        byte[] output = new byte[16];

        // The digest is A, B, C, D each written as four little-endian bytes.
        Array.Copy(BitConverter.GetBytes(state.A), 0, output, 0, 4);
        Array.Copy(BitConverter.GetBytes(state.B), 0, output, 4, 4);
        Array.Copy(BitConverter.GetBytes(state.C), 0, output, 8, 4);
        Array.Copy(BitConverter.GetBytes(state.D), 0, output, 12, 4);

        return output;
    }

    /// <summary>
    /// This is the core of the MD5 algorithm, heavily bit manipulation
    /// and logic work for cryptography.
    /// </summary>
    /// <param name="bytes">MD5 target bytes</param>
    /// <param name="state">MD5 state updated with the block</param>
    /// <param name="offset">Offset in target array</param>
    internal static void ProcessBlock(byte[] bytes, ref Md5State state, int offset)
    {
        // Each round below uses fixed message word order, shifts and constants; changing any
        // alters the hash.
        uint[] doubleWords = BytesToDoubleWordArray(bytes, offset);
        uint a = state.A;
        uint b = state.B;
        uint c = state.C;
        uint d = state.D;

        // F
        a = F(a, b, c, d, doubleWords[0], 7, 0xd76aa478);
        d = F(d, a, b, c, doubleWords[1], 12, 0xe8c7b756);
        c = F(c, d, a, b, doubleWords[2], 17, 0x242070db);
        b = F(b, c, d, a, doubleWords[3], 22, 0xc1bdceee);
        a = F(a, b, c, d, doubleWords[4], 7, 0xf57c0faf);
        d = F(d, a, b, c, doubleWords[5], 12, 0x4787c62a);
        c = F(c, d, a, b, doubleWords[6], 17, 0xa8304613);
        b = F(b, c, d, a, doubleWords[7], 22, 0xfd469501);
        a = F(a, b, c, d, doubleWords[8], 7, 0x698098d8);
        d = F(d, a, b, c, doubleWords[9], 12, 0x8b44f7af);
        c = F(c, d, a, b, doubleWords[10], 17, 0xffff5bb1);
        b = F(b, c, d, a, doubleWords[11], 22, 0x895cd7be);
        a = F(a, b, c, d, doubleWords[12], 7, 0x6b901122);
        d = F(d, a, b, c, doubleWords[13], 12, 0xfd987193);
        c = F(c, d, a, b, doubleWords[14], 17, 0xa679438e);
        b = F(b, c, d, a, doubleWords[15], 22, 0x49b40821);

        // G
        a = G(a, b, c, d, doubleWords[1], 5, 0xf61e2562);
        d = G(d, a, b, c, doubleWords[6], 9, 0xc040b340);
        c = G(c, d, a, b, doubleWords[11], 14, 0x265e5a51);
        b = G(b, c, d, a, doubleWords[0], 20, 0xe9b6c7aa);
        a = G(a, b, c, d, doubleWords[5], 5, 0xd62f105d);
        d = G(d, a, b, c, doubleWords[10], 9, 0x02441453);
        c = G(c, d, a, b, doubleWords[15], 14, 0xd8a1e681);
        b = G(b, c, d, a, doubleWords[4], 20, 0xe7d3fbc8);
        a = G(a, b, c, d, doubleWords[9], 5, 0x21e1cde6);
        d = G(d, a, b, c, doubleWords[14], 9, 0xc33707d6);
        c = G(c, d, a, b, doubleWords[3], 14, 0xf4d50d87);
        b = G(b, c, d, a, doubleWords[8], 20, 0x455a14ed);
        a = G(a, b, c, d, doubleWords[13], 5, 0xa9e3e905);
        d = G(d, a, b, c, doubleWords[2], 9, 0xfcefa3f8);
        c = G(c, d, a, b, doubleWords[7], 14, 0x676f02d9);
        b = G(b, c, d, a, doubleWords[12], 20, 0x8d2a4c8a);

        // H
        a = H(a, b, c, d, doubleWords[5], 4, 0xfffa3942);
        d = H(d, a, b, c, doubleWords[8], 11, 0x8771f681);
        c = H(c, d, a, b, doubleWords[11], 16, 0x6d9d6122);
        b = H(b, c, d, a, doubleWords[14], 23, 0xfde5380c);
        a = H(a, b, c, d, doubleWords[1], 4, 0xa4beea44);
        d = H(d, a, b, c, doubleWords[4], 11, 0x4bdecfa9);
        c = H(c, d, a, b, doubleWords[7], 16, 0xf6bb4b60);
        b = H(b, c, d, a, doubleWords[10], 23, 0xbebfbc70);
        a = H(a, b, c, d, doubleWords[13], 4, 0x289b7ec6);
        d = H(d, a, b, c, doubleWords[0], 11, 0xeaa127fa);
        c = H(c, d, a, b, doubleWords[3], 16, 0xd4ef3085);
        b = H(b, c, d, a, doubleWords[6], 23, 0x04881d05);
        a = H(a, b, c, d, doubleWords[9], 4, 0xd9d4d039);
        d = H(d, a, b, c, doubleWords[12], 11, 0xe6db99e5);
        c = H(c, d, a, b, doubleWords[15], 16, 0x1fa27cf8);
        b = H(b, c, d, a, doubleWords[2], 23, 0xc4ac5665);

        // I
        a = I(a, b, c, d, doubleWords[0], 6, 0xf4292244);
        d = I(d, a, b, c, doubleWords[7], 10, 0x432aff97);
        c = I(c, d, a, b, doubleWords[14], 15, 0xab9423a7);
        b = I(b, c, d, a, doubleWords[5], 21, 0xfc93a039);
        a = I(a, b, c, d, doubleWords[12], 6, 0x655b59c3);
        d = I(d, a, b, c, doubleWords[3], 10, 0x8f0ccc92);
        c = I(c, d, a, b, doubleWords[10], 15, 0xffeff47d);
        b = I(b, c, d, a, doubleWords[1], 21, 0x85845dd1);
        a = I(a, b, c, d, doubleWords[8], 6, 0x6fa87e4f);
        d = I(d, a, b, c, doubleWords[15], 10, 0xfe2ce6e0);
        c = I(c, d, a, b, doubleWords[6], 15, 0xa3014314);
        b = I(b, c, d, a, doubleWords[13], 21, 0x4e0811a1);
        a = I(a, b, c, d, doubleWords[4], 6, 0xf7537e82);
        d = I(d, a, b, c, doubleWords[11], 10, 0xbd3af235);
        c = I(c, d, a, b, doubleWords[2], 15, 0x2ad7d2bb);
        b = I(b, c, d, a, doubleWords[9], 21, 0xeb86d391);

        // Adds the block's result into the running state modulo 2^32.
        state.A = a + state.A;
        state.B = b + state.B;
        state.C = c + state.C;
        state.D = d + state.D;
    }

    private static uint F(uint a, uint b, uint c, uint d, uint x, int s, uint t)
    {
        return b + LeftRotate(a + ((b & c) | ((~b) & d)) + x + t, s);
    }

    private static uint G(uint a, uint b, uint c, uint d, uint x, int s, uint t)
    {
        return b + LeftRotate(a + ((b & d) | (c & (~d))) + x + t, s);
    }

    private static uint H(uint a, uint b, uint c, uint d, uint x, int s, uint t)
    {
        return b + LeftRotate(a + ((b ^ c) ^ d) + x + t, s);
    }

    private static uint I(uint a, uint b, uint c, uint d, uint x, int s, uint t)
    {
        return b + LeftRotate(a + (c ^ (b | (~d))) + x + t, s);
    }

    /// <summary>
    /// Valid for shifts 1 to 31; all callers pass 4 to 23.
    /// </summary>
    private static uint LeftRotate(uint x, int n) { return (x << n) | (x >> (32 - n)); }


    /// <summary>
    /// Reads sixteen little-endian 32-bit words; needs 64 bytes from index.
    /// </summary>
    private static uint[] BytesToDoubleWordArray(byte[] bytes, int index)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(StringResolver.LookupString(-1662087663), StringResolver.LookupString(-1662090848));
        }

        uint[] result = new uint[16];
        for (int i = 0; i < 16; i++)
        {
            result[i] = bytes[index + i * 4];
            result[i] += (uint)bytes[index + i * 4 + 1] << 8;
            result[i] += (uint)bytes[index + i * 4 + 2] << 16;
            result[i] += (uint)bytes[index + i * 4 + 3] << 24;
        }

        return result;
    }
}
