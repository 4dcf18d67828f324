namespace BRIRETO.platform1
{
    /// <summary>
    /// Why PurchaseManager.TryPurchaseProduct did not start a purchase, or None when it did. The
    /// app's own status, apart from FensaTec.PurchaseStatus.
    /// </summary>
    internal enum PurchaseStatus
    {
        None,
        ProductAlreadyPurchased,
        ProductUnavailable,
        WrongPurchaseState
    }
}
