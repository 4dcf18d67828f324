/// <summary>
/// Keeps one ChangePCPin dialog, creating it on first request and reusing it afterwards; each call
/// also makes it the shared API instance's active window.
/// </summary>
internal sealed class ChangePCPinDialogHost
{
    private static FensaTec.UI.ChangePCPin dialog;
    
    internal static FensaTec.UI.ChangePCPin ShowChangePCPin()
    {
        if(dialog == null)
        {
            dialog = new FensaTec.UI.ChangePCPin();
        }
        FensaTec.FensaTecAPI.GetSharedInstance().ActiveWindow = dialog;
        
        return dialog;
    }
}
