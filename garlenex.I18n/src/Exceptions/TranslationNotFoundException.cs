/*
 * Signals a missing translation key and keeps that key for callers to inspect.
 */
namespace garlenex.I18n.Exceptions {
    public class TranslationNotFoundException: TranslationException {
        public string Key { get; set; }

        /// <summary>
        /// The default message puts the key in backticks; the second constructor accepts a custom
        /// message.
        /// </summary>
        public TranslationNotFoundException(string key) : base($"The translation key `{key}` could not be found") {
            Key = key;
        }

        public TranslationNotFoundException(string key, string message) : base(message) {
            Key = key;
        }

    }
}
