/*
 * Classifies an address string into a BrowserKind by testing it against a static table of regular
 * expressions, then maps that kind to an address on the backend. One lazily created shared
 * instance holds the last address and the detected kind, so Detect must run before
 * GetResumeAddress reflects a given address.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal sealed partial class BrowserDetector
{
    private static BrowserDetector s_instance;
    /// <summary>
    /// Several patterns map to the same kind, so the kind is the value and each Regex object is its
    /// own key.
    /// </summary>
    private static Dictionary<Regex, BrowserKind> s_patterns;
    /// <summary>
    /// Kind set by the latest Detect call and read by GetResumeAddress.
    /// </summary>
    private BrowserKind m_kind;
    private string m_lastAddress;

    /// <summary>
    /// Fills the pattern table once, before the type is first used, pairing each resolved pattern
    /// with the kind it signals.
    /// </summary>
    static BrowserDetector()
    {
        s_instance = null;
        s_patterns = new Dictionary<Regex, BrowserKind>();
        s_patterns[new Regex(StringResolver.LookupString(-1662084757))] = BrowserKind.IPhone;
        s_patterns[new Regex(StringResolver.LookupString(-1662084778))] = BrowserKind.IPhone;
        s_patterns[new Regex(StringResolver.LookupString(-1662084794))] = BrowserKind.IPhone;
        s_patterns[new Regex(StringResolver.LookupString(-1662091059))] = BrowserKind.Desktop;
        s_patterns[new Regex(StringResolver.LookupString(-1662090393))] = BrowserKind.Android;
        s_patterns[new Regex(StringResolver.LookupString(-1662090248))] = BrowserKind.BlackBerry;
        s_patterns[new Regex(StringResolver.LookupString(-1662090652))] = BrowserKind.WindowsPhone;
        s_patterns[new Regex(StringResolver.LookupString(-1662084817))] = BrowserKind.Tablet;
        s_patterns[new Regex(StringResolver.LookupString(-1662084832))] = BrowserKind.Tablet;
        s_patterns[new Regex(StringResolver.LookupString(-1662084844))] = BrowserKind.Tablet;
        s_patterns[new Regex(StringResolver.LookupString(-1662084858))] = BrowserKind.Tablet;
        s_patterns[new Regex(StringResolver.LookupString(-1662084614))] = BrowserKind.Tablet;
        s_patterns[new Regex(StringResolver.LookupString(-1662084625))] = BrowserKind.Tablet;
        s_patterns[new Regex(StringResolver.LookupString(-1662084641))] = BrowserKind.Tablet;
        s_patterns[new Regex(StringResolver.LookupString(-1662084656))] = BrowserKind.Tablet;
        s_patterns[new Regex(StringResolver.LookupString(-1662084671))] = BrowserKind.Tablet;
        s_patterns[new Regex(StringResolver.LookupString(-1662084683))] = BrowserKind.Tablet;
        s_patterns[new Regex(StringResolver.LookupString(-1662090571))] = BrowserKind.Other;
        s_patterns[new Regex(StringResolver.LookupString(-1662084700))] = BrowserKind.Crawler;
        s_patterns[new Regex(StringResolver.LookupString(-1662084719))] = BrowserKind.Other;
    }

    public string GetLastAddress()
    {
        return m_lastAddress;
    }

    private void SetLastAddress(string address)
    {
        m_lastAddress = address;
    }

    /// <summary>
    /// Creates the instance on the first call and returns that same object afterward, so every
    /// caller shares one detection result.
    /// </summary>
    public static BrowserDetector GetInstance()
    {
        if (s_instance == null)
        {
            s_instance = new BrowserDetector();
        }

        return s_instance;
    }

    /// <summary>
    /// Resets to Unknown first, so an address matching no pattern never keeps a previous result.
    /// </summary>
    public void Detect(string address)
    {
        SetLastAddress(address);
        m_kind = BrowserKind.Unknown;
        // The first pattern that matches, in the dictionary's enumeration order, decides the kind,
        // and the break stops any later pattern from being tested.
        foreach (KeyValuePair<Regex, BrowserKind> pattern in s_patterns)
        {
            if (!pattern.Key.Match(address).Success)
            {
                continue;
            }

            m_kind = pattern.Value;
            break;
        }
    }

    /// <summary>
    /// Desktop and Crawler get null, Tablet gets its own suffix, and the phone kinds and Other
    /// share the default suffix appended to the backend URI. For example, after Detect matches a
    /// Tablet pattern, the result is the backend URI followed by the Tablet suffix.
    /// </summary>
    public string GetResumeAddress()
    {
        switch (m_kind)
        {
        case BrowserKind.Desktop:
        case BrowserKind.Crawler:
            return null;
        case BrowserKind.IPhone:
        case BrowserKind.Android:
        case BrowserKind.BlackBerry:
        case BrowserKind.WindowsPhone:
        case BrowserKind.Other:
            return BackendClient.GetBackendUri() + StringResolver.LookupString(-1662091059);
        case BrowserKind.Tablet:
            return BackendClient.GetBackendUri() + StringResolver.LookupString(-1662090571);
        }

        // Reached for Unknown or any kind not listed above, which gives the same address as the
        // phone kinds.
        return BackendClient.GetBackendUri() + StringResolver.LookupString(-1662091059);
    }
}
