/*
 * Creates a navigator for a given frame that starts with no base URI and not loading, with
 * SetOpacity called with 1.0.
 */
using System;
using System.Windows.Controls;

partial class PageNavigator
{
    private Frame m_pFrame;
    private Page m_pPage;
    private Uri m_pBaseUri;
    private bool m_Loading;
    private double m_LoadingOpacity;

    public PageNavigator(Frame frame)
    {
        m_pFrame = frame;
        m_pBaseUri = null;
        m_Loading = false;
        SetOpacity(1.0);
    }
}
