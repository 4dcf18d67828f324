/// <summary>
/// Keeps one GoogleLogin for the whole process: the first call builds it with the parent and entry
/// mode, later calls set both on the existing dialog, and every call makes it the shared API's
/// ActiveWindow.
/// </summary>
internal sealed class GoogleLoginWindowProvider
{
    private static FensaTec.UI.GoogleLogin dialog;

    internal static FensaTec.UI.GoogleLogin ShowGoogleLogin(System.Windows.Controls.ChildWindow parentWindow, DialogKind entryMode)
    {
        if(dialog == null)
        {
            dialog = new FensaTec.UI.GoogleLogin(parentWindow, entryMode);
        }
        else
        {
            dialog.SetParentWindow(parentWindow);
            dialog.SetEntryMode(entryMode);
        }

        FensaTec.FensaTecAPI.GetSharedInstance().ActiveWindow = dialog;

        return dialog;
    }
}
