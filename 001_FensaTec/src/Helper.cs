/// <summary>
/// The device identification that a parental-control request carries.
/// </summary>
internal static class Helper
{
    internal const string DEVICE_IDENTIFICATION_PARAMETER = "DeviceType";
    internal const string DEVICE_IDENTIFICATION_IOS = "iOS";
}
