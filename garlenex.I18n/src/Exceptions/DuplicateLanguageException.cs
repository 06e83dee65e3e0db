/*
 * Holds the ILanguage that caused a duplicate-language error next to the message, so a handler can
 * see which language clashed. It derives directly from Exception, not TranslationException, so
 * catching TranslationException does not catch it.
 */
using System;
using System.Runtime.Serialization;
using garlenex.I18n.Contracts;

namespace garlenex.I18n.Exceptions
{
    public class DuplicateLanguageException : Exception
    {
        public ILanguage Language { get; }

        /// <summary>
        /// The default message reads language.Iso inside the base call, so language must be
        /// non-null here.
        /// </summary>
        public DuplicateLanguageException(ILanguage language) : base($"The language `{language.Iso}` already exists")
        {
            Language = language;
        }

        public DuplicateLanguageException(ILanguage language, string message) : base(message)
        {
            Language = language;
        }

        public DuplicateLanguageException(ILanguage language, string message, Exception innerException) : base(message, innerException)
        {
            Language = language;
        }

        /// <summary>
        /// The serialization constructor does not restore Language, so the property is null after
        /// deserialization.
        /// </summary>
        protected DuplicateLanguageException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
