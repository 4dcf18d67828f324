/// <summary>
/// Keeps one LinkPurchase dialog and makes it the shared API instance's active window. The parent
/// window goes to the constructor only when the dialog is first created. Later calls pass the new
/// parent, which may be null, to SetParentWindow.
/// </summary>
internal sealed class LinkPurchaseDialogHost
{
    private static FensaTec.UI.LinkPurchase dialog;
    
    internal static FensaTec.UI.LinkPurchase ShowLinkPurchase(System.Windows.Controls.ChildWindow parentWindow)
    {
        if(dialog == null)
        {
            dialog = (parentWindow != null) ? new FensaTec.UI.LinkPurchase(parentWindow) : new FensaTec.UI.LinkPurchase();
        }
        else
        {
            dialog.SetParentWindow(parentWindow);
        }
        
        FensaTec.FensaTecAPI.GetSharedInstance().ActiveWindow = dialog;

        return dialog;
    }
}
