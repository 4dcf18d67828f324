/// <summary>
/// Keeps one UserDashboard for the whole process: the first call builds it, later calls only point
/// it at the new parent, and every call makes it the shared API's ActiveWindow.
/// </summary>
internal sealed class DashboardHolder
{
    private static FensaTec.UI.UserDashboard dialog;

    internal static FensaTec.UI.UserDashboard GetInstance(System.Windows.Controls.ChildWindow parentWindow)
    {
        if(dialog == null)
        {
            dialog = new FensaTec.UI.UserDashboard(parentWindow);
        }
        else
        {
            dialog.SetParentWindow(parentWindow);
        }

        FensaTec.FensaTecAPI.GetSharedInstance().ActiveWindow = dialog;

        return dialog;
    }
}
