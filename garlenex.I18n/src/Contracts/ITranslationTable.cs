/*
 * Groups translations under one language, looked up by key, enumerable and cloneable.
 */
using System.Collections.Generic;

namespace garlenex.I18n.Contracts {
    public interface ITranslationTable: System.ICloneable, IEnumerable<ITranslation> {
        ILanguage Language { get; }
        IReadOnlyDictionary<string, ITranslation> Translations { get; }
        ICollection<string> Keys { get; }
        ITranslation this[string key] { get; }

        /// <summary>
        /// Returns a table, so calls can be chained; the value defaults to the empty string.
        /// </summary>
        ITranslationTable AddTranslation(string key, string value = "");
    }
}
