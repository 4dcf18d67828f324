/*
 * Holds one purchase-history entry for display: raw string and date fields, plus read-only
 * properties that build display text from them. Price, AppNameAndPrice and PurchasedOn are rebuilt
 * on every read, so they always show the current prefix, suffix, name and date. Only AppName and
 * IsExpanded raise PropertyChanged, so changes to the other fields, including those behind the
 * computed text, do not notify bound views.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Text;
using FensaTec.Resources;

namespace FensaTec.Model
{
    public class Transaction : INotifyPropertyChanged
    {
        string _transactionID, _appName, _price, _paymentMethod, _currencyPrefix, _currencySuffix;
        bool _isExpanded;
        DateTime _purchaseDate;
        
        public Transaction()
        {
        }

        public string TransactionID
        {
            get
            {
                return _transactionID;
            }
            set
            {
                _transactionID = value;
            }
        }

        public string AppName
        {
            get
            {
                return _appName;
            }
            set
            {
                _appName = value;
                OnPropertyChanged("AppName");
            }            
        }

        public string Price
        {
            get
            {
                // Price is stored as raw text and wrapped with decoded currency parts, e.g. prefix
                // "&#36;" and price "5" give "$ 5 ". A null prefix or suffix still leaves the
                // spaces.
                return HttpUtility.HtmlDecode(CurrencyPrefix) + " " + _price + " " + HttpUtility.HtmlDecode(CurrencySuffix);
            }
            set
            {
               // The setter stores the bare amount, but the getter wraps it in currency text, so
               // reading Price back does not return what was assigned.
               _price = value;
            }
        }

        public string AppNameAndPrice
        {
            get
            {
                // AppName is HTML-decoded as well, e.g. the name "Game" with the price text "$ 5 "
                // gives "Game: $ 5 ".
                return HttpUtility.HtmlDecode(AppName) + ": " + Price;
            }
        }

        public string CurrencyPrefix
        {
            get
            {
                return _currencyPrefix;
            }
            set
            {
                _currencyPrefix = value;
            }
        }

        public string CurrencySuffix
        {
            get
            {
                return _currencySuffix;
            }
            set
            {
                _currencySuffix = value;
            }
        }

        public string PaymentMethod
        {
            get
            {
                return _paymentMethod;
            }
            set
            {
                _paymentMethod = value;
            }
        }

        public DateTime PurchaseDate
        {
            get
            {
                return _purchaseDate;
            }
            set
            {
                _purchaseDate = value;
            }
        }

        public string PurchasedOn
        {
            get
            {
                // Convert.ToString formats the date in the current culture, and the resource text
                // is joined to it with no separator added.
                return GeneralResources.FensaTec_PurchasedOn_Text + Convert.ToString(PurchaseDate);
            }
        }
        
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                // PropertyChanged is raised only on a real change, so setting the same value again
                // does not refresh bound views.
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Formats the local base UTC offset without daylight saving. TimeSpan.ToString puts "-"
        /// only before negative values, so the other branch prefixes "+"; both keep hours and
        /// minutes, e.g. "05:30:00" becomes "+05:30" and "-03:30:00" becomes "-03:30".
        /// </summary>
        private static string GetGMT()
        {
            StringBuilder gmtTime = new StringBuilder();
            String strDateTimeDifference = TimeZoneInfo.Local.BaseUtcOffset.ToString();
                
            if (strDateTimeDifference.Contains("-"))
                gmtTime.Append(strDateTimeDifference.Trim().Remove(6));
            else
            {
                gmtTime.Append("+");
                gmtTime.Append(strDateTimeDifference.Trim().Remove(5));
            }

            return gmtTime.ToString();
        }

        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local stops a subscriber removed between the null check and
            // the call from causing a NullReferenceException.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
