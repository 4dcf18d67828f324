/// <summary>
/// An enum of two values; Primary is 0 and so is the default.
/// </summary>
internal enum QueryKind
{
    Primary,
    Secondary
}
