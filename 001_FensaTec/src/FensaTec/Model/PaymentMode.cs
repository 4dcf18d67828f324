/*
 * Plain data holder for a price and the currency text shown before and after it. Nothing here
 * formats or combines the three values. A new instance starts with a null prefix, a null suffix
 * and a price of 0.
 */
using System;

namespace FensaTec.Model
{
    public class PaymentMode
    {
        private String _currencyPrefix;
        private String _currencySuffix;
        private double _price;

        public PaymentMode()
        {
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

        public double Price
        {
            get
            {
                return _price;
            }
            set
            {
                _price = value;
            }
        }
    }
}
