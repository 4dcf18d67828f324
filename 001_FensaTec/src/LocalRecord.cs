/*
 * Maps a keyed row with a binary version column and a text column for LINQ to SQL. Each setter
 * raises changing and changed notifications around a real value change, so a data context tracking
 * this object sees every edit.
 */
using System.Data.Linq.Mapping;
using System.ComponentModel;
using System.Data.Linq;

[Table]
internal sealed class LocalRecord : INotifyPropertyChanged, INotifyPropertyChanging
{
    /// <summary>
    /// Marked IsVersion, so LINQ to SQL uses this row version for concurrency checks on update;
    /// code reads and writes it only through GetVersion and SetVersion.
    /// </summary>
    [Column(IsVersion = true)]
    private Binary _data;
    /// <summary>
    /// Backing field for RecordKey; the Column attribute sits on the property rather than here.
    /// </summary>
    private string _key;
    [Column]
    private string _value;

    public LocalRecord()
    {
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public event PropertyChangingEventHandler PropertyChanging;

    #region Columns

    /// <summary>
    /// The primary key is supplied by the caller, not generated by the database; assigning the
    /// value it already holds raises no events.
    /// </summary>
    [Column(IsPrimaryKey = true, IsDbGenerated = false, DbType = "NVarChar(20) NOT NULL", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
    public string RecordKey
    {
        get
        {
            return _key;
        }

        set
        {
            if (_key != value)
            {
                NotifyPropertyChanging("RecordKey");
                _key = value;
                NotifyPropertyChanged("RecordKey");
            }
        }
    }

    #endregion Columns

    internal Binary GetVersion()
    {
        return this._data;
    }

    internal void SetVersion(Binary version)
    {
        if (this._data != version)
        {
            NotifyPropertyChanging("_rowVersion");
            this._data = version;
            NotifyPropertyChanged("_rowVersion");
        }
    }

    public string GetNote()
    {
        return _value;
    }

    public void SetNote(string value)
    {
        // Compares by string value, so setting an equal note raises no events.
        if (GetNote() != value)
        {
            NotifyPropertyChanging("Value");
            _value = value;
            NotifyPropertyChanged("Value");
        }
    }

    #region INotifyPropertyChanged

    private void NotifyPropertyChanged(string propertyName)
    {
        // Copies the delegate to a local before the null check, so a handler removed on another
        // thread between the check and the call cannot cause a null invocation.
        var handlers = PropertyChanged;
        if (null != handlers)
        {
            handlers(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    #endregion INotifyPropertyChanged

    #region INotifyPropertyChanging

    private void NotifyPropertyChanging(string propertyName)
    {
        var handlers = PropertyChanging;
        if (null != handlers)
        {
            handlers(this, new PropertyChangingEventArgs(propertyName));
        }
    }

    #endregion INotifyPropertyChanging
}
