/*
 * Builds a new SelectPayment for each session, unlike the single-instance holders, and makes it
 * the shared API's ActiveWindow.
 */
using FensaTec;
using FensaTec.UI;

internal sealed class PaymentSelectionHolder
{
    internal static SelectPayment CreateInstance(PaymentSession paymentSession)
    {
        SelectPayment selectPayment = new SelectPayment(paymentSession);
        FensaTecAPI.GetSharedInstance().ActiveWindow = selectPayment;

        return selectPayment;
    }
}
