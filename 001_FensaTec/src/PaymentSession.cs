/*
 * Holds one payment session as a LINQ to SQL row, together with data that lives only in memory.
 * Fields marked Column are stored in the database. Categories and payment modes are not mapped, so
 * they are not present when a session is read back from the database. Most setters raise
 * PropertyChanging before a real change and PropertyChanged after it, which is how the DataContext
 * tracks edits; the merchant and account setters assign silently. ResponseParser fills instances
 * from server replies.
 */
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using System.ComponentModel;

[Table]
internal sealed class PaymentSession : INotifyPropertyChanged, INotifyPropertyChanging
{
    /// <summary>
    /// Row version column: LINQ to SQL compares it on update to detect a concurrent change and then
    /// writes the new value back.
    /// </summary>
    [Column(IsVersion = true)]
    private System.Data.Linq.Binary version;

    /// <summary>
    /// Not a column itself; it is stored through the Code property, which carries the mapping and
    /// the primary key.
    /// </summary>
    private string code;
    [Column]
    private string reference;
    [Column]
    private string status;
    [Column]
    private double amount;
    [Column]
    private string currency;
    /// <summary>
    /// Starts as an empty string rather than null, unlike the other text columns.
    /// </summary>
    [Column]
    private string note = string.Empty;
    [Column]
    private long expirySeconds;
    [Column]
    private string secret;
    [Column]
    private long timestamp;

    public PaymentSession()
    {
    }

    /// <summary>
    /// Primary key supplied by the client, not the database; it must be non-null and at most 10
    /// characters to fit the column type.
    /// </summary>
    [Column(IsPrimaryKey = true, IsDbGenerated = false, DbType = "NVarChar(10) NOT NULL", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
    internal string Code
    {
        get
        {
            return this.code;
        }
        set
        {
            // Only a different value raises notifications, so assigning the same code leaves the
            // entity unchanged for change tracking.
            if(this.code != value)
            {
                this.OnPropertyChanging(StringLookup.Lookup(1289524632));
                this.code = value;
                this.OnPropertyChanged(StringLookup.Lookup(1289524632));
            }
        }
    }
    
    internal System.Data.Linq.Binary GetVersion()
    {
        return this.version;
    }

    internal void SetVersion(System.Data.Linq.Binary value)
    {
        if(this.version != value)
        {
            this.OnPropertyChanging(StringLookup.Lookup(1289530421));
            this.version = value;
            this.OnPropertyChanged(StringLookup.Lookup(1289530421));
        }
    }

    internal string GetReference()
    {
        return this.reference;
    }

    internal void SetReference(string value)
    {
        if(this.reference != value)
        {
            this.OnPropertyChanging(StringLookup.Lookup(1289524626));
            this.reference = value;
            this.OnPropertyChanged(StringLookup.Lookup(1289524626));
        }
    }

    internal string GetStatus()
    {
        return this.status;
    }

    internal void SetStatus(string value)
    {
        if(this.status != value)
        {
            this.OnPropertyChanging(StringLookup.Lookup(1289524719));
            this.status = value;
            this.OnPropertyChanged(StringLookup.Lookup(1289524719));
        }
    }

    internal double GetAmount()
    {
        return this.amount;
    }

    internal void SetAmount(double value)
    {
        if(this.amount != value)
        {
            this.OnPropertyChanging(StringLookup.Lookup(1289524725));
            this.amount = value;
            this.OnPropertyChanged(StringLookup.Lookup(1289524725));
        }
    }

    internal string GetCurrency()
    {
        return this.currency;
    }

    internal void SetCurrency(string value)
    {
        if(this.currency != value)
        {
            this.OnPropertyChanging(StringLookup.Lookup(1289524673));
            this.currency = value;
            this.OnPropertyChanged(StringLookup.Lookup(1289524673));
        }
    }

    internal string GetNote()
    {
        return note;
    }

    internal void SetNote(string value)
    {
        if(this.note != value)
        {
            this.OnPropertyChanging(StringLookup.Lookup(1289524700));
            this.note = value;
            this.OnPropertyChanged(StringLookup.Lookup(1289524700));
        }
    }
    
    [Column]
    private string merchant;
    
    internal string GetMerchant()
    {
        return this.merchant;
    }
    
    /// <summary>
    /// Assigns without raising PropertyChanging or PropertyChanged, unlike the notifying setters
    /// above.
    /// </summary>
    internal void SetMerchant(string value)
    {
        this.merchant = value;
    }
    
    [Column]
    private string account;
    
    internal string GetAccount()
    {
        return this.account;
    }
    
    internal void SetAccount(string value)
    {
        this.account = value;
    }
    
    /// <summary>
    /// Not a column: kept only in memory and filled by ResponseParser from two category groups.
    /// </summary>
    private List<string> categories;
    
    internal List<string> GetCategories()
    {
        return this.categories;
    }
    
    internal void SetCategories(List<string> value)
    {
        this.categories = value;
    }

    /// <summary>
    /// In memory only, keyed by the payment mode name taken from the server reply.
    /// </summary>
    private Dictionary<string, FensaTec.Model.PaymentMode> paymentModes;
    
    internal Dictionary<string, FensaTec.Model.PaymentMode> GetPaymentModes()
    {
        return this.paymentModes;
    }
    
    internal void SetPaymentModes(Dictionary<string, FensaTec.Model.PaymentMode> value)
    {
        this.paymentModes = value;
    }
    
    /// <summary>
    /// Seconds until expiry as sent by the server; ResponseParser sets it only for one particular
    /// status, otherwise it stays 0.
    /// </summary>
    internal long GetExpirySeconds()
    {
        return this.expirySeconds;
    }
    
    internal void SetExpirySeconds(long value)
    {
        if(this.expirySeconds != value)
        {
            this.OnPropertyChanging(StringLookup.Lookup(1289524515));
            this.expirySeconds = value;
            this.OnPropertyChanged(StringLookup.Lookup(1289524533));
        }
    }
    
    internal string GetSecret()
    {
        return this.secret;
    }
    
    internal void SetSecret(string value)
    {
        if(this.secret != value)
        {
            this.OnPropertyChanging(StringLookup.Lookup(1289524484));
            this.secret = value;
            this.OnPropertyChanged(StringLookup.Lookup(1289524484));
        }
    }
    
    internal long GetTimestamp()
    {
        return this.timestamp;
    }
    
    /// <summary>
    /// Holds an absolute expiry as a file time in 100-nanosecond units, computed by ResponseParser
    /// as now plus the expiry seconds.
    /// </summary>
    internal void SetTimestamp(long value)
    {
        if(this.timestamp != value)
        {
            this.OnPropertyChanging(StringLookup.Lookup(1289524501));
            this.timestamp = value;
            this.OnPropertyChanged(StringLookup.Lookup(1289524501));
        }
    }
    
    private static List<PaymentSession> FindAllSecondary(string key)
    {
        return null;
    }

    private static PaymentSession FindSecondary(string key)
    {
        return null;
    }

    private static List<PaymentSession> FindAllPrimary(string key)
    {
        return null;
    }

    private static PaymentSession FindPrimary(string key, string value)
    {
        return null;
    }

    /// <summary>
    /// Dispatches on kind: Primary passes both key and value, Secondary passes only the key, and
    /// any other kind returns null.
    /// </summary>
    internal static object FindByKind(QueryKind kind, string key, string value)
    {
        switch(kind)
        {
          case QueryKind.Primary:
            return FindPrimary(key, value);
          
          case QueryKind.Secondary:
            return FindSecondary(key);
          
          default:
            return null;
        }
    }

    /// <summary>
    /// Same dispatch for list lookups; neither kind takes a value here.
    /// </summary>
    internal static object FindAllByKind(QueryKind kind, string key)
    {
        switch(kind)
        {
          case QueryKind.Secondary:
            return FindAllSecondary(key);
        
          case QueryKind.Primary:
            return FindAllPrimary(key);
        
          default:
            return null;
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    
    private void OnPropertyChanged(string propertyName)
    {
        if(this.PropertyChanged != null)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    
    public event PropertyChangingEventHandler PropertyChanging;
    
    /// <summary>
    /// Must run before a field changes, so that a tracking DataContext can record the original
    /// value.
    /// </summary>
    private void OnPropertyChanging(string propertyName)
    {
        if(this.PropertyChanging != null)
        {
            this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
        }
    }
}
