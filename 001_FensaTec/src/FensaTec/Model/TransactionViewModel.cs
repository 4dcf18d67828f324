/*
 * Loads purchase history page by page from a service into an observable collection for a bound
 * list. The constructor requests page 0. Each successful response adds its non-null transactions,
 * moves pageNumber on, and uses the page size to decide whether more pages remain.
 * FetchMoreDataCommand requests the next page, and Busy blocks a second request while one is in
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using VallaVex.WindowsPhone7Unleashed;

namespace FensaTec.Model
{
    public class TransactionViewModel : INotifyPropertyChanged
    {
        readonly ObservableCollection<Transaction> transactionItems = new ObservableCollection<Transaction>();
        bool endOfList, busy;
        int pageNumber;
        readonly DelegateCommand fetchMoreDataCommand;

        public TransactionViewModel()
        {
            //First call will be to populate data.
            PopulateNextPage();
            fetchMoreDataCommand = new DelegateCommand(FetchMoreData);
        }

        public ObservableCollection<Transaction> TransactionItems { get { return transactionItems; } }

        #region Public Properties

        public bool EndOfList
        {
            get { return endOfList; }
            set { endOfList = value; }
        }
        #endregion

        #region Private methods
        private void PopulateNextPage()
        {
            if (endOfList == false)
            {
                //Disptach the method
                var queryString = new Dictionary<string, string> { { "PageNumber", pageNumber.ToString(CultureInfo.InvariantCulture) } };

                // pageNumber is sent as an invariant-culture string. It is incremented only after
                // a successful reply, so a page that failed is requested again under the same
                // number.
                ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint32, queryString, new UploadStringCompletedEventHandler(GetDataFromService), null);

                Busy = true;
            }
            else
            {
                // Once the last page has arrived, no request is sent and Busy is cleared, so later
                // FetchMoreData calls are not blocked.
                Busy = false;
            }
        }

        private void FetchMoreData(object parameter)
        {
            // A command fired while a page is still loading is dropped, not queued.
            if (busy)
                return;

            Busy = true;
            // The work item only posts LoadNextPage back to the dispatcher, so PopulateNextPage
            // and the Busy notification run on the UI thread.
            ThreadPool.QueueUserWorkItem(LoadOnBackground);
        }

        private void LoadOnBackground(object state)
        {
            Deployment.Current.Dispatcher.BeginInvoke(new Action(LoadNextPage));
        }

        private void LoadNextPage()
        {
            PopulateNextPage();
        }
        #endregion

        #region Commmands
        public ICommand FetchMoreDataCommand { get { return fetchMoreDataCommand; } }
        #endregion

        #region Make Screen Busy
        public bool Busy
        {
            get { return busy; }
            set
            {
                if (busy != value)
                {
                    busy = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Busy"));
                }
            }
        }
        #endregion

        #region Transaction List        
        internal ObservableCollection<Transaction> GetTransactionItems()
        {
            return transactionItems;
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, e);
        }
        #endregion

        #region GetDataFromPurchaseHistoryService
        /// <summary>
        /// Method to process the response for Purchase History service
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="response"></param>
        private void GetDataFromService(object sender, UploadStringCompletedEventArgs response)
        {
            if (response.Error == null)
            {
                // pageNumber moves on before parsing, so the next request asks for the following
                // page even if this one parses to a null list.
                pageNumber++;
                List<Transaction> transactionList = ResponseParser.ParseTransactions(response.Result);

                if (transactionList != null)
                {
                    foreach (Transaction model in transactionList)
                    {
                        if (model != null)
                        {
                            transactionItems.Add(model);
                        }
                    }

                    // A page with fewer than 10 entries is taken as the last one: 10 entries leave
                    // endOfList false, while 7 set it true. Count includes any null entries
                    // skipped above. A null list leaves endOfList unchanged.
                    if (transactionList.Count < 10)
                        endOfList = true;
                    else
                        endOfList = false;
                }
            }
            else if (response.Cancelled)
            {
                // A cancelled call is sent again for the same pageNumber. Any other failure is
                // passed to CloseFensaTecScreen instead.
                var queryString = new Dictionary<string, string> { { "PageNumber", pageNumber.ToString(CultureInfo.InvariantCulture) } };
                ServiceHelper.UploadWithRetry(SecureConfig.ApiEndpoint32, queryString, new UploadStringCompletedEventHandler(GetDataFromService), null);
            }
            else
                FensaTecAPI.GetSharedInstance().CloseFensaTecScreen(null);

            // Busy is cleared after every outcome, so the guard in FetchMoreData opens again once
            // this response has been handled.
            Busy = false;
        }
        #endregion
    }
}
