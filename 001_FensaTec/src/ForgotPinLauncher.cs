/*
 * Creates one ForgotPCPin on the first call, reuses it on every later call, and makes it the
 * shared API instance's active window.
 */
using FensaTec;
using FensaTec.UI;

internal sealed class ForgotPinLauncher
{
    private static ForgotPCPin forgotPCPin = null;

    internal static ForgotPCPin Show()
    {
        if (null == forgotPCPin)
        {
            forgotPCPin = new ForgotPCPin();
        }

        FensaTecAPI.GetSharedInstance().ActiveWindow = forgotPCPin;

        return forgotPCPin;
    }
}
