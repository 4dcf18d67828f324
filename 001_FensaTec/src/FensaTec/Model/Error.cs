/*
 * Plain data holder for an error code and its message, both strings. The parameterless constructor
 * leaves both null until the properties are set.
 */
namespace FensaTec.Model
{
    public class Error
    {
        private string error_Code;
        private string error_Message;

        public Error() { }

        /// <summary>
        /// Error Code.
        /// </summary>
        public string ErrorCode
        {
            get { return error_Code; }
            set { error_Code = value; }
        }

        /// <summary>
        /// Error message
        /// </summary>
        public string ErrorMessage
        {
            get { return error_Message; }
            set { error_Message = value; }
        }
    }
}
