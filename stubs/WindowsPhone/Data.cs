// Stand-in for the Windows Phone SDK's storage (LINQ to SQL's System.Data.Linq over the
// phone's SQL CE database, IsolatedStorageSettings) and Silverlight's System.Net.HttpUtility.
// The database is kept in memory for the run: rows hold only their mapped columns, and a
// change reaches the store only through SubmitChanges, as with the phone's database. The
// settings are kept in this machine's isolated storage. Not the phone's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using System.Data.Linq.Mapping;

namespace System.Data.Linq.Mapping
{
    public enum AutoSync
    {
        /// <summary>
        /// OnInsert is the only value and so the default in this stub, unlike LINQ to SQL, whose
        /// AutoSync defaults to Default.
        /// </summary>
        OnInsert
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ColumnAttribute : Attribute
    {
        public ColumnAttribute()
        {
            CanBeNull = true;
        }

        public string DbType { get; set; }

        public bool IsPrimaryKey { get; set; }

        public bool IsDbGenerated { get; set; }

        public bool IsVersion { get; set; }

        public bool CanBeNull { get; set; }

        public AutoSync AutoSync { get; set; }
    }
}

namespace System.Data.Linq
{
    /// <summary>A row version's type; nothing here creates one.</summary>
    public sealed class Binary
    {
    }

    /// <summary>The mapped columns of an entity type: its [Column] fields and properties.</summary>
    internal sealed class EntityMap
    {
        private static readonly Dictionary<Type, EntityMap> maps = new Dictionary<Type, EntityMap>();

        private EntityMap(Type type)
        {
            Columns = new List<KeyValuePair<MemberInfo, ColumnAttribute>>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var member in t.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var column = member.GetCustomAttribute<ColumnAttribute>();
                    if (column != null && (member is FieldInfo || member is PropertyInfo))
                    {
                        Columns.Add(new KeyValuePair<MemberInfo, ColumnAttribute>(member, column));
                        if (column.IsPrimaryKey)
                        {
                            Key = member;
                        }
                    }
                }
            }
        }

        public List<KeyValuePair<MemberInfo, ColumnAttribute>> Columns { get; private set; }

        public MemberInfo Key { get; private set; }

        public static EntityMap For(Type type)
        {
            lock (maps)
            {
                EntityMap map;
                if (!maps.TryGetValue(type, out map))
                {
                    map = new EntityMap(type);
                    maps[type] = map;
                }
                return map;
            }
        }

        public static object Get(MemberInfo member, object entity)
        {
            var field = member as FieldInfo;
            return field != null ? field.GetValue(entity) : ((PropertyInfo)member).GetValue(entity);
        }

        public static void Set(MemberInfo member, object entity, object value)
        {
            var field = member as FieldInfo;
            if (field != null)
            {
                field.SetValue(entity, value);
            }
            else
            {
                ((PropertyInfo)member).SetValue(entity, value);
            }
        }

        public object KeyOf(object entity)
        {
            return Key == null ? entity : Get(Key, entity);
        }

        public void CopyColumns(object from, object to)
        {
            foreach (var column in Columns)
            {
                Set(column.Key, to, Get(column.Key, from));
            }
        }

        public object Copy(object entity)
        {
            var copy = Activator.CreateInstance(entity.GetType(), true);
            CopyColumns(entity, copy);
            return copy;
        }
    }

    /// <summary>The rows of one database, kept for the run and shared by its contexts.</summary>
    internal sealed class MemoryDatabase
    {
        private static readonly Dictionary<string, MemoryDatabase> databases = new Dictionary<string, MemoryDatabase>();

        public readonly object Gate = new object();

        public bool Exists;

        public readonly Dictionary<Type, List<object>> Tables = new Dictionary<Type, List<object>>();

        public static MemoryDatabase Open(string connection)
        {
            lock (databases)
            {
                MemoryDatabase database;
                if (!databases.TryGetValue(connection ?? string.Empty, out database))
                {
                    database = new MemoryDatabase();
                    databases[connection ?? string.Empty] = database;
                }
                return database;
            }
        }

        public List<object> Rows(Type type)
        {
            if (!Exists)
            {
                throw new InvalidOperationException("The database does not exist.");
            }
            List<object> rows;
            if (!Tables.TryGetValue(type, out rows))
            {
                rows = new List<object>();
                Tables[type] = rows;
            }
            return rows;
        }
    }

    internal interface ITableChanges
    {
        void Submit();

        void Discard();
    }

    public class DataContext : IDisposable
    {
        private readonly MemoryDatabase database;
        private readonly Dictionary<Type, ITableChanges> tables = new Dictionary<Type, ITableChanges>();

        public DataContext(string fileOrConnection)
        {
            database = MemoryDatabase.Open(fileOrConnection);
            foreach (var field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(Table<>))
                {
                    field.SetValue(this, GetTable(field.FieldType.GetGenericArguments()[0]));
                }
            }
        }

        internal MemoryDatabase Database
        {
            get { return database; }
        }

        public bool DatabaseExists()
        {
            lock (database.Gate)
            {
                return database.Exists;
            }
        }

        public void CreateDatabase()
        {
            lock (database.Gate)
            {
                database.Exists = true;
            }
        }

        public void DeleteDatabase()
        {
            lock (database.Gate)
            {
                database.Exists = false;
                database.Tables.Clear();
            }
        }

        private object GetTable(Type type)
        {
            ITableChanges table;
            if (!tables.TryGetValue(type, out table))
            {
                table = (ITableChanges)Activator.CreateInstance(typeof(Table<>).MakeGenericType(type), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { this }, null);
                tables[type] = table;
            }
            return table;
        }

        public void SubmitChanges()
        {
            lock (database.Gate)
            {
                foreach (var table in tables.Values)
                {
                    table.Submit();
                }
            }
        }

        public void Dispose()
        {
            // Only drops pending changes; the context stays usable afterwards, unlike LINQ to SQL,
            // which throws ObjectDisposedException on later use.
            foreach (var table in tables.Values)
            {
                table.Discard();
            }
        }
    }

    public sealed class Table<TEntity> : IQueryable<TEntity>, ITableChanges where TEntity : class
    {
        private readonly DataContext context;
        private readonly EntityMap map = EntityMap.For(typeof(TEntity));
        private readonly Dictionary<object, TEntity> loaded = new Dictionary<object, TEntity>();
        private readonly List<TEntity> inserts = new List<TEntity>();
        private readonly List<TEntity> deletes = new List<TEntity>();

        internal Table(DataContext context)
        {
            this.context = context;
        }

        public void InsertOnSubmit(TEntity entity)
        {
            if (!inserts.Contains(entity))
            {
                inserts.Add(entity);
            }
        }

        public void DeleteOnSubmit(TEntity entity)
        {
            if (inserts.Remove(entity))
            {
                return;
            }
            // An entity that this context never loaded or inserted is still queued, and Submit
            // then removes the stored row with its key; LINQ to SQL throws
            // InvalidOperationException for an entity that is not attached.
            deletes.Add(entity);
        }

        private List<TEntity> Load()
        {
            var database = context.Database;
            var result = new List<TEntity>();
            lock (database.Gate)
            {
                foreach (var row in database.Rows(typeof(TEntity)))
                {
                    var key = map.KeyOf(row);
                    TEntity entity;
                    if (!loaded.TryGetValue(key, out entity))
                    {
                        entity = (TEntity)map.Copy(row);
                        loaded[key] = entity;
                    }
                    if (!deletes.Contains(entity))
                    {
                        result.Add(entity);
                    }
                }
            }
            return result;
        }

        void ITableChanges.Submit()
        {
            var rows = context.Database.Rows(typeof(TEntity));
            foreach (var entity in deletes)
            {
                var key = map.KeyOf(entity);
                rows.RemoveAll(row => Equals(map.KeyOf(row), key));
                loaded.Remove(key);
            }
            deletes.Clear();
            foreach (var pair in loaded)
            {
                var row = rows.FirstOrDefault(r => Equals(map.KeyOf(r), pair.Key));
                if (row != null)
                {
                    // Every loaded entity's columns are written back without any IsVersion or
                    // conflict check, so the last writer wins, where LINQ to SQL raises
                    // ChangeConflictException when the row has changed since it was read.
                    map.CopyColumns(pair.Value, row);
                }
            }
            foreach (var entity in inserts)
            {
                // Inserted rows are stored as given: no IsDbGenerated value is filled and a
                // duplicate key is not refused, where LINQ to SQL fills generated keys on insert
                // and fails on a duplicate key.
                rows.Add(map.Copy(entity));
                loaded[map.KeyOf(entity)] = entity;
            }
            inserts.Clear();
        }

        void ITableChanges.Discard()
        {
            inserts.Clear();
            deletes.Clear();
            loaded.Clear();
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return Load().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        Type IQueryable.ElementType
        {
            get { return typeof(TEntity); }
        }

        /// <summary>
        /// Queries run in memory over a fresh Load, so any LINQ expression is accepted, unlike LINQ
        /// to SQL, which throws NotSupportedException for methods it cannot translate to SQL.
        /// </summary>
        Expression IQueryable.Expression
        {
            get { return Load().AsQueryable().Expression; }
        }

        IQueryProvider IQueryable.Provider
        {
            get { return Load().AsQueryable().Provider; }
        }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>The app's settings, kept in a file of this machine's isolated storage.</summary>
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings application;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private IsolatedStorageSettings()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                {
                    return;
                }
                using (var stream = store.OpenFile(FileName, FileMode.Open, FileAccess.Read))
                {
                    foreach (var entry in XDocument.Load(stream).Root.Elements("Entry"))
                    {
                        var type = Type.GetType((string)entry.Attribute("Type"));
                        var serializer = new DataContractSerializer(type);
                        using (var reader = entry.Elements().First().CreateReader())
                        {
                            values[(string)entry.Attribute("Key")] = serializer.ReadObject(reader);
                        }
                    }
                }
            }
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                lock (FileName)
                {
                    return application ?? (application = new IsolatedStorageSettings());
                }
            }
        }

        /// <summary>Stand-in: forgets the loaded settings, so that the next use reads the file again (a restart).</summary>
        internal static void Unload()
        {
            lock (FileName)
            {
                application = null;
            }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object found;
            if (values.TryGetValue(key, out found) && found is T)
            {
                value = (T)found;
                return true;
            }
            value = default(T);
            return false;
        }

        public void Save()
        {
            var root = new XElement("Settings");
            foreach (var pair in values)
            {
                if (pair.Value == null)
                {
                    continue;
                }
                var type = pair.Value.GetType();
                var document = new XDocument();
                using (var writer = document.CreateWriter())
                {
                    new DataContractSerializer(type).WriteObject(writer, pair.Value);
                }
                root.Add(new XElement("Entry", new XAttribute("Key", pair.Key), new XAttribute("Type", type.AssemblyQualifiedName), document.Root));
            }
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = store.OpenFile(FileName, FileMode.Create, FileAccess.Write))
            {
                new XDocument(root).Save(stream);
            }
        }
    }
}

namespace System.Net
{
    /// <summary>Silverlight's HttpUtility, handed on to .NET's WebUtility.</summary>
    public static class HttpUtility
    {
        public static string UrlEncode(string url)
        {
            return WebUtility.UrlEncode(url);
        }

        public static string HtmlDecode(string html)
        {
            return WebUtility.HtmlDecode(html);
        }
    }
}
