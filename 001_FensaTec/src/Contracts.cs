using FensaTec;

internal interface IStatusChecker
{
    bool IsListExpanded();
    bool CollapseList();
}

/// <summary>
/// A window whose text input may hold the focus: the back key first gives the focus up.
/// </summary>
internal interface IFocusTracker
{
    bool HasFocusedInput();
    void ClearInputFocus();
}

internal interface IRefreshable
{
    void Refresh();
    void Reload();
}

/// <summary>
/// OnResult carries the outcome and message; OnComplete takes no arguments.
/// </summary>
internal interface IPurchaseCallbacks
{
    void OnResult(ResultType resultType, string message);
    void OnComplete();
}

/// <summary>
/// A page screen: ShowProgressBar when its request starts, ResponseCallback with the outcome.
/// </summary>
internal interface IFensaTecUI
{
    void ResponseCallback(ResultType resultType, string responseString);
    void ShowProgressBar();
}
