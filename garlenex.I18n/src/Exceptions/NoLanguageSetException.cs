/*
 * A TranslationException for the case where no language has been set, keeping the key involved so
 * a handler can report it.
 */
namespace garlenex.I18n.Exceptions
{
    public class NoLanguageSetException : TranslationException
    {
        public string Key { get; }

        public NoLanguageSetException(string key) : base("No language has been set")
        {
            Key = key;
        }

        public NoLanguageSetException(string key, string message) : base(message)
        {
            Key = key;
        }
    }
}
