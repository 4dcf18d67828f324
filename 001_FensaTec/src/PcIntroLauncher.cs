/*
 * Keeps one PCIntro for the process, creating it on the first call and making it the shared
 * instance's active window on each call.
 */
using FensaTec;
using FensaTec.UI;

internal sealed class PcIntroLauncher
{
    private static PCIntro pcIntro = null;

    internal static PCIntro Show()
    {
        if (null == pcIntro)
        {
            pcIntro = new PCIntro();
        }

        FensaTecAPI.GetSharedInstance().ActiveWindow = pcIntro;

        return pcIntro;
    }
}
