/*
 * Reads an assembly's version by matching a pattern against its full display name and parsing the
 * first capture group.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;

internal static class VersionReader
{
    public readonly static Regex VersionPattern = new Regex(StringResolver.LookupString(-1662089340));

    /// <summary>
    /// If the pattern does not match, group 1 is empty and Version.Parse throws.
    /// </summary>
    public static Version GetVersion(Assembly assembly)
    {
        string fullName = assembly.FullName;
        string versionText = VersionPattern.Match(fullName).Groups[1].Value;
        return Version.Parse(versionText);
    }

    public static Version GetExecutingVersion()
    {
        return GetVersion(Assembly.GetExecutingAssembly());
    }
}
