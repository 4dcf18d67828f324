using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

/// <summary>
/// Hosts a hidden web view only long enough to get one user agent string back from page script,
/// then hands it to the callback.
/// </summary>
internal sealed class UserAgentRetriever
{
    private Panel m_panel;
    private Action<string> m_callback;
    private WebBrowser m_userAgentRetriever;

    private UserAgentRetriever(Panel panel, Action<string> callback)
    {
        m_panel = panel;
        m_callback = callback;
        // The control must be added to the panel's visual tree, or Loaded never fires and nothing
        // is navigated.
        m_userAgentRetriever = new WebBrowser();
        // Script must run so the page can call back and raise ScriptNotify.
        m_userAgentRetriever.IsScriptEnabled = true;
        m_userAgentRetriever.Visibility = Visibility.Collapsed;
        m_userAgentRetriever.Loaded += new RoutedEventHandler(m_userAgentRetriever_Loaded);
        m_userAgentRetriever.ScriptNotify += new EventHandler<NotifyEventArgs>(m_userAgentRetriever_ScriptNotify);
        m_panel.Children.Add(m_userAgentRetriever);
    }

    public static UserAgentRetriever Create(Panel panel, Action<string> callback)
    {
        return new UserAgentRetriever(panel, callback);
    }

    private void m_userAgentRetriever_Loaded(object sender, RoutedEventArgs args)
    {
        m_userAgentRetriever.NavigateToString(StringResolver.LookupString(-1662089617));
    }

    private void m_userAgentRetriever_ScriptNotify(object sender, NotifyEventArgs args)
    {
        // The callback is optional; the web view is still torn down when none is given.
        if ((object)m_callback != null)
        {
            m_callback(args.Value);
        }

        // Removed after the first notification, so only the first value reported is used.
        m_panel.Children.Remove(m_userAgentRetriever);
        m_userAgentRetriever = null;
    }
}
