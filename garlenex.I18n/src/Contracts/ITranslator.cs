/*
 * Defines a translator that holds the current language and the list of available languages, and
 * resolves keys to translations. Languages and translation tables come from two replaceable
 * loaders. Events report language changes, created languages, loaded languages and translation
 * updates.
 */
using garlenex.I18n.ValueObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace garlenex.I18n.Contracts
{
    public interface ITranslator: INotifyPropertyChanged
    {
        ILanguagesLoader LanguagesLoader { get; set; }
        ITranslationTableLoader TranslationTableLoader { get; set; }
        ILanguage Language { get; }
        List<ILanguage> Languages { get; }

        bool DisableUpdates { get; set; }
        event EventHandler<LanguageChangedEventArgs> LanguageChanged;
        event EventHandler<LanguageEventArgs> LanguageCreated;
        event EventHandler LanguagesLoaded;
        event EventHandler<TranslationsUpdatedEventArgs> TranslationsUpdated;

        Task LoadLanguagesAsync();
        Task CreateLanguageAsync(ILanguage language);
        Task CreateTranslationAsync(ITranslation translation);
        /// <summary>
        /// Returns the translator, so calls can be chained.
        /// </summary>
        ITranslator StoreInstance();
        /// <summary>
        /// Returns a translation object rather than a plain string, so callers can use its Value
        /// and its change notifications.
        /// </summary>
        ITranslation Translate(string key);
        /// <summary>
        /// The current language can be changed either by language object or by ISO code.
        /// </summary>
        Task ChangeLanguageAsync(ILanguage language);
        Task ChangeLanguageAsync(string isoCode);
    }
}
