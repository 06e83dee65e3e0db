/*
 * Event data carrying a single language, set once at construction and read-only afterwards.
 */
using garlenex.I18n.Contracts;

namespace garlenex.I18n.ValueObjects
{
    public class LanguageEventArgs : System.EventArgs
    {
        public ILanguage Language { get; }

        public LanguageEventArgs(ILanguage language)
        {
            Language = language;
        }
    }
}
