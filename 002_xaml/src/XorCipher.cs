/// <summary>
/// Transforms bytes in place and returns the same array. Each byte is XORed with startKey[1], with
/// the previous input byte plus 3, and with a byte from a linear congruential generator. The
/// generator is seeded from startKey[0], startKey[2] and the length, and steps once per two bytes.
/// </summary>
static class XorCipher
{
    /// <summary>
    ///     Deobfuscates byte array bytes.
    /// </summary>
    /// <param name="startKey">Start key.</param>
    /// <param name="bytes">Bytes to deobfuscate.</param>
    /// <returns>Deobfuscated bytes.</returns>
    public static byte[] Transform(byte[] startKey, byte[] bytes)
    {
        byte num = startKey[1];
        int length = bytes.Length;
        byte num2 = (byte)((length + 11) ^ (num + 7));
        uint num3 = (uint)(startKey[0] | (startKey[2] << 8)) + (((uint)num2) << 3);
        ushort num4 = 0;
        for (int i = 0; i < length; i++)
        {
            if ((i & 1) == 0)
            {
                num3 = (num3 * 214013) + 2531011;
                num4 = (ushort)(num3 >> 0x10);
            }
            byte num5 = (byte)num4;
            num4 = (ushort)(num4 >> 8);
            byte num6 = bytes[i];
            bytes[i] = (byte)((((num6 ^ num) ^ (num2 + 3)) ^ num5));
            num2 = (byte)num6;
        }
        return bytes;
    }
}
