using FensaTec;

internal interface IStatusChecker
{
    bool IsReady();
    bool IsEnabled();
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
