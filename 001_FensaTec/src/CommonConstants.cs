/// <summary>
/// Names and texts of the page screens: settings keys, query parameter names and the licence
/// text of a product with no duration.
/// </summary>
internal static class CommonConstants
{
    internal const string PAYMENT_CHOOSER_MEMENTO = "PaymentChooserIndex";
    internal const string LIC_TEXT = "Unlimited";
    internal const string APP_ID = "AppId";
    internal const string AUTHN_CONNECTOR_PASSWORD = "pswd";
    internal const string SECURITY_CALLER_PAGE = "CallerPage";
}
