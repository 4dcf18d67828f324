/*
 * Shows a splash child window for a payment session and then moves on to payment selection. In the
 * sandbox environment it first shows a Guide notice; otherwise it queues the next step on the
 * dispatcher. The notice callback either continues to payment selection or closes the window.
 * Payment selection closes the current FensaTec screen, opens PaymentSelection for the stored
 * session and requests parental-control data. PCGetCompleted copies that data into the shared
 * ParentUser, resends a cancelled request and reports any other error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Ink;
using Microsoft.Phone.Controls;
using FensaTec.Model;
using System.Net;
using System.Collections.Generic;
using FensaTec.UI;
using System.Windows.Resources;
using Microsoft.Xna.Framework.GamerServices;
using FensaTec;
using FensaTec.Resources;
using System.Windows.Threading;

namespace FensaTec.UI
{
    internal sealed partial class SplashScreen : ChildWindow
    {
        #region Variables

        private string resultMessage;
        /// <summary>
        /// Only GetPaymentSession reads this, and ShowPaymentSelection uses it when it creates the
        /// payment selection window.
        /// </summary>
        private PaymentSession paymentSession;
        /// <summary>
        /// Runs on every construction: the message box or the dispatcher callback below reads the
        /// session through GetPaymentSession, so it has to be stored before either is started.
        /// </summary>
        internal SplashScreen(PaymentSession paymentSession)
        {
            this.InitializeComponent();
            SetPaymentSession(paymentSession);

           
            ((PhoneApplicationPage)FensaTecAPI.Client).ApplicationBar = null;
            
                // Environment holds a string, so it is compared with the enum name. Any other
                // value, null included, skips the notice and goes straight to payment selection.
                if (FensaTecAPI.Environment == Environment.SANDBOX.ToString())
                {

                    // Guide.BeginShowMessageBox throws GuideAlreadyVisibleException if another
                    // Guide box is up. The catch swallows it, and then neither ShowPaymentSelection
                    // nor ClosingFensaTec runs, so the splash stays open.
                    try
                    {
                        // Button index 0 is the OK text and index 1 the other notice text, and
                        // button 1 has the initial focus. The callback marshals every outcome back
                        // through the dispatcher before it touches any UI.
                        Guide.BeginShowMessageBox(GeneralResources.FensaTec_Notice_Heading, GeneralResources.FensaTec_Sandbox_Notice_Text, new string[] { 
                            GeneralResources.FensaTec_Notice_OK_ButtonText, 
                            GeneralResources.FensaTec_Notice_Text }, 
                            1, MessageBoxIcon.Warning, new AsyncCallback(SandboxNoticeHandled), null);
                
                   }
                     catch (GuideAlreadyVisibleException) // Not expecting this, but here if it is needed
                    {

                    }      
                
                }
             else
                {
                  
                    // The call is queued rather than made directly, so it runs only after this
                    // constructor has returned.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                     
                        ShowPaymentSelection();
          
                    });      
                }
 
        }

        internal string GetStatusMessage()
        {
            return resultMessage;
        }

        internal void SetStatusMessage(string resultMessage)
        {
            this.resultMessage = resultMessage;
        }

        internal PaymentSession GetPaymentSession()
        {
            return paymentSession;
        }

        internal void SetPaymentSession(PaymentSession paymentSession)
        {
            this.paymentSession = paymentSession;
        }

  
        // Handler for completion of the Guide.BeginShowMessageBox
        private void SandboxNoticeHandled(IAsyncResult result)
        {

            // The result is the index of the pressed button, or null when the box is dismissed
            // without a choice. Null falls through to the final branch.
            int? choice = Guide.EndShowMessageBox(result);
            
            
              // Only the first button (0, the OK text) continues to payment selection. Button 1
              // and a dismissal both close the window.
              if (choice == 0)
                {

                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {

                        ShowPaymentSelection();

                    });

            
                }
              else if (choice == 1)
                {
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {


                        ClosingFensaTec();


                    });
                }
              else
                {
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {

                        ClosingFensaTec();
                    });
                }

           
     }
   
        #endregion
        #region Methods

        private void ShowPaymentSelection()
        {
         
            // The current FensaTec screen is closed before payment selection opens in its place.
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);

            PaymentSelectionHolder.CreateInstance(this.GetPaymentSession()).Show();

            // The request sends an empty parameter set with no progress handler. Its reply comes
            // back to PCGetCompleted.
            ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint27,
                    new Dictionary<string, string>(),
                    new UploadStringCompletedEventHandler(PCGetCompleted), null);
            
        }

        private void ClosingFensaTec()
        {
            // This child window closes first, and then the FensaTec screen closes.
            this.Close();
            FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);
        }
  

        #endregion
         
        #region Events


        void PCGetCompleted(object sender, UploadStringCompletedEventArgs e)
        {

            if (e.Error == null)
            {
                // HandleUploadCompleted decides whether an error-free reply counts as a success.
                // If it doesn't, ParentUser is left as it was.
                bool success = ServiceHelper.HandleUploadCompleted(e);
                // Update Parental Control
                if (success)
                {
                    // A null parse result also leaves ParentUser unchanged.
                    ParentalControl pControl = ResponseParser.ParseParentalControl(e.Result);
                    if (pControl != null)
                    {
                        FensaTecAPI.GetSharedInstance().ParentUser.Email = pControl.ParentEmail;
                        // Status is stored as the value's ToString() output, with no change of
                        // case.
                        FensaTecAPI.GetSharedInstance().ParentUser.Status = pControl.Status.ToString();
                    }
                }

            }
            else
            {

                if (e.Cancelled)
                {
                    // A cancelled request is sent again with the same endpoint, parameters and
                    // handler. Nothing here limits how many times it is resent.
                    ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint27,
                    new Dictionary<string, string>(),
                    new UploadStringCompletedEventHandler(PCGetCompleted), null);
                }

                else
                {
                    // Any other failure shows an informational connection error on the client
                    // page.
                    FensaTecAPI.GetSharedInstance().ShowPurchaseResult((PhoneApplicationPage)FensaTecAPI.Client,
                    ResultType.INFO,
                    GeneralResources.FensaTec_ERROR_Connection);
                }

            }

           
       }

        

        #endregion

      }

}
