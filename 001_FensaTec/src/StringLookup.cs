// Stand-in for the SDK's hidden-string table. The SDK reads its own strings (addresses, JSON
// keys, names, paths) through StringLookup.Lookup(id), from a table that this code base does
// not hold. None of them is decoded or written out in plain text here: this stand-in returns
// each id's own decimal text, so that distinct ids stay distinct and the code around them runs.
// It is not the SDK's table.
internal static class StringLookup
{
    internal static string Lookup(int id)
    {
        return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
