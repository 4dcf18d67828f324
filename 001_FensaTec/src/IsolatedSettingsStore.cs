/*
 * Stores and reads keyed values in the application's isolated storage settings through a lazily
 * created single instance. Writes are saved to storage at once. Every failure is returned as false
 * or a default value rather than thrown.
 */
using System;
using System.IO.IsolatedStorage;

internal sealed class IsolatedSettingsStore : IValueStore
{
    internal static IsolatedSettingsStore instance;
    
    private IsolatedSettingsStore()
    {
    }
    
    internal static IsolatedSettingsStore GetInstance()
    {
        return (instance = (instance == null) ? new IsolatedSettingsStore(): instance);
    }

    public bool SetValue(string key, object value)
    {
        try
        {
            // A null value is rejected with false and nothing is written.
            if(value == null)
            {
                return false;
            }
            
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            
            // An existing key is overwritten, and a new key is added, so SetValue works the same
            // for first and later writes.
            if(settings.Contains(key))
            {
                settings[key] = value;
            }
            else
            {
                settings.Add(key, value);
            }

            // Save persists the whole settings dictionary immediately, so each successful SetValue
            // costs a storage write.
            settings.Save();
            
            return true;
        }
        catch(Exception)
        {
        }

        return false;
    }

	public bool ContainsKey( string key ){
        try {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            if( settings.Contains( key ) ) {
                return true;
            }
        } catch( Exception ) {
        }
        return false;
    }


    public T GetValue<T>(string key)
    {
        try
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

            if(!settings.Contains(key))
            {
                return default(T);
            }
            
            // The cast must match the stored type exactly: a boxed int read with GetValue<long>
            // throws, the exception is caught, and the result is 0.
            return (T)settings[key];
        }
        catch(Exception)
        {
        }
    
        return default(T);
    }
}
