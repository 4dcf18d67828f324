/*
 * Defines a keyed store: SetValue reports success, GetValue is typed.
 */
using System.IO.IsolatedStorage;
using System.Windows.Threading;


internal interface IValueStore
{
    bool SetValue(string Key, object value);
    T GetValue<T>(string Key);
    bool ContainsKey(string Key);
}
