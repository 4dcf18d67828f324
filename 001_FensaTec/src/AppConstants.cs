/// <summary>
/// Request parameter names of the parental-control requests.
/// </summary>
internal static class AppConstants
{
    internal const string PARAMETER_PIN_KEY = "Current_Pin";
}
