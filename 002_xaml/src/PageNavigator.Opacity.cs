partial class PageNavigator
{
    /// <summary>
    /// Keeps the opacity for loading and shows it on the frame.
    /// </summary>
    private void SetOpacity(double opacity)
    {
        m_LoadingOpacity = opacity;
        m_pFrame.Opacity = opacity;
    }
}
