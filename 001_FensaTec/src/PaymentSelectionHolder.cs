using FensaTec;
using FensaTec.UI;

internal sealed class PaymentSelectionHolder
{
    private static SelectPayment mSelectPayment = null;

    internal static SelectPayment CreateInstance(PaymentSession paymentSession)
    {
        mSelectPayment = new SelectPayment(paymentSession);
        FensaTecAPI.GetSharedInstance().ActiveWindow = mSelectPayment;

        return mSelectPayment;
    }
}
