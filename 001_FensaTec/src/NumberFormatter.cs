/*
 * Formats numbers through looked-up format strings: FormatPercent divides by 100 first, so 25 is
 * passed on as 0.25, while FormatCurrency passes the amount unchanged.
 */
using System;

internal sealed class NumberFormatter
{
    internal static string FormatPercent(double amount)
    {
        return string.Format(StringLookup.Lookup(1289529458), StringLookup.Lookup(1289529414), amount / 100);
    }

    internal static string FormatCurrency(double amount)
    {
        return string.Format(StringLookup.Lookup(1289529424), amount);
    }

    protected static DateTime SafeNow(DateTime date)
    {
        try
        {
            return DateTime.Now;
        }
        catch (Exception)
        {
        }
        return DateTime.Now;
    }
}
