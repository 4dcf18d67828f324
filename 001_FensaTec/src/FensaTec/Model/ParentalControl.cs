namespace FensaTec.Model
{
    /// <summary>
    /// One shared instance per process, reached only through GetInstance; the private constructor
    /// stops other copies.
    /// </summary>
    public class ParentalControl
    {
        private static ParentalControl _parentControl;
        private string _parentEmail;
        /// <summary>
        /// PIN and Validate_PIN are stored as given; nothing here compares them.
        /// </summary>
        private string _pin;
        private string _validatePin;
        /// <summary>
        /// Monthly and per-transaction limits are plain ints with no range check, so zero or
        /// negative values are kept.
        /// </summary>
        private int _transactionAmountPerMonth;
        private int _transactionAmountPerTransaction;
        bool _status;

        private ParentalControl()
        {
        }

        /// <summary>
        /// The email of the parent
        /// </summary>
        public string ParentEmail
        {
            get 
            {
                return _parentEmail; 
            }
            set 
            {
                _parentEmail = value;
            }
        }

        /// <summary>
        /// To activate functionalities of parental control, a PIN
        /// must be set by the MSISDN
        /// </summary>
        public string PIN
        {
            get 
            {
                return _pin; 
            }
            set 
            {
                _pin = value;
            }
        }

        /// <summary>
        /// The second PIN validation for the applicant. Both pin codes need to match
        /// </summary>
        public string Validate_PIN
        {
            get 
            {
                return _validatePin; 
            }
            set 
            {
                _validatePin = value; 
            }
        }

        public int TransactionAmountPerMonth
        {
            get 
            {
                return _transactionAmountPerMonth; 
            }
            set 
            {
                _transactionAmountPerMonth = value; 
            }
        }

        /// <summary>
        /// The maximum amount allowed per Transaction.
        /// </summary>
        public int TransactionAmountPerTransaction
        {
            get 
            {
                return _transactionAmountPerTransaction; 
            }
            set 
            {
                _transactionAmountPerTransaction = value; 
            }
        }

        /// <summary>
        /// The status of parental control
        /// </summary>
        public bool Status
        {
            get 
            { 
                return _status; 
            }
            set 
            { 
                _status = value; 
            }
        }

        /// <summary>
        /// For singleton behaviour
        /// </summary>
        internal static ParentalControl GetInstance()
        {
            // Creates the instance on first call and returns the same one after; not guarded
            // against two threads calling at once.
            return _parentControl = _parentControl ?? new ParentalControl();
        }
    }
}
