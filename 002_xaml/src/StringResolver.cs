/*
 * Returns strings by integer id, reading them on first use from an embedded resource stream of the
 * executing assembly and keeping them in an open-addressed cache. LookupString turns the id and a
 * key derived from static state into a stream position, then reads an entry key, a flags word and
 * a payload. The payload passes through XorCipher.Transform, optionally a mask from the assembly's
 * public key token, and Decompress, before becoming single-byte or UTF-16 text. The static
 * constructor runs first and sets the caller flags and seedValue that the first lookup folds into
 * storedKey.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Resources;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

internal static class StringResolver
{
    /// <summary>
    /// Entry key length used for every entry when the header has no shared key; -1 means each entry
    /// stores its own length.
    /// </summary>
    private static short fixedKeyLength;
    /// <summary>
    /// Accumulated by the static constructor, then consumed and zeroed when the first lookup
    /// derives storedKey.
    /// </summary>
    private static int seedValue;
    private static BinaryStreamReader reader;
    /// <summary>
    /// Token of the executing assembly, or null when it has none; its bytes serve as an extra XOR
    /// mask on payloads.
    /// </summary>
    private static byte[] publicKeyToken;
    private static int storedKey;
    private static StringCache cache;
    /// <summary>
    /// Set by the static constructor from the declaring type of the frame that triggered type
    /// initialization, and tested on the first lookup.
    /// </summary>
    private static CallerFlags callerFlags;
    /// <summary>
    /// Mixed during first-lookup setup, then compared with fixed values to pick a marker return,
    /// whether to apply the token mask, how to build the text and whether to reformat it.
    /// </summary>
    private static int state;
    /// <summary>
    /// Header key reused for every entry when the header gives a nonzero key length.
    /// </summary>
    private static byte[] sharedKey;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringResolver()
    {
        // The seed and spread only scramble constants; each caller branch below XORs a different
        // value into check, so seedValue depends on which kind of caller was seen.
        int seed = -1483240831;
        int spread = 2112889213 - seed;
        cache = new StringCache((-1909398668 ^ seed) + spread);
        // Frame 1 is the method whose access caused this type to initialize; a missing frame
        // yields a null declaring type and the NoCaller flag.
        StackTrace trace = new StackTrace();
        StackFrame frame = trace.GetFrame(1);
        int check = -(seed + -1633167257 - spread) ^ -((-491471007 - seed) ^ spread);
        MethodBase method = frame == null ? null : frame.GetMethod();
        if (frame != null)
        {
            check ^= -((seed ^ -1317346432) + spread) - 3;
        }
        Type declaringType = method == null ? null : method.DeclaringType;
        if (declaringType == typeof(RuntimeMethodHandle))
        {
            callerFlags |= CallerFlags.ReflectionInvoke;
            check ^= 2112890020 - seed - spread;
        }
        else if (declaringType == null)
        {
            check ^= 1 - (seed + -2112926258 + spread);
            callerFlags |= CallerFlags.NoCaller;
        }
        else if (declaringType.Assembly != typeof(StringResolver).Assembly)
        {
            check ^= (-1508605084 ^ seed) - spread;
            callerFlags |= CallerFlags.ForeignAssembly;
        }
        else
        {
            callerFlags |= CallerFlags.OwnAssembly;
            check ^= -(-2112913251 + seed + spread) - 2;
        }
        seedValue += check;
    }

    /// <summary>
    /// Expands an LZ-style stream in which a flag byte precedes every eight items, and each bit
    /// selects either a literal byte or a two-byte back-reference into earlier output.
    /// </summary>
    private static void Decompress(byte[] source, int offset, byte[] target)
    {
        int written = 0;
        int flags = 0;
        int mask = 128;
        int length = target.Length;
        while (written < length)
        {
            // The mask starts at 128, so the first shift reaches 256 and a flag byte is loaded
            // before any item is decoded.
            if ((mask = mask << 1) == 256)
            {
                mask = 1;
                flags = source[offset++];
            }
            if ((flags & mask) != 0)
            {
                // The high six bits of the first byte plus three give the count, and the low ten
                // bits of the pair give the distance; bytes 0x0C,0x05 copy 6 bytes from 5 back.
                int count = (source[offset] >> 2) + 3;
                int distance = (source[offset] << 8 | source[offset + 1]) & 1023;
                offset += 2;
                int from = written - distance;
                // A distance reaching before the start of output ends decoding, leaving the
                // remainder of target zero.
                if (from < 0)
                {
                    return;
                }
                // Copying one byte at a time lets a distance shorter than the count repeat recent
                // bytes, and the length test stops at the end of target.
                while ((count = count - 1) >= 0 && written < length)
                {
                    target[written++] = target[from++];
                }
            }
            else
            {
                target[written++] = source[offset++];
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string LookupString(int id)
    {
        int seed = -668591267;
        int salt = seed + -1281122937;
        // The lock serializes lookups because the reader, its stream position and the cache are
        // shared static state.
        lock (cache)
        {
            int key;
            int flags;
            byte[] entryKey;
            // Loops because an entry can redirect to another id; each pass checks the cache first,
            // so a redirect to a cached id returns at once.
            while (true)
            {
                string cached = cache.GetValue(id);
                if (cached != null)
                {
                    return cached;
                }

                // First use opens the resource, reads the key header, captures the public key
                // token and derives storedKey from seedValue; later passes only reuse storedKey.
                if (reader == null)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    state = state | ((1408708923 ^ seed) ^ salt);
                    StringBuilder resourceName = new StringBuilder();
                    int pair = -743522932 + seed - salt;
                    // The resource name is assembled from five integers, each supplying two
                    // characters.
                    resourceName.Append((char)(pair >> 16)).Append((char)pair);
                    pair = (-2081311669 - seed) ^ salt;
                    resourceName.Append((char)(pair >> 16)).Append((char)pair);
                    pair = (1944699830 ^ seed) - salt;
                    resourceName.Append((char)pair).Append((char)(pair >> 16));
                    pair = (-744850043 + seed) ^ salt;
                    resourceName.Append((char)pair).Append((char)(pair >> 16));
                    pair = -2080967605 - seed - salt;
                    resourceName.Append((char)(pair >> 16)).Append((char)pair);
                    Stream stream = assembly.GetManifestResourceStream(resourceName.ToString());

                    // As in the static constructor, the calling frame is inspected, and a missing
                    // frame or a RuntimeMethodHandle caller changes state.
                    StackTrace trace = new StackTrace();
                    state ^= ((seed ^ -1408206017) + salt) | 1;
                    StackFrame frame = trace.GetFrame(1);
                    MethodBase method = frame == null ? null : frame.GetMethod();
                    state ^= (1676661697 - seed) ^ salt;
                    Type declaringType = method == null ? null : method.DeclaringType;
                    if (frame == null)
                    {
                        state ^= (seed ^ -1407220590) + salt;
                    }
                    bool suspicious = declaringType == typeof(RuntimeMethodHandle);
                    state ^= (-1281123097 + seed) ^ salt;
                    if (!suspicious)
                    {
                        suspicious = declaringType == null;
                        if (suspicious)
                        {
                            state ^= (seed ^ 1407912490) - salt;
                        }
                    }
                    if (suspicious)
                    {
                        state ^= 32;
                    }
                    state ^= (seed + -1676655323 + salt) | 1;

                    reader = new BinaryStreamReader(stream);
                    // The first header word selects the key scheme: zero means a second word gives
                    // fixedKeyLength, otherwise that many bytes form sharedKey.
                    short keyLength = (short)(reader.ReadInt16() ^ (short)(-(1676676832 - seed - salt) - 2));
                    if (keyLength == 0)
                    {
                        fixedKeyLength = (short)(reader.ReadInt16() ^ (short)(1 - ((-1408221795 ^ seed) + salt)));
                    }
                    else
                    {
                        sharedKey = reader.ReadBytes(keyLength);
                    }

                    AssemblyName assemblyName = new AssemblyName(assembly.FullName);
                    publicKeyToken = assemblyName.GetPublicKeyToken();
                    // An empty token is treated as no token, so the later mask test depends only
                    // on a real token.
                    if (publicKeyToken != null && publicKeyToken.Length == 0)
                    {
                        publicKeyToken = null;
                    }

                    key = seedValue;
                    key ^= -1180109600 - seed - salt;
                    // seedValue is cleared after use, so its contribution enters storedKey only
                    // during this setup.
                    seedValue = 0;
                    key ^= -1624081627 + seed + salt;
                    key ^= (1408416075 ^ seed) - salt - ((1281122695 - seed) ^ salt);
                    key ^= -(seed + -689823006 - salt) - 4;
                    storedKey = key;
                    state = (state & ((seed ^ 1544576203) ^ salt)) ^ (1676668613 - seed - salt);
                    // When none of the tested caller flag bits are set, state is overwritten with
                    // a fixed value.
                    if (((int)callerFlags & (-((-1408213929 ^ seed) | salt) - 2)) == 0)
                    {
                        state = seed + -1281078975 - salt;
                    }
                }
                else
                {
                    key = storedKey;
                }

                // One particular state makes every lookup return a fixed three-character string
                // without reading the resource.
                if (state == ((seed ^ 1408174083) ^ salt))
                {
                    char[] marker = new char[3];
                    marker[0] = (char)(1676661913 - seed - salt);
                    marker[1] = '0';
                    marker[2] = (char)((1408213985 ^ seed) ^ salt);
                    return new string(marker);
                }

                // The id, scrambled with the key and constants, gives the absolute byte offset of
                // the entry in the resource stream.
                int position = id ^ (1865232661 + seed - salt) ^ key;
                position ^= (1765999528 ^ seed) + salt;
                reader.GetStream().Position = position;
                if (sharedKey != null)
                {
                    entryKey = sharedKey;
                }
                else
                {
                    // Without a shared key, the entry supplies its own key, whose length is
                    // fixedKeyLength or, when that is -1, a stored word unscrambled with the
                    // position.
                    short length = fixedKeyLength == -1
                        ? (short)(reader.ReadInt16() ^ (-1281128348 + seed - salt) ^ position)
                        : fixedKeyLength;
                    // A zero length leaves entryKey null.
                    if (length == 0)
                    {
                        entryKey = null;
                    }
                    else
                    {
                        entryKey = reader.ReadBytes(length);
                        // Each key byte is XORed with a byte of storedKey, cycling through its
                        // four bytes from least significant, since (3 & i) << 3 gives shifts 0, 8,
                        // 16, 24.
                        for (int i = 0; i != entryKey.Length; i++)
                        {
                            entryKey[i] ^= (byte)(storedKey >> ((3 & i) << 3));
                        }
                    }
                }

                // The flags word is unscrambled with position and key; one particular value marks
                // a redirect entry, and any other value ends the loop.
                flags = reader.ReadInt32() ^ position ^ (1 - (932781504 - seed + salt)) ^ key;
                if (flags != ((-1676661827 + seed) | salt))
                {
                    break;
                }

                // A redirect carries four bytes, assembled low to high as bytes 2, 0, 3, 1 and
                // unscrambled with the key, that form the next id to look up.
                byte[] redirect = reader.ReadBytes(4);
                id = (1999706043 - seed) ^ salt ^ key;
                id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
            }

            // The flags word holds three option bits and, after masking, the payload length in
            // bytes.
            bool compressed = (flags & (seed + -207381113 - salt)) != 0;
            bool ascii = (flags & ((739269697 ^ seed) + salt)) != 0;
            bool noCache = (flags & (1817993849 - seed + salt)) != 0;
            flags &= -1012687482 + seed - salt;
            byte[] data = XorCipher.Transform(entryKey, reader.ReadBytes(flags));
            // The token mask applies when token presence and the state test disagree; byte i is
            // XORed with token byte i mod 8 rotated left three bits, so 0x21 becomes 0x09.
            if ((publicKeyToken != null) != (state != ((seed ^ -1402415873) + salt)))
            {
                for (int i = 0; i < flags; i++)
                {
                    byte mask = publicKeyToken[7 & i];
                    mask = (byte)(mask << 3 | mask >> 5);
                    data[i] = (byte)(data[i] ^ mask);
                }
            }

            int mode = state - 12;
            byte[] plain;
            int textLength;
            if (!compressed)
            {
                plain = data;
                textLength = flags;
            }
            else
            {
                // A compressed payload begins with the uncompressed length, assembled low to high
                // from bytes 2, 0, 3, 1, and the compressed stream follows at offset 4.
                textLength = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
                plain = new byte[textLength];
                Decompress(data, 4, plain);
            }

            string result;
            // Bytes become single-byte characters only when the ascii bit is set and mode matches;
            // otherwise they decode as UTF-16 little-endian.
            if (ascii && mode == ((-1280633535 + seed) ^ salt))
            {
                char[] chars = new char[textLength];
                for (int i = 0; i < textLength; i++)
                {
                    chars[i] = (char)plain[i];
                }
                result = new string(chars);
            }
            else
            {
                result = Encoding.Unicode.GetString(plain, 0, plain.Length);
            }

            // Unless mode lands on the expected value, the text is replaced by a number formatted
            // with a one-character format string.
            mode += (1676661952 - seed - salt + (3 & mode)) << 5;
            if (mode != ((-1280637663 + seed) ^ salt))
            {
                int number = (flags + id) ^ (1677598393 - seed - salt) ^ (mode & ((seed ^ -1408215180) + salt));
                StringBuilder format = new StringBuilder();
                format.Append((char)(byte)(1676661913 - seed - salt));
                result = number.ToString(format.ToString());
            }

            // Entries with the no-cache bit are rebuilt on every call; others are interned and
            // stored under the final id, which after a redirect is the target id.
            if (!noCache)
            {
                result = string.Intern(result);
                cache.SetValue(id, result);
                // Once the cache reaches a set count, the reader and key material are released; a
                // later miss finds reader null and reruns the first-use setup.
                if (cache.Count() == ((seed + -1281123144) ^ salt))
                {
                    reader.Close();
                    reader = null;
                    publicKeyToken = null;
                    sharedKey = null;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Bit flags recording which kind of caller triggered type initialization, so they can be
    /// tested together with a mask.
    /// </summary>
    [Flags]
    internal enum CallerFlags
    {
        None = 0,
        NoCaller = 1,
        ForeignAssembly = 2,
        ReflectionInvoke = 4,
        OwnAssembly = 16
    }

    /// <summary>
    /// Int-keyed table with linear probing; a slot is free when its Value is null, and the size
    /// stays a power of two so key &amp; (size - 1) picks the home slot.
    /// </summary>
    [DefaultMemberAttribute("Item")]
    internal sealed class StringCache
    {
        private CacheEntry[] entries;
        private int count;

        public StringCache()
        {
            this.entries = new CacheEntry[16];
        }

        /// <summary>
        /// Rounds twice the capacity up to a power of two starting from 16, so capacity 20 gives
        /// 64; if doubling overflows to a negative value, 16 slots are used.
        /// </summary>
        public StringCache(int capacity)
        {
            int n = 16;
            capacity <<= 1;
            while (n < capacity && n > 0)
            {
                n <<= 1;
            }
            if (n < 0)
                n = 16;
            this.entries = new CacheEntry[n];
        }

        public int Count()
        {
            return count;
        }

        /// <summary>
        /// Doubles the table and reinserts each occupied slot by probing from key &amp; (newSize -
        /// 1); if doubling would overflow, the table is left unchanged.
        /// </summary>
        private void Grow()
        {
            CacheEntry[] old = entries;
            int oldSize = old.Length;
            int newSize = oldSize * 2;
            if (newSize <= 0)
            {
                return;
            }
            CacheEntry[] grown = new CacheEntry[newSize];
            int filled = 0;
            for (int i = 0; i < oldSize; i++)
            {
                string value = old[i].Value;
                if (value != null)
                {
                    int key = old[i].Key;
                    int slot = key & (newSize - 1);
                    while (true)
                    {
                        if (grown[slot].Value == null)
                        {
                            grown[slot].Value = value;
                            grown[slot].Key = key;
                            filled++;
                            break;
                        }
                        slot++;
                        if (slot >= newSize)
                        {
                            slot = 0;
                        }
                    }
                }
            }
            entries = grown;
            count = filled;
        }

        /// <summary>
        /// Probes from the home slot until it finds the key or an empty slot, returning null when
        /// the key is absent.
        /// </summary>
        public string GetValue(int key)
        {
            CacheEntry[] table = entries;
            int size = table.Length;
            int slot = key & (size - 1);
            string text = null;
            while (true)
            {
                if (table[slot].Key == key)
                {
                    text = table[slot].Value;
                    break;
                }
                if (table[slot].Value == null)
                {
                    break;
                }
                slot++;
                if (slot >= size)
                {
                    slot = 0;
                }
            }
            return text;
        }

        /// <summary>
        /// Overwrites the value when the key is present, otherwise fills the first empty slot,
        /// growing once more than half the slots are used.
        /// </summary>
        public void SetValue(int key, string text)
        {
            CacheEntry[] table = entries;
            int size = table.Length;
            int limit = size >> 1;
            int slot = key & (size - 1);
            while (true)
            {
                int existingKey = table[slot].Key;
                bool empty = table[slot].Value == null;
                if (existingKey == key || empty)
                {
                    table[slot].Value = text;
                    if (empty)
                    {
                        table[slot].Key = key;
                        count++;
                        if (count > limit)
                        {
                            Grow();
                        }
                    }
                    break;
                }
                slot++;
                if (slot >= size)
                {
                    slot = 0;
                }
            }
        }

        internal struct CacheEntry
        {
            public int Key;
            public string Value;
        }
    }

    /// <summary>
    /// Little-endian reader over the resource stream with a four-byte scratch buffer; LookupString
    /// seeks through GetStream before each entry.
    /// </summary>
    private sealed class BinaryStreamReader
    {
        private Stream stream;

        private byte[] buffer;

        public BinaryStreamReader(Stream stream)
        {
            this.stream = stream;
            this.buffer = new byte[4];
        }

        public Stream GetStream()
        {
            return stream;
        }

        public short ReadInt16()
        {
            FillBuffer(2);
            return (short)(buffer[0] | buffer[1] << 8);
        }

        public int ReadInt32()
        {
            FillBuffer(4);
            return buffer[0] | buffer[1] << 8 | buffer[2] << 16 | buffer[3] << 24;
        }

        private void ThrowEndOfStream()
        {
            throw new EndOfStreamException();
        }

        /// <summary>
        /// Loops because Stream.Read may return fewer bytes than requested; a zero return before
        /// count bytes arrive throws EndOfStreamException.
        /// </summary>
        private void FillBuffer(int count)
        {
            int num = 0;
            int num2 = 0;
            if (count == 1)
            {
                num2 = this.stream.ReadByte();
                if (num2 == -1)
                {
                    this.ThrowEndOfStream();
                }
                this.buffer[0] = (byte)num2;
                return;
            }
            do
            {
                num2 = this.stream.Read(this.buffer, num, count - num);
                if (num2 == 0)
                {
                    this.ThrowEndOfStream();
                }
                num += num2;
            }
            while (num < count);
        }

        /// <summary>
        /// Nulls the stream field before closing, so a second Close call finds nothing left to
        /// close.
        /// </summary>
        public void Close()
        {
            Stream current = this.stream;
            this.stream = null;
            if (current != null)
            {
                current.Close();
            }
            this.buffer = null;
        }

        /// <summary>
        /// Reads up to count bytes, stopping early at end of stream and returning a shorter array
        /// rather than throwing.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            byte[] array = new byte[count];
            int num = 0;
            do
            {
                int num2 = this.stream.Read(array, num, count);
                if (num2 == 0)
                {
                    break;
                }
                num += num2;
                count -= num2;
            }
            while (count > 0);
            if (num != array.Length)
            {
                byte[] array2 = new byte[num];
                Buffer.BlockCopy(array, 0, array2, 0, num);
                array = array2;
            }
            return array;
        }
    }
}
