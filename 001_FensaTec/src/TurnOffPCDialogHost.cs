/// <summary>
/// Keeps one TurnOffPC dialog, creating it on first request and reusing it afterwards; each call
/// makes it the shared API instance's active window.
/// </summary>
internal sealed class TurnOffPCDialogHost
{
    private static FensaTec.UI.TurnOffPC dialog;
    
    internal static FensaTec.UI.TurnOffPC ShowTurnOffPC()
    {
        if(dialog == null)
        {
            dialog = new FensaTec.UI.TurnOffPC();
        }
        FensaTec.FensaTecAPI.GetSharedInstance().ActiveWindow = dialog;
        
        return dialog;
    }
}
