/*
 * Abstract, serializable base that lets callers catch translation errors as one type;
 * NoLanguageSetException derives from it, while both duplicate exceptions do not.
 */
using System;
using System.Runtime.Serialization;

namespace garlenex.I18n.Exceptions
{
    [Serializable]
    public abstract class TranslationException : Exception
    {
        public TranslationException() { }
        public TranslationException(string message) : base(message) { }
        public TranslationException(string message, Exception inner) : base(message, inner) { }

        protected TranslationException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
