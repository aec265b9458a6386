using System;

namespace VALRELIO.Services.Dictionary
{
    /// <summary>
    /// Thrown when a dictionary is used before its record has loaded (empty global code).
    /// </summary>
    public class EDictionaryServiceException : Exception
    {
        public EDictionaryServiceException()
        {
        }

        public EDictionaryServiceException(string message)
            : base(message)
        {
        }

        public EDictionaryServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
