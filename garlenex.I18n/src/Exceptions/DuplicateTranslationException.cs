/*
 * Records the translation key that was already present when an add was refused;
 * TranslationTable.AddTranslation throws it with the key-only constructor and its default message.
 * Like DuplicateLanguageException, it derives directly from Exception.
 */
using System;
using System.Runtime.Serialization;
using garlenex.I18n.Contracts;

namespace garlenex.I18n.Exceptions
{
    public class DuplicateTranslationException : Exception
    {
        public string Key { get; }

        public DuplicateTranslationException(string key) : base($"They key `{key}` already exists")
        {
            Key = key;
        }

        public DuplicateTranslationException(string key, string message) : base(message)
        {
            Key = key;
        }

        public DuplicateTranslationException(string key, Exception innerException) : base($"They key `{key}` already exists", innerException)
        {
            Key = key;
        }

        public DuplicateTranslationException(string key, string message, Exception innerException) : base(message, innerException)
        {
            Key = key;
        }

        /// <summary>
        /// Key is neither written to nor read from the serialization info, so it is null after
        /// deserialization.
        /// </summary>
        protected DuplicateTranslationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
