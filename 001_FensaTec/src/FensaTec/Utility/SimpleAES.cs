/*
 * Declares an empty class with only a parameterless constructor.
 */
using System.Security.Cryptography;

namespace FensaTec.Utility
{
    public class SimpleAES
    {
        public SimpleAES()
        {
        }
    }
}
