/// <summary>
/// What a PIN sent from the ChangePin page is for; the page reads it from its "RequestType" query
/// value.
/// </summary>
internal enum RequestType
{
    PURCHASE,
    LINK_PURCHASE,
    LINK_PURCHASE2,
    CHANGE_PIN
}
