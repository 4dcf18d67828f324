/*
 * Runs an in-app purchase flow through a FensaTec API object and a persisted ActivationStore
 * record, and adds helpers that query the visual tree. PurchaseManager is created once and must
 * have Initialize called with a Page before any method that uses api. Purchase, restore and the
 * purchase callbacks read the store's mode, product id and transaction token, and any change to
 * them is made while locked on the store instance and saved right away. SavePurchaseState ends by
 * submitting the session payload through BackendClient, while ReportResult, ConsumeProduct and
 * ReportFailure end by calling AppShell.OnPurchaseFinished. PurchaseService opens a marketplace
 * detail page and forwards a confirmed transaction to ConsumeProduct. VisualTreeHelperEx and
 * VisualAncestors walk parents, children and siblings lazily through VisualTreeHelper.
 */
using System.Linq;
using BRIRETO.platform1;

/// <summary>
/// Holds the single FensaTec API object for the app and keeps the ActivationStore record in step
/// with each purchase stage: started, saved, restored, consumed, failed or reset.
/// </summary>
internal sealed class PurchaseManager
{
    private static PurchaseManager instance;
    /// <summary>
    /// Null until the first Initialize, and never replaced after that; IsApiReady reports only
    /// whether it has been set.
    /// </summary>
    private FensaTec.FensaTecAPI api;
    /// <summary>
    /// Assigned together with api, only on the first successful Initialize.
    /// </summary>
    private FensaTec.IFensaTec host;

    private PurchaseManager()
    {
        api = null;
        host = null;
    }

    /// <summary>
    /// Creates the instance on the first call, and every later call returns that same object.
    /// </summary>
    public static PurchaseManager GetInstance()
    {
        if (instance == null)
        {
            instance = new PurchaseManager();
        }

        return instance;
    }

    public bool IsApiReady()
    {
        return api != null;
    }

    /// <summary>
    /// A page that is not a System.Windows.Controls.Page throws InvalidOperationException before
    /// anything is set. Once api exists, later calls do nothing, so the first page stays as host.
    /// </summary>
    public void Initialize(FensaTec.IFensaTec page)
    {
        if (!(page is System.Windows.Controls.Page))
        {
            throw new System.InvalidOperationException(StringResolver.LookupString(-1662087972));
        }

        if (api == null)
        {
            // The key and app id come from AppConfig.Instance at the moment of the first call.
            api = FensaTec.FensaTecAPI.GetInstance(page, BRIRETO.platform1.AppConfig.Instance.FensaTecAPIKey, BRIRETO.platform1.AppConfig.Instance.FensaTecAppId);
            host = page;
        }
    }

    /// <summary>
    /// Returns true with status None only when PurchaseProduct was called. Otherwise it returns
    /// false, and status gives the reason.
    /// </summary>
    public bool TryPurchaseProduct(string productId, out PurchaseStatus status)
    {
        Logger.Log(LogEvent.PurchaseRequested, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662087924), productId) });
        bool result = false;

        // Every method here locks on ActivationStore.GetInstance(), so the in-process check
        // and the start of the purchase cannot interleave with other state changes made under that
        // lock.
        lock (ActivationStore.GetInstance())
        {
            // A record already in PurchaseInProcess blocks a second purchase. This is checked
            // before productId, so it wins even when the id is empty.
            if (ActivationStore.GetInstance().GetActivationMode() == ActivationMode.PurchaseInProcess)
            {
                status = PurchaseStatus.WrongPurchaseState;
                Logger.Log(LogEvent.PurchaseRejected, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662087924), productId), new NameValuePair(StringResolver.LookupString(-1662088032), status.ToString()) });
                result = false;
            }
            else if (string.IsNullOrEmpty(productId))
            {
                // A null or empty id is rejected without calling api.
                status = PurchaseStatus.ProductUnavailable;
                Logger.Log(LogEvent.PurchaseRejected, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662087924), productId), new NameValuePair(StringResolver.LookupString(-1662088032), status.ToString()) });
                result = false;
            }
            else
            {
                try
                {
                    // Any status other than NON_PURCHASED counts as owned, not only
                    // PURCHASED.
                    if (api.IsProductPurchased(productId) != FensaTec.PurchaseStatus.NON_PURCHASED)
                    {
                        status = PurchaseStatus.ProductAlreadyPurchased;
                        Logger.Log(LogEvent.PurchaseRejected, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662087924), productId), new NameValuePair(StringResolver.LookupString(-1662088032), status.ToString()) });
                        return false;
                    }
                }
                catch (System.Exception ex)
                {
                    // An exception from the ownership check marks the store expired and saves it.
                    // Control then falls through to PurchaseStarted and PurchaseProduct, so the
                    // purchase is still started.
                    ActivationStore.GetInstance().SetExpired(true);
                    ActivationStore.GetInstance().Save();
                    Logger.Log(LogEvent.Error, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662088870), StringResolver.LookupString(-1662088045)), new NameValuePair(StringResolver.LookupString(-1662088914), StringResolver.LookupString(-1662087302)) });
                    Logger.Log(ex.Message, ex);
                }

                Logger.Log(LogEvent.PurchaseStarted, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662087924), productId) });
                api.PurchaseProduct(productId);

                // None with true only means the purchase was handed to api; the outcome is not
                // known here.
                status = PurchaseStatus.None;
                return true;
            }
        }

        // Reached only from the two rejection branches, so this always returns false.
        return result;
    }

    /// <summary>
    /// Normalizes first. If a product is recorded, one of two things happens: when api reports it
    /// bought, the session payload is submitted again; otherwise the record is reset to
    /// OkToBuyNewProduct. Then productIds is scanned in order, and restoring stops at the first one
    /// api reports as PURCHASED. Any api exception ends the whole method. A null
    /// productIds throws at the foreach.
    /// </summary>
    public void RestorePurchases(string[] productIds)
    {
        lock (ActivationStore.GetInstance())
        {
            NormalizeActivationState();

            // After NormalizeActivationState, a non-empty id here means the mode is not
            // OkToBuyNewProduct and the token is non-empty. A null id also passes this test.
            if (ActivationStore.GetInstance().GetProductId() != string.Empty)
            {
                try
                {
                    // Only PURCHASED counts here, while TryPurchaseProduct treats any status other
                    // than NON_PURCHASED as owned.
                    if (api.IsProductPurchased(ActivationStore.GetInstance().GetProductId()) == FensaTec.PurchaseStatus.PURCHASED)
                    {
                        Logger.Log(LogEvent.PaymentSubmitted, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662087924), ActivationStore.GetInstance().GetProductId()), new NameValuePair(StringResolver.LookupString(-1662087684), ActivationStore.GetInstance().GetPurchaseToken()) });
                        BackendClient.SubmitSessionPayload();
                    }
                    else
                    {
                        ActivationStore.GetInstance().SetActivation(ActivationMode.OkToBuyNewProduct, string.Empty, string.Empty);
                        ActivationStore.GetInstance().Save();
                    }
                }
                catch (System.Exception ex)
                {
                    ActivationStore.GetInstance().SetExpired(true);
                    ActivationStore.GetInstance().Save();
                    Logger.Log(LogEvent.Error, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662088870), StringResolver.LookupString(-1662088045)), new NameValuePair(StringResolver.LookupString(-1662088914), StringResolver.LookupString(-1662087325)) });
                    Logger.Log(ex.Message, ex);
                    // The return skips the product scan below.
                    return;
                }
            }

            foreach (string productId in productIds)
            {
                // Skips the stored product because it was already checked above. After the reset
                // in the else branch the stored id is empty, so the former product is checked
                // again in this loop.
                if (productId != ActivationStore.GetInstance().GetProductId())
                {
                    try
                    {
                        if (api.IsProductPurchased(productId) == FensaTec.PurchaseStatus.PURCHASED)
                        {
                            this.BeginRestoredPurchase(productId);
                            // Stops at the first match, so at most one restored purchase begins
                            // per call.
                            break;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        ActivationStore.GetInstance().SetExpired(true);
                        ActivationStore.GetInstance().Save();
                        Logger.Log(LogEvent.Error, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662088870), StringResolver.LookupString(-1662088045)), new NameValuePair(StringResolver.LookupString(-1662088914), StringResolver.LookupString(-1662087356)) });
                        Logger.Log(ex.Message, ex);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// No token comes from the store flow here, so a fresh Guid string becomes the transaction
    /// token. The record is saved before logging, so the log reads back the values just stored. The
    /// only caller is RestorePurchases, which holds the store lock.
    /// </summary>
    private void BeginRestoredPurchase(string productId)
    {
        System.Guid transactionId = System.Guid.NewGuid();
        ActivationStore.GetInstance().SetActivation(ActivationMode.PurchaseInProcess, productId, transactionId.ToString());
        ActivationStore.GetInstance().Save();
        Logger.Log(LogEvent.PaymentSubmitted, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662087924), ActivationStore.GetInstance().GetProductId()), new NameValuePair(StringResolver.LookupString(-1662087684), ActivationStore.GetInstance().GetPurchaseToken()) });
        BackendClient.SubmitSessionPayload();
    }

    /// <summary>
    /// Keeps the record consistent. OkToBuyNewProduct needs an empty product and transaction,
    /// and any other mode needs both non-empty; otherwise the record resets to OkToBuyNewProduct
    /// with empties. Because the checks use string.Empty, a null counts as non-empty: in
    /// OkToBuyNewProduct it triggers a reset, and in other modes it passes. The nested lock from
    /// RestorePurchases is fine because Monitor locks are re-entrant on the same thread.
    /// </summary>
    private void NormalizeActivationState()
    {
        lock (ActivationStore.GetInstance())
        {
            ActivationMode mode = ActivationStore.GetInstance().GetActivationMode();

            if (mode == ActivationMode.OkToBuyNewProduct)
            {
                if (ActivationStore.GetInstance().GetProductId() != string.Empty || ActivationStore.GetInstance().GetPurchaseToken() != string.Empty)
                {
                    ActivationStore.GetInstance().SetActivation(ActivationMode.OkToBuyNewProduct, string.Empty, string.Empty);
                    ActivationStore.GetInstance().Save();
                }
            }
            else if (ActivationStore.GetInstance().GetProductId() == string.Empty || ActivationStore.GetInstance().GetPurchaseToken() == string.Empty)
            {
                ActivationStore.GetInstance().SetActivation(ActivationMode.OkToBuyNewProduct, string.Empty, string.Empty);
                ActivationStore.GetInstance().Save();
            }
        }
    }

    /// <summary>
    /// Compares OriginalString as written, with no normalization. string.StartsWith(string) uses a
    /// culture-sensitive comparison, and a null uri throws.
    /// </summary>
    public static bool IsFensaTecUri(System.Uri uri)
    {
        return uri.OriginalString.StartsWith(StringResolver.LookupString(-1662087387));
    }

    /// <summary>
    /// Records PurchaseInProcess with the given ids, which makes TryPurchaseProduct reject new
    /// purchases until the record is reset. The payload is submitted after the lock is released.
    /// </summary>
    public void SavePurchaseState(string productId, string transactionId)
    {
        Logger.Log(LogEvent.PurchaseStateSaved, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662087924), productId), new NameValuePair(StringResolver.LookupString(-1662087684), transactionId) });

        lock (ActivationStore.GetInstance())
        {
            ActivationStore.GetInstance().SetActivation(ActivationMode.PurchaseInProcess, productId, transactionId);
            ActivationStore.GetInstance().Save();
        }

        BackendClient.SubmitSessionPayload();
    }

    /// <summary>
    /// Resets to OkToBuyNewProduct whatever result holds, then reports false to AppShell.OnPurchaseFinished.
    /// </summary>
    public void ReportResult(FensaTec.ResultType result, string message, string productId)
    {
        Logger.Log(LogEvent.PurchaseResult, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662087924), productId), new NameValuePair(StringResolver.LookupString(-1662087402), result.ToString()), new NameValuePair(StringResolver.LookupString(-1662087419), message) });

        lock (ActivationStore.GetInstance())
        {
            ActivationStore.GetInstance().SetActivation(ActivationMode.OkToBuyNewProduct, string.Empty, string.Empty);
            ActivationStore.GetInstance().Save();
        }

        // The result value is only logged; finish is always reported as false with empty data.
        AppShell.OnPurchaseFinished(false, string.Empty);
    }

    /// <summary>
    /// Passes CancelEventArgs with Cancel false. Like every method that calls api, it needs
    /// Initialize to have run first.
    /// </summary>
    public void CloseScreen()
    {
        api.CloseFensaTecScreen(new System.ComponentModel.CancelEventArgs(false));
    }

    /// <summary>
    /// Acts on the store only when transactionId matches the saved one. A mismatch still reaches
    /// AppShell.OnPurchaseFinished(true, data).
    /// </summary>
    public void ConsumeProduct(string transactionId, string data)
    {
        Logger.Log(LogEvent.ProductConsumed, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662087684), transactionId) });

        lock (ActivationStore.GetInstance())
        {
            // This is ordinal string equality. ConfirmPurchase passes Guid.ToString(), which gives
            // lowercase hyphenated text such as 0f8e...-..., so a stored token matches only in
            // that exact form. BeginRestoredPurchase stores the token in that same form.
            if (ActivationStore.GetInstance().GetPurchaseToken() == transactionId)
            {
                try
                {
                    api.ConsumeProduct(ActivationStore.GetInstance().GetProductId());
                }
                catch (System.Exception ex)
                {
                    // A failed consume marks the store expired, yet the record below is still set
                    // to PurchaseComplete.
                    ActivationStore.GetInstance().SetExpired(true);
                    ActivationStore.GetInstance().Save();
                    Logger.Log(LogEvent.Error, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662088870), StringResolver.LookupString(-1662087182)), new NameValuePair(StringResolver.LookupString(-1662088914), StringResolver.LookupString(-1662087203)) });
                    Logger.Log(ex.Message, ex);
                }

                // Keeps the stored product and token and changes only the mode.
                ActivationStore.GetInstance().SetActivation(ActivationMode.PurchaseComplete, ActivationStore.GetInstance().GetProductId(), ActivationStore.GetInstance().GetPurchaseToken());
                ActivationStore.GetInstance().Save();
            }
        }

        AppShell.OnPurchaseFinished(true, data);
    }

    /// <summary>
    /// Leaves the store unchanged, so a PurchaseInProcess record stays and TryPurchaseProduct keeps
    /// rejecting with WrongPurchaseState until another method resets it. Only the transaction id is
    /// logged.
    /// </summary>
    public void ReportFailure(string transactionId, FensaTec.ResultType result, string message)
    {
        Logger.Log(LogEvent.PurchaseFailed, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662087684), transactionId) });
        AppShell.OnPurchaseFinished(false, string.Empty);
    }
}

/// <summary>
/// Static entry points that do not need a PurchaseManager, except ConfirmPurchase, which goes
/// through its single instance.
/// </summary>
internal static class PurchaseService
{
    public static void ShowMarketplaceDetail(System.Guid appId)
    {
        Microsoft.Phone.Tasks.MarketplaceDetailTask task = new Microsoft.Phone.Tasks.MarketplaceDetailTask();
        task.ContentType = Microsoft.Phone.Tasks.MarketplaceContentType.Applications;
        // The app id is passed as its default Guid string form.
        task.ContentIdentifier = appId.ToString();

        try
        {
            // An exception from Show is logged together with the app id and is not rethrown, so
            // callers never see it.
            task.Show();
        }
        catch (System.Exception ex)
        {
            Logger.Log(LogEvent.Error, new NameValuePair[] { new NameValuePair(StringResolver.LookupString(-1662088870), StringResolver.LookupString(-1662087243)), new NameValuePair(StringResolver.LookupString(-1662088914), StringResolver.LookupString(-1662087254)), new NameValuePair(StringResolver.LookupString(-1662087284), appId.ToString()) });
            Logger.Log(ex.Message, ex);
        }
    }

    /// <summary>
    /// The portal confirms a transaction; PurchaseManager.ConsumeProduct acts on it when it is the
    /// stored one.
    /// </summary>
    public static void ConfirmPurchase(System.Guid transactionId)
    {
        PurchaseManager.GetInstance().ConsumeProduct(transactionId.ToString(), string.Empty);
    }
}

/// <summary>
/// Extension methods that return lazy sequences, so the tree is read as each item is enumerated
/// rather than when the method is called. Every method returns an empty sequence for a null
/// element.
/// </summary>
internal static class VisualTreeHelperEx
{
    /// <summary>
    /// Yields the parents from the nearest one up to the root, without the element itself.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> Ancestors(this System.Windows.DependencyObject element)
    {
        if (element == null)
        {
            yield break;
        }

        System.Windows.DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(element);

        while (parent != null)
        {
            yield return parent;
            parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
        }
    }

    /// <summary>
    /// Walks depth-first in pre-order. For A with children B (which has child D) and C,
    /// Descendants(A) yields B, D, C. Each level of depth adds one nested iterator.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> Descendants(this System.Windows.DependencyObject element)
    {
        if (element == null)
        {
            yield break;
        }

        foreach (System.Windows.DependencyObject child in element.Children())
        {
            yield return child;

            foreach (System.Windows.DependencyObject descendant in child.Descendants())
            {
                yield return descendant;
            }
        }
    }

    /// <summary>
    /// The child count is read again before each step. For three children, index goes 0, 1, 2, and
    /// the loop stops when it reaches 3.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> Children(this System.Windows.DependencyObject element)
    {
        if (element == null)
        {
            yield break;
        }

        int index = 0;

        while (index < System.Windows.Media.VisualTreeHelper.GetChildrenCount(element))
        {
            yield return System.Windows.Media.VisualTreeHelper.GetChild(element, index++);
        }
    }

    /// <summary>
    /// Compares by reference against the element. An element with no parent has no siblings, so the
    /// sequence is empty.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> Siblings(this System.Windows.DependencyObject element)
    {
        if (element == null)
        {
            yield break;
        }

        System.Windows.DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(element);

        if (parent == null)
        {
            yield break;
        }

        foreach (System.Windows.DependencyObject child in parent.Children())
        {
            if (child != element)
            {
                yield return child;
            }
        }
    }

    /// <summary>
    /// Yields the parent's children in order until it meets the element, so the element itself is
    /// never returned.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> PreviousSiblings(this System.Windows.DependencyObject element)
    {
        if (element == null)
        {
            yield break;
        }

        System.Windows.DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(element);

        if (parent == null)
        {
            yield break;
        }

        foreach (System.Windows.DependencyObject child in parent.Children())
        {
            if (child == element)
            {
                yield break;
            }

            yield return child;
        }
    }

    /// <summary>
    /// The flag is set only after the yield check, so the element itself is skipped and everything
    /// after it is returned in order.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> NextSiblings(this System.Windows.DependencyObject element)
    {
        if (element == null)
        {
            yield break;
        }

        System.Windows.DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(element);

        if (parent == null)
        {
            yield break;
        }

        bool afterElement = false;

        foreach (System.Windows.DependencyObject child in parent.Children())
        {
            if (afterElement)
            {
                yield return child;
            }

            if (child == element)
            {
                afterElement = true;
            }
        }
    }

    /// <summary>
    /// Same as Descendants, but with the element first.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> TreeWalk(this System.Windows.DependencyObject element)
    {
        if (element == null)
        {
            yield break;
        }

        yield return element;

        foreach (System.Windows.DependencyObject descendant in element.Descendants())
        {
            yield return descendant;
        }
    }

    /// <summary>
    /// Same as Ancestors, but with the element first; the root comes last.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> ParentChain(this System.Windows.DependencyObject element)
    {
        if (element == null)
        {
            yield break;
        }

        yield return element;

        foreach (System.Windows.DependencyObject ancestor in element.Ancestors())
        {
            yield return ancestor;
        }
    }

    /// <summary>
    /// The typed variants keep DependencyObject as the item type, so callers still cast to T. T may
    /// be an interface, because the filter uses an is test.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> Ancestors<T>(this System.Windows.DependencyObject element)
    {
        return element.Ancestors().Where(AncestorFilter<T>);
    }

    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> Descendants<T>(this System.Windows.DependencyObject element)
    {
        return element.Descendants().Where(DescendantFilter<T>);
    }

    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> Children<T>(this System.Windows.DependencyObject element)
    {
        return element.Children().Where(ChildFilter<T>);
    }

    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> Siblings<T>(this System.Windows.DependencyObject element)
    {
        return element.Siblings().Where(SiblingFilter<T>);
    }

    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> PreviousSiblings<T>(this System.Windows.DependencyObject element)
    {
        return element.PreviousSiblings().Where(PreviousSiblingFilter<T>);
    }

    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> NextSiblings<T>(this System.Windows.DependencyObject element)
    {
        return element.NextSiblings().Where(NextSiblingFilter<T>);
    }

    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> TreeWalk<T>(this System.Windows.DependencyObject element)
    {
        return element.TreeWalk().Where(TreeWalkFilter<T>);
    }

    public static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> ParentChain<T>(this System.Windows.DependencyObject element)
    {
        return element.ParentChain().Where(ParentChainFilter<T>);
    }

    /// <summary>
    /// All eight filters perform the same is T test.
    /// </summary>
    private static bool AncestorFilter<T>(System.Windows.DependencyObject element)
    {
        return element is T;
    }

    private static bool NextSiblingFilter<T>(System.Windows.DependencyObject element)
    {
        return element is T;
    }

    private static bool TreeWalkFilter<T>(System.Windows.DependencyObject element)
    {
        return element is T;
    }

    private static bool DescendantFilter<T>(System.Windows.DependencyObject element)
    {
        return element is T;
    }

    private static bool ChildFilter<T>(System.Windows.DependencyObject element)
    {
        return element is T;
    }

    private static bool SiblingFilter<T>(System.Windows.DependencyObject element)
    {
        return element is T;
    }

    private static bool PreviousSiblingFilter<T>(System.Windows.DependencyObject element)
    {
        return element is T;
    }

    private static bool ParentChainFilter<T>(System.Windows.DependencyObject element)
    {
        return element is T;
    }
}

/// <summary>
/// Wraps one node and walks its parents on demand, giving the same items as Ancestors for that
/// node.
/// </summary>
internal sealed class VisualAncestors : NodeSequenceBase<System.Windows.DependencyObject>
{
    /// <summary>
    /// Captured at construction; the tree itself is read only when the walk runs.
    /// </summary>
    private System.Windows.DependencyObject node;

    public VisualAncestors(System.Windows.DependencyObject node)
    {
        this.node = node;
    }

    /// <summary>
    /// Yields from the nearest parent up to the root, without the node itself, and yields nothing
    /// when the node is null.
    /// </summary>
    public System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> GetEnumerator()
    {
        if (node == null)
        {
            yield break;
        }

        System.Windows.DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(node);

        while (parent != null)
        {
            yield return parent;
            parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Windows.DependencyObject GetParent()
    {
        return System.Windows.Media.VisualTreeHelper.GetParent(node);
    }
}
