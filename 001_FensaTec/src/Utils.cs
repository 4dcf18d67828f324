using System.Windows;
using FensaTec;
using FensaTec.UI;

internal static class Utils
{
    /// <summary>
    /// The logo shows only while the API reports the SANDBOX environment; any other value,
    /// including null, hides it.
    /// </summary>
    internal static void ShowSandboxLogo(SandboxLogo logo)
    {
        if (FensaTecAPI.Environment == Environment.SANDBOX.ToString())
        {
            logo.Visibility = Visibility.Visible;
        }
        else
        {
            logo.Visibility = Visibility.Collapsed;
        }
    }
}
