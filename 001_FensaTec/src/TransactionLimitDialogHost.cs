/// <summary>
/// Keeps one ChangeTransactionLimit dialog, creating it on first request and reusing it afterwards;
/// each call also makes it the shared API instance's active window.
/// </summary>
internal sealed class TransactionLimitDialogHost
{
    private static FensaTec.UI.ChangeTransactionLimit dialog;
    
    internal static FensaTec.UI.ChangeTransactionLimit ShowChangeTransactionLimit()
    {
        if(dialog == null)
        {
            dialog = new FensaTec.UI.ChangeTransactionLimit();
        }
        FensaTec.FensaTecAPI.GetSharedInstance().ActiveWindow = dialog;
        
        return dialog;    
    }
}
