using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using FensaTec;
using FensaTec.UI;

internal sealed class WebViewLauncher
{
    private static WebViewWindow mWebViewWin = null;

    internal static WebViewWindow ShowWebView(ChildWindow poster, string strUri, string strMethod)
    {
        if (null != mWebViewWin)
        {
            mWebViewWin = null;
        }
        mWebViewWin = new WebViewWindow(poster, strUri, strMethod);
        FensaTecAPI.GetSharedInstance().ActiveWindow = mWebViewWin;
        (FensaTecAPI.Client as PhoneApplicationPage).ApplicationBar = null;
        SystemTray.IsVisible = false;

        return mWebViewWin;
    }
}
