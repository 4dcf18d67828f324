namespace BRIRETO.platform1.xaml
{
    using System;

    public partial class BrowserPage
    {
        private sealed partial class UriChangeState
        {
            /// <summary>
            /// Keeps the channel address as the one handled, so later starts act only when it
            /// changes. The backend has no service for it in this app.
            /// </summary>
            public void Submit()
            {
                ActivationStore.GetInstance().SetCachedPushNotificationUri(CurrentUri);
                ActivationStore.GetInstance().Save();
            }
        }

        private sealed partial class PurchaseSuccessState
        {
            /// <summary>
            /// The SDK took the payment: the purchase is recorded and sent to the backend to verify.
            /// </summary>
            public void Report()
            {
                PurchaseManager.GetInstance().SavePurchaseState(ProductId, TransactionId);
            }
        }

        private sealed partial class PurchaseFailureState
        {
            public void Report()
            {
                PurchaseManager.GetInstance().ReportResult(ResultType, ErrorMessage, FailedProductId);
            }
        }

        private sealed partial class ProgressTimerState
        {
            /// <summary>
            /// Runs on a pool thread when the timer fires; the indicator is shown with its text on
            /// the UI thread.
            /// </summary>
            public void OnTick(object state)
            {
                Owner.Dispatcher.BeginInvoke(() =>
                {
                    Owner.phoneIndicator.Text = IndicatorText;
                    Owner.phoneIndicator.IsVisible = true;
                });
            }
        }
    }
}
