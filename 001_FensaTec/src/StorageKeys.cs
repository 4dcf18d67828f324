/// <summary>
/// Settings keys of the page screens: the sandbox notice was acknowledged, the product shown by
/// the payment chooser, PayPal was set up.
/// </summary>
internal static class StorageKeys
{
    internal const string SANDBOX_MODE_ACKNOWLEDGE_KEY = "SandboxModeAcknowledged";
    internal const string APPL_KEY = "Appl";
    internal const string PAYPAL_ENABLED_KEY = "PayPalEnabled";
}
