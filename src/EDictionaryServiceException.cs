using System;

namespace VALRELIO.Services.Dictionary
{
    /// <summary>
    /// Thrown when a dictionary is used before its record has loaded (empty global code), or when
    /// adding or modifying an item fails to write.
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
