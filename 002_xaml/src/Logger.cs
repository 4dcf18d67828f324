using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;

/// <summary>
/// What the app logs about purchases and errors.
/// </summary>
enum LogEvent
{
    PurchaseRequested,
    PurchaseRejected,
    PurchaseStarted,
    PurchaseStateSaved,
    PaymentSubmitted,
    PurchaseVerification,
    PurchaseResult,
    PurchaseFailed,
    ProductConsumed,
    Error
}

/// <summary>
/// Appends the app's log lines to a file in isolated storage, each with its time and the user id.
/// Callable from any thread.
/// </summary>
static class Logger
{
    private const string LogFileName = "log.txt";
    private static readonly object s_lock = new object();
    private static string s_userId = string.Empty;

    public static void SetUserId(string userId)
    {
        s_userId = userId;
    }

    public static void Log(LogEvent logEvent, NameValuePair[] pairs)
    {
        StringBuilder line = new StringBuilder(logEvent.ToString());
        foreach (NameValuePair pair in pairs)
        {
            line.Append(' ').Append(pair.Name).Append('=').Append(pair.Value);
        }
        Write(line.ToString());
    }

    public static void Log(string message, Exception exception)
    {
        Write(message + ' ' + exception);
    }

    private static void Write(string text)
    {
        lock (s_lock)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (StreamWriter writer = new StreamWriter(store.OpenFile(LogFileName, FileMode.Append, FileAccess.Write)))
            {
                writer.WriteLine(DateTime.UtcNow.ToString("o") + ' ' + s_userId + ' ' + text);
            }
        }
    }
}
