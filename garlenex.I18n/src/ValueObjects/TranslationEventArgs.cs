/*
 * Event data carrying a single translation, fixed at construction and exposed through a read-only
 * property.
 */
using garlenex.I18n.Contracts;

namespace garlenex.I18n.ValueObjects
{
    public class TranslationEventArgs : System.EventArgs
    {
        public ITranslation Translation { get; }

        public TranslationEventArgs(ITranslation translation)
        {
            Translation = translation;
        }
    }
}
