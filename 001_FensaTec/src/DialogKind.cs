/// <summary>
/// How the login dialog was entered: it decides what a sign-in does and which screen a cancel
/// returns to.
/// </summary>
internal enum DialogKind
{
    LOGIN,
    LOGIN_FROM_PURCHASE_SCREEN,
    LOGIN_FROM_CONSUMER_BALANCE,
    REDEEM
}
