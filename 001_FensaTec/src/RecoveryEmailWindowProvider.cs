/// <summary>
/// Keeps one ChangeRecoveryEmail for the whole process, built on the first call and never rebuilt;
/// every call makes it the shared API's ActiveWindow.
/// </summary>
internal sealed class RecoveryEmailWindowProvider
{
    private static FensaTec.UI.ChangeRecoveryEmail dialog;

    internal static FensaTec.UI.ChangeRecoveryEmail ShowRecoveryEmail()
    {
        if(dialog == null)
        {
            dialog = new FensaTec.UI.ChangeRecoveryEmail();
        }
        FensaTec.FensaTecAPI.GetSharedInstance().ActiveWindow = dialog;

        return dialog;
    }
}
