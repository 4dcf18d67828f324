/// <summary>
/// The kind of portal address BrowserDetector last saw. Desktop comes first, so it is the kind
/// before any Detect: like the portal's start page it has no section to go back to, so the page
/// may be left (for the licence failure page) before the browser has loaded anything.
/// </summary>
internal enum BrowserKind
{
    Desktop,
    IPhone,
    Android,
    BlackBerry,
    WindowsPhone,
    Tablet,
    Other,
    Crawler,
    Unknown
}
