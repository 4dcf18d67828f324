using System;

namespace VallaVex
{
    /// <summary>
    /// Guards for method arguments.
    /// </summary>
    public static class ArgumentValidator
    {
        /// <summary>
        /// Throws an <see cref="ArgumentNullException"/> naming the parameter when the value is null.
        /// </summary>
        public static void AssertNotNull(object value, string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }
    }
}
