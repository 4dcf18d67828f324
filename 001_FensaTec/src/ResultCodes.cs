/*
 * Holds two static maps from string keys to integer codes.
 */
using System.Collections.Generic;

internal sealed class ResultCodes
{
    internal static Dictionary<string, int> errorCodeMap;
    internal static Dictionary<string, int> resultCodeMap;
}
