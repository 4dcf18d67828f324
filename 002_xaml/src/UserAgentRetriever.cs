/*
 * Runs a hidden, script-enabled WebBrowser inside a given panel to get one string back from page
 * script. The constructor attaches the browser to the panel, Loaded then navigates it to a
 * resolved HTML string, and the page's ScriptNotify value goes to the callback before the browser
 * is removed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

internal sealed class UserAgentRetriever
{
    private Panel m_panel;
    private Action<string> m_callback;
    private WebBrowser m_browser;

    private UserAgentRetriever(Panel panel, Action<string> callback)
    {
        m_panel = panel;
        m_callback = callback;
        m_browser = new WebBrowser();
        m_browser.IsScriptEnabled = true;
        m_browser.Visibility = Visibility.Collapsed;
        // Navigation starts from Loaded rather than here, so it happens only after the control has
        // joined the panel.
        m_browser.Loaded += new RoutedEventHandler(m_browser_Loaded);
        m_browser.ScriptNotify += new EventHandler<NotifyEventArgs>(m_browser_ScriptNotify);
        m_panel.Children.Add(m_browser);
    }

    public static UserAgentRetriever Create(Panel panel, Action<string> callback)
    {
        return new UserAgentRetriever(panel, callback);
    }

    private void m_browser_Loaded(object sender, RoutedEventArgs args)
    {
        m_browser.NavigateToString(StringResolver.LookupString(-1662089617));
    }

    /// <summary>
    /// A null callback is allowed, and the browser is still removed from the panel and released
    /// once a value arrives.
    /// </summary>
    private void m_browser_ScriptNotify(object sender, NotifyEventArgs args)
    {
        if (m_callback != null)
        {
            m_callback(args.Value);
        }

        m_panel.Children.Remove(m_browser);
        m_browser = null;
    }
}
