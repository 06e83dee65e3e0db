using garlenex.I18n.Contracts;
using System;

namespace garlenex.I18n.Exceptions
{
    /// <inheritdoc />
    /// <summary>
    /// Exception type which is thrown when a language that is not loaded should be set.
    /// </summary>
    public class LanguageNotAvailableException : Exception
    {
        /// <summary>
        /// The not found language.
        /// </summary>
        public ILanguage Language { get; }

        /// <inheritdoc />
        /// <summary>
        /// Constructs the exception for the given language.
        /// </summary>
        /// <param name="language"></param>
        public LanguageNotAvailableException(ILanguage language) : base($"The language `{language.Iso}` is not available.")
        {
            // Keeps the language so handlers can read the failing ISO code. The message embeds it,
            // for example "The language `xx` is not available."
            Language = language;
        }

        /// <summary>
        /// Constructs the exception for the given language and message.
        /// </summary>
        /// <param name="language"></param>
        /// <param name="message"></param>
        public LanguageNotAvailableException(ILanguage language, string message) : base(message)
        {
            Language = language;
        }

        /// <summary>
        /// This overload sets no language, so Language stays null.
        /// </summary>
        public LanguageNotAvailableException(string message, Exception innerException) : base(message, innerException) { }
    }
}
