namespace FensaTec.Navigation
{
    /// <summary>
    /// The screens a page opens by name; the name goes to the page as its "RequestType".
    /// </summary>
    internal enum NavigationScreen
    {
        PURCHASE,
        CHANGE_PIN,
        ALREADY_PURCHASED
    }
}
