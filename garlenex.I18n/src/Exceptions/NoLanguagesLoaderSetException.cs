/*
 * Signals a missing languages loader; as an InvalidOperationException it is also caught by
 * handlers for that general type. It offers only message, inner-exception and serialization
 * constructors.
 */
using System;
using System.Runtime.Serialization;

namespace garlenex.I18n.Exceptions
{
    public class NoLanguagesLoaderSetException : InvalidOperationException
    {
        public NoLanguagesLoaderSetException(string message) : base(message)
        {
        }

        public NoLanguagesLoaderSetException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected NoLanguagesLoaderSetException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
