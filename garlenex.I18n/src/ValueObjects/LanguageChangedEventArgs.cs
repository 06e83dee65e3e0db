/*
 * Event data for a language switch, holding the language before and after; the old one is null
 * when no language was set before.
 */
using garlenex.I18n.Contracts;

namespace garlenex.I18n.ValueObjects
{
    public class LanguageChangedEventArgs : System.EventArgs
    {
        public ILanguage OldLanguage { get; private set; }
        public ILanguage NewLanguage { get; private set; }
        /// <summary>
        /// Derived from OldLanguage, so a first switch reports false.
        /// </summary>
        public bool HadPreviousLanguage => OldLanguage != null;

        public LanguageChangedEventArgs(ILanguage oldLanguage, ILanguage newLanguage)
        {
            OldLanguage = oldLanguage;
            NewLanguage = newLanguage;
        }
    }
}
