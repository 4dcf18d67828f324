/*
 * Builds a new WebViewWindow on every call and makes it the active window. It also removes the
 * client page's application bar and hides the system tray, leaving the view the whole screen.
 */
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using FensaTec;
using FensaTec.UI;

internal sealed class WebViewLauncher
{
    private static WebViewWindow mWebViewWin = null;

    internal static WebViewWindow ShowWebView(ChildWindow parent, string tokenId, string url)
    {
        if (null != mWebViewWin)
        {
            mWebViewWin = null;
        }
        mWebViewWin = new WebViewWindow(parent, tokenId, url);
        FensaTecAPI.GetSharedInstance().ActiveWindow = mWebViewWin;
        (FensaTecAPI.Client as PhoneApplicationPage).ApplicationBar = null;
        SystemTray.IsVisible = false;

        return mWebViewWin;
    }
}
