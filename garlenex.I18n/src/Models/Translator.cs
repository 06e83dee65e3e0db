/*
 * Keeps the current translation table and the list of known languages, both filled through the two
 * loader properties, and reports changes through events and PropertyChanged. LoadLanguagesAsync
 * must fill Languages before ChangeLanguageAsync can succeed, because a change first checks the
 * requested ISO code against that list. DoChangeLanguageAsync then loads tables for the ISO code
 * and picks the single matching one. The first time, it installs that table. On later changes, it
 * copies the new values into the existing table in place. Translate only reads whichever table is
 * current.
 */
using garlenex.I18n.Contracts;
using garlenex.I18n.Exceptions;
using garlenex.I18n.ValueObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace garlenex.I18n.Models
{
    /// <inheritdoc />
    /// <summary>
    /// Translator class for providing the external interface for translation operations.
    /// </summary>
    public class Translator : ITranslator
    {
        /// <summary>
        /// Null until the first successful language change. After that the same instance is kept
        /// and mutated by UpdateTranslations, and its Language is what the Language property
        /// returns.
        /// </summary>
        protected ITranslationTable _translationTable;

        /// <summary>
        /// Provide a singleton instance
        /// </summary>
        public static Translator Instance { get; set; }

        /// <summary>
        /// Start point for building a new <see cref="ITranslator"/> instance
        /// </summary>
        public static ITranslatorBuilder Builder => TranslatorBuilder.New;

        /// <summary>
        /// The <see cref="ILanguagesLoader"/> instance.
        /// </summary>
        public ILanguagesLoader LanguagesLoader { get; set; }

        /// <summary>
        /// The <see cref="ITranslationTableLoader"/> instance.
        /// </summary>
        public ITranslationTableLoader TranslationTableLoader { get; set; }

        /// <inheritdoc />
        public ILanguage Language => _translationTable?.Language;

        /// <inheritdoc />
        public bool HasLanguage => Language != null;

        /// <inheritdoc />
        public List<ILanguage> Languages { get; protected set; }

        /// <inheritdoc />
        public bool HasLanguages => Languages != null && Languages.Count > 0;

        private bool _isLoadingLanguages;
        /// <summary>
        /// Equal values return early so no events fire; a real change also raises IsLoading,
        /// because that property is derived from both loading flags.
        /// </summary>
        public bool IsLoadingLanguages
        {
            get => _isLoadingLanguages;
            set
            {
                if (_isLoadingLanguages == value) return;

                _isLoadingLanguages = value;
                NotifyOfPropertyChange();
                NotifyOfPropertyChange(nameof(IsLoading));
            }
        }

        private bool _isLoadingTranslationTable;
        public bool IsLoadingTranslationTable
        {
            get => _isLoadingTranslationTable;
            set
            {
                if (_isLoadingTranslationTable == value) return;

                _isLoadingTranslationTable = value;
                NotifyOfPropertyChange();
                NotifyOfPropertyChange(nameof(IsLoading));
            }
        }

        /// <inheritdoc />
        public bool IsLoading => IsLoadingLanguages || IsLoadingTranslationTable;

        /// <summary>
        /// When true and a language is already set, DoChangeLanguageAsync returns early, so only
        /// the first language load takes effect.
        /// </summary>
        public bool DisableUpdates { get; set; }

        /// <summary>
        /// Invoked at the end of LoadLanguagesAsync, only when the load succeeded and at least one
        /// language was returned.
        /// </summary>
        internal Func<Task> SetLanguageAfterLanguagesLoaded { get; set; }

        internal Translator()
        {
            Languages = new List<ILanguage>();
            SetLanguageAfterLanguagesLoaded = null;
        }

        /// <inheritdoc />
        public async Task CreateLanguageAsync(ILanguage language)
        {
            // The loader runs first, so if it throws, Languages is untouched and no event is
            // raised; duplicates are not checked before adding.
            await LanguagesLoader.CreateLanguageAsync(language);

            Languages.Add(language);

            OnLanguageCreated(new LanguageEventArgs(language));
        }

        protected virtual void OnLanguageCreated(LanguageEventArgs e)
        {
            LanguageCreated?.Invoke(this, e);
        }

        /// <inheritdoc />
        public async Task CreateTranslationAsync(ITranslation translation)
        {
            await TranslationTableLoader.CreateTranslationAsync(translation);

            var hasTranslationTable = _translationTable != null;
            var tableHasSameLanguage = hasTranslationTable && _translationTable.Language.Iso == translation.Language.Iso;
            // The in-memory table gets the translation only when it is in the current table's
            // language, matched by ISO code.
            if (hasTranslationTable && tableHasSameLanguage)
                _translationTable.AddTranslation(translation.Key, translation.Value);

            OnTranslationCreated(new TranslationEventArgs(translation));
        }

        protected virtual void OnTranslationCreated(TranslationEventArgs e)
        {
            TranslationCreated?.Invoke(this, e);
        }

        /// <inheritdoc />
        public async Task LoadLanguagesAsync()
        {
            IsLoadingLanguages = true;
            // The list is cleared before loading, so a failed load leaves it empty; the finally
            // block still raises the notifications and LanguagesLoaded before the exception
            // propagates.
            Languages.Clear();
            try
            {
                var languages = await LanguagesLoader.LoadLanguagesAsync();
                Languages.AddRange(languages);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error loading languages: " + ex.Message);
                throw;
            }
            finally
            {
                IsLoadingLanguages = false;
                NotifyOfPropertyChange(nameof(Languages));
                OnLanguagesLoaded(EventArgs.Empty);
            }
            // Not reached when loading threw, because the rethrow skips this step.
            if (HasLanguages && SetLanguageAfterLanguagesLoaded != null)
            {
                await SetLanguageAfterLanguagesLoaded();
            }
        }

        /// <inheritdoc />
        public ITranslation Translate(string key)
        {
            // Without a current table there is nothing to look up; what a missing key yields is up
            // to the table's indexer.
            if (Language == null || _translationTable == null)
                throw new NoLanguageSetException(key);

            return _translationTable[key];
        }

        /// <inheritdoc />
        public async Task ChangeLanguageAsync(ILanguage language)
        {
            // Languages match by ISO code only; the validation below discards its result, so the
            // caller's instance, not the list entry, is passed on.
            var isSameLanguage = Language != null && Language.Iso == language.Iso;
            if (isSameLanguage)
            {
                Debug.WriteLine($"Language {Language.Iso} is already set.. ignoring");
                return;
            }

            EnsureAvailableLanguage(language.Iso);

            await DoChangeLanguageAsync(language);
        }

        /// <inheritdoc />
        public async Task ChangeLanguageAsync(string isoCode)
        {
            var isSameLanguage = Language != null && Language.Iso == isoCode;
            if (isSameLanguage)
            {
                Debug.WriteLine($"Language {Language.Iso} is already set.. ignoring");
                return;
            }

            var language = EnsureAvailableLanguage(isoCode);

            await DoChangeLanguageAsync(language);
        }

        private ILanguage EnsureAvailableLanguage(string isoCode)
        {
            // If several entries share an ISO code, the first wins; a miss throws with a
            // placeholder language carrying only the ISO code.
            var language = Languages.FirstOrDefault(x => x.Iso == isoCode);
            if (language == null)
                throw new LanguageNotAvailableException(new Language("", isoCode));
            return language;
        }

        protected async Task DoChangeLanguageAsync(ILanguage language)
        {
            Debug.WriteLine($"DoChangeLanguage `{Language?.Iso}` -> `{language.Iso}`");

            // The disable switch only blocks changes once a language exists, so the initial load
            // always goes through.
            if (Language != null && DisableUpdates)
            {
                Debug.Write("Updating translations is disabled, ChangeLanguageAsync call will be ignored. ");
                Debug.WriteLine("Set DisableUpdates accordingly, or use WithUpdates on the builder if needed");
                return;
            }
            IsLoadingTranslationTable = true;

            var translationTables = new List<ITranslationTable>();
            try
            {
                translationTables = await TranslationTableLoader.LoadTranslationTablesAsync(language.Iso);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error loading TranslationTables: " + ex.Message);
                throw;
            }
            finally
            {
                // Reset in finally so the flag cannot stay true after a loader failure.
                IsLoadingTranslationTable = false;
            }

            Debug.WriteLine("Loaded translation tables: `" + string.Join(", ", translationTables.Select(x => x.Language.Iso)) + "`");

            // SingleOrDefault throws if more than one returned table has this ISO code, and
            // returns null, raising the dedicated exception, if none does.
            var newTranslationTable = translationTables.SingleOrDefault(x => x.Language.Iso == language.Iso);
            if (newTranslationTable == null)
                throw new TranslationTableNotAvailableException(language);

            // Snapshot taken before UpdateTranslations renames the shared table's language in
            // place; without the clone, oldLanguage would show the new ISO code.
            var oldLanguage = Language?.Clone() as ILanguage;
            var newLanguage = (ILanguage)language.Clone();

            // The first load adopts the new table and reports all its keys with the flag set to
            // true.
            if (_translationTable == null)
            {
                _translationTable = newTranslationTable;
                OnTranslationsUpdated(new TranslationsUpdatedEventArgs(true, _translationTable.Keys));
                NotifyOfPropertyChange(nameof(Language));
                NotifyOfPropertyChange(nameof(HasLanguage));
            }
            else
            {
                // Later loads merge into the existing table rather than replacing it, so anyone
                // holding translations from it sees the new values.
                if (!DisableUpdates)
                    UpdateTranslations(_translationTable, newTranslationTable);
                NotifyOfPropertyChange(nameof(Language));
                NotifyOfPropertyChange(nameof(HasLanguage));
            }


            OnLanguageChanged(new LanguageChangedEventArgs(oldLanguage, newLanguage));
        }

        protected void UpdateTranslations(ITranslationTable oldTable, ITranslationTable newTable)
        {
            // Renaming in place makes Language already return the new language, which the clone
            // below relies on.
            oldTable.Language.Iso = newTable.Language.Iso;
            oldTable.Language.Name = newTable.Language.Name;
            var translationsUpdated = new List<string>();
            foreach (var translation in newTable)
            {
                // A null result is treated as a missing key. Example: old keys {a, b} and new keys
                // {a, c}. Key a is updated, c is added, and b keeps its old value and language.
                var existingTranslation = oldTable[translation.Key];
                if (existingTranslation != null)
                {
                    existingTranslation.Language = Language.Clone() as ILanguage;
                    existingTranslation.Value = translation.Value;
                    translationsUpdated.Add(translation.Key);
                }
                else
                {
                    oldTable.AddTranslation(translation.Key, translation.Value);
                }
            }
            // Only updated keys are reported, so in the example the event lists "a" but not the
            // added "c".
            OnTranslationsUpdated(new TranslationsUpdatedEventArgs(false, translationsUpdated));
        }

        /// <inheritdoc />
        public ITranslator StoreInstance()
        {
            // Overwrites the static Instance and returns this so the call can be chained.
            Instance = this;
            return this;
        }

        protected virtual void OnTranslationsUpdated(TranslationsUpdatedEventArgs e)
        {
            TranslationsUpdated?.Invoke(this, e);
        }

        protected virtual void OnLanguageChanged(LanguageChangedEventArgs e)
        {
            LanguageChanged?.Invoke(this, e);
        }

        protected virtual void OnLanguagesLoaded(EventArgs e)
        {
            LanguagesLoaded?.Invoke(this, e);
        }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <inheritdoc />
        public event EventHandler<LanguageEventArgs> LanguageCreated;

        /// <inheritdoc />
        public event EventHandler<TranslationEventArgs> TranslationCreated;

        /// <inheritdoc />
        public event EventHandler LanguagesLoaded;

        /// <inheritdoc />
        public event EventHandler<TranslationsUpdatedEventArgs> TranslationsUpdated;

        /// <inheritdoc />
        public event EventHandler<LanguageChangedEventArgs> LanguageChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so setters can call this with no
        /// argument.
        /// </summary>
        protected void NotifyOfPropertyChange([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
