/*
 * Signals a missing translation table loader; being an InvalidOperationException, it is caught by
 * handlers for that type. It has message, inner-exception and serialization constructors only, and
 * carries no extra data.
 */
using System;
using System.Runtime.Serialization;

namespace garlenex.I18n.Exceptions
{
    public class NoTranslationTableLoaderSetException : InvalidOperationException
    {
        public NoTranslationTableLoaderSetException(string message) : base(message)
        {
        }

        public NoTranslationTableLoaderSetException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected NoTranslationTableLoaderSetException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
