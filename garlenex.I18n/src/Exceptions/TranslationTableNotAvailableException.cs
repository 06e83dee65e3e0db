/*
 * Exception that records which language's translation table was unavailable, with a default
 * message built from that language's Iso code or a message the caller supplies.
 */
using garlenex.I18n.Contracts;

namespace garlenex.I18n.Exceptions
{
    public class TranslationTableNotAvailableException: System.Exception
    {
        public ILanguage Language { get; }

        public TranslationTableNotAvailableException(ILanguage language) : base($"The translation table for language `{language.Iso}` is not available.")
        {
            this.Language = language;
        }

        public TranslationTableNotAvailableException(ILanguage language, string message) : base(message)
        {
            this.Language = language;
        }

        /// <summary>
        /// This constructor never sets Language, so it stays null and handlers reading it must
        /// check for null.
        /// </summary>
        public TranslationTableNotAvailableException(string message, System.Exception innerException) : base(message, innerException)
        { }
    }
}
