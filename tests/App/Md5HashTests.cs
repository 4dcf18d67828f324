/*
 * Checks Md5Hash.ComputeHashUtf8 against known lowercase hex digests. The first cases are an empty
 * string and a character that takes two UTF-8 bytes. The others are runs of 'a' whose lengths sit
 * at the edges of one padded block.
 */
using System;
using Xunit;

namespace Tests.App
{
    public class Md5HashTests
    {
        [Theory]
        [InlineData("", "d41d8cd98f00b204e9800998ecf8427e")]
        [InlineData("é", "66ddcd97cfdeabb2f6fb8a999b4bc76f")]
        public void DigestsMatchMd5(string text, string digest)
        {
            // Convert.ToHexString gives uppercase hex, so the result is lowered before it is
            // compared with the expected digest.
            Assert.Equal(digest, Convert.ToHexString(Md5Hash.ComputeHashUtf8(text)).ToLowerInvariant());
        }

        /// <summary>55 bytes leave room for the length in the last block, 56 do not, 64 fill a block.</summary>
        [Theory]
        [InlineData(55, "ef1772b6dff9a122358552954ad0df65")]
        [InlineData(56, "3b0c8ac703f828b04c6c197006d17218")]
        [InlineData(64, "014842d480b571495a4a0363793f7367")]
        public void DigestsMatchMd5AtBlockBoundaries(int length, string digest)
        {
            Assert.Equal(digest, Convert.ToHexString(Md5Hash.ComputeHashUtf8(new string('a', length))).ToLowerInvariant());
        }
    }
}
