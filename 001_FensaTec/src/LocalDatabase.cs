/*
 * LINQ to SQL context that exposes the payment session and local record tables.
 */
using System.Data.Linq;

internal sealed class LocalDatabase : DataContext
{
  /// <summary>
  /// DataContext fills these Table fields itself when it is constructed.
  /// </summary>
  public Table<PaymentSession> PaymentSessions;
  public Table<LocalRecord> PaymentLogs;

  internal LocalDatabase() : base(StringLookup.Lookup(1289524643))
  {
  }
}
