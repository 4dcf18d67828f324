using System;
using System.Collections.Generic;
using System.Linq;

namespace FensaTec.DBA
{
    /// <summary>
    /// The SDK's local database: the purchased products (PaymentSession) and the key/value
    /// records (LocalRecord). Writes that no SubmitTransaction follows commit themselves.
    /// </summary>
    internal sealed class LocalStore : IDisposable
    {
        private readonly LocalDatabase database;

        internal LocalStore()
        {
            database = new LocalDatabase();
            CreateTable();
        }

        internal void CreateTable()
        {
            if (!database.DatabaseExists())
            {
                database.CreateDatabase();
            }
        }

        internal void SubmitTransaction()
        {
            database.SubmitChanges();
        }

        #region Products

        internal PaymentSession GetFensaTecDataByProductID(string productId)
        {
            return database.PaymentSessions.FirstOrDefault(p => p.Code == productId);
        }

        internal IEnumerable<PaymentSession> GetAllFensaTecData()
        {
            return database.PaymentSessions.ToList();
        }

        internal void DeleteFensaTecDataByProductID(PaymentSession session)
        {
            var stored = GetFensaTecDataByProductID(session.Code);
            if (stored != null)
            {
                database.PaymentSessions.DeleteOnSubmit(stored);
            }
        }

        /// <summary>
        /// Stores the product, replacing the row with the same code, and commits.
        /// </summary>
        internal void SubmitAuthority(PaymentSession session)
        {
            DeleteFensaTecDataByProductID(session);
            database.PaymentSessions.InsertOnSubmit(session);
            database.SubmitChanges();
        }

        #endregion Products

        #region Records

        internal LocalRecord GetAuthority(string key)
        {
            return database.PaymentLogs.FirstOrDefault(r => r.RecordKey == key);
        }

        /// <summary>
        /// Deletes the record with the given record's key, if there is one, and commits.
        /// </summary>
        internal void DeleteAuthorityData(LocalRecord record)
        {
            var stored = GetAuthority(record.RecordKey);
            if (stored != null)
            {
                database.PaymentLogs.DeleteOnSubmit(stored);
                database.SubmitChanges();
            }
        }

        /// <summary>
        /// Stores the record, replacing the one with the same key, and commits.
        /// </summary>
        internal void SubmitAuthority(LocalRecord record)
        {
            DeleteAuthorityData(record);
            database.PaymentLogs.InsertOnSubmit(record);
            database.SubmitChanges();
        }

        #endregion Records

        public void Dispose()
        {
            database.Dispose();
        }
    }
}
