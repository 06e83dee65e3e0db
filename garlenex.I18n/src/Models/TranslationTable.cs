/*
 * Holds all translations for one language, keyed by string. AddTranslation writes to a private
 * dictionary that Translations exposes as a read-only live view, and the indexer and enumerator
 * read from the same dictionary. Each added entry gets its own clone of the table's language.
 * Clone copies both the language and every entry, while Equals and GetHashCode depend on the
 * language alone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using garlenex.I18n.Contracts;
using garlenex.I18n.Exceptions;

namespace garlenex.I18n.Models
{
    public class TranslationTable : ITranslationTable, ICloneable, IEnumerable<ITranslation>, System.Collections.IEnumerable
    {
        /// <inheritdoc />
        public ILanguage Language { get; internal set; }

        /// <inheritdoc />
        public IReadOnlyDictionary<string, ITranslation> Translations { get; private set; }
        
        /// <summary>
        /// This is the single store; Translations wraps this same instance, so Keys, the indexer,
        /// enumeration and Translations always agree.
        /// </summary>
        protected IDictionary<string, ITranslation> _translations { get; set; }

        /// <inheritdoc />
        public ICollection<string> Keys => _translations.Keys;
        
        /// <inheritdoc />
        public ITranslation this[string key]
        {
            get
            {
                // A missing key yields null rather than an exception, so callers must check the
                // result.
                if (!_translations.TryGetValue(key, out var value))
                    return null;
                return value;
            }
        }

        public TranslationTable()
        {
            Language = null;
            _translations = new Dictionary<string, ITranslation>();
            Translations = new ReadOnlyDictionary<string, ITranslation>(_translations);
        }

        /// <param name="language"></param>
        public TranslationTable(ILanguage language)
        {
            Language = language;
            _translations = new Dictionary<string, ITranslation>();
            Translations = new ReadOnlyDictionary<string, ITranslation>(_translations);
        }

        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public ITranslationTable AddTranslation(string key, string value = "")
        {
            // Adding an existing key throws DuplicateTranslationException rather than overwriting
            // the earlier value.
            if (_translations.ContainsKey(key))
                throw new DuplicateTranslationException(key);
            // Every entry gets its own language clone, so changing one entry's language leaves the
            // table and the other entries unchanged; a null Language gives a null entry language.
            var language = Language?.Clone() as ILanguage;
            _translations.Add(key, new Translation(language, key, value));
            // Returning the table allows chaining, as in AddTranslation("a").AddTranslation("b",
            // "B").
            return this;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is TranslationTable translationTable))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Language is typed as the interface ILanguage, so == compares references; two tables
            // are equal only when they hold the very same language instance, and a table with a
            // null language equals only itself.
            if (translationTable.Language != null && this.Language != null)
                return Language == translationTable.Language;

            return false;
        }

        /// <summary>
        /// The hash uses only Language, matching Equals; a null language hashes to 0.
        /// </summary>
        public override int GetHashCode() => this.Language?.GetHashCode() ?? 0;

        #region IClonable

        /// <summary>
        /// MemberwiseClone alone would leave the copy sharing the original's dictionary, so the
        /// store and its read-only view are rebuilt below. Each entry is recreated as a new
        /// Translation from its key and Value string, with a further clone of the copy's language.
        /// </summary>
        public object Clone()
        {
            TranslationTable clone = (TranslationTable)MemberwiseClone();
            clone.Language = Language?.Clone() as ILanguage;
            var translations = new Dictionary<string, ITranslation>();
            foreach(var kv in _translations)
            {
                var translationClone = new Translation(
                    clone.Language?.Clone() as ILanguage,
                    kv.Key,
                    kv.Value.Value);
                
                translations.Add(kv.Key, translationClone);
            }

            // Both the store and the view are replaced together so the copy's Translations
            // reflects the copy's entries, not the original's.
            clone._translations = translations;
            clone.Translations = new ReadOnlyDictionary<string, ITranslation>(translations);

            return clone;
        }

        #endregion

        #region IEnumerable

        /// <summary>
        /// Yields each entry's Translation in dictionary enumeration order; keys are not included.
        /// </summary>
        public IEnumerator<ITranslation> GetEnumerator()
        {
            foreach(var translation in this._translations)
                yield return translation.Value;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach(var translation in this._translations)
                yield return translation.Value;
        }

        #endregion
    }
}
