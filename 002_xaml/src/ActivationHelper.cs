/*
 * Drives a stored status value through a fixed chain of states. An empty status is first set to
 * the starting value. AdvanceStatus then runs repeatedly, each call moving one state to the next
 * and saving the store, until it reports that no step applies.
 */
using System;

static class ActivationHelper
{
    public static void EnsureActivated()
    {
        if (String.IsNullOrEmpty(ActivationStore.GetInstance().GetStatus()))
            ActivationStore.GetInstance().SetStatus(StringResolver.LookupString(-1662087626));

        // Stops when AdvanceStatus returns false, which happens for a null status or any value
        // other than the first two states. Starting from empty, the loop makes exactly two steps.
        while (true)
            if (!AdvanceStatus())
                break;
    }

    private static bool AdvanceStatus()
    {
        string status = ActivationStore.GetInstance().GetStatus();
        if (status == null)
            return false;

        if (status == StringResolver.LookupString(-1662087626))
        {
            var s = ActivationStore.GetInstance().GetUserIdFromStorage();
            // When the stored user id equals the text of Guid.Empty, activation is reset to
            // ActivationMode.None before the store is enabled and marked not expired.
            if (s.Equals(System.Guid.Empty.ToString()))
                ActivationStore.GetInstance().SetActivation(ActivationMode.None, string.Empty, string.Empty);
            ActivationStore.GetInstance().SetEnabled(true);
            ActivationStore.GetInstance().SetExpired(false);
            ActivationStore.GetInstance().SetStatus(StringResolver.LookupString(-1662087639));
            ActivationStore.GetInstance().Save();
            return true;
        }

        if (status == StringResolver.LookupString(-1662087639))
        {
            ActivationStore.GetInstance().SetStatus(StringResolver.LookupString(-1662087651));
            ActivationStore.GetInstance().Save();
            return true;
        }

        return false;
    }
}
