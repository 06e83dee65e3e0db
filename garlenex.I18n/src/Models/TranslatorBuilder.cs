/*
 * Collects configuration through chained With calls and registered actions, and Build turns it
 * into a Translator. Build first runs the pre-build actions, then sets the loaders and the update
 * flag, then installs the startup-language delegate, and last runs the post-build actions with the
 * finished translator. A loader that was not supplied is searched for by reflection and may end up
 * null. The startup language has three states: the current UI culture by default, a chosen ISO
 * code, or none.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using garlenex.I18n.Contracts;
using garlenex.I18n.ValueObjects;

namespace garlenex.I18n.Models
{
    public class TranslatorBuilder : ITranslatorBuilder
    {
        #region static Properties

        /// <summary>
        /// Each read creates a fresh builder, so configuration never leaks between builds started
        /// from New.
        /// </summary>
        public static ITranslatorBuilder New => new TranslatorBuilder();

        #endregion

        protected ILanguagesLoader _languagesLoader;
        protected ITranslationTableLoader _translationTableLoader;
        /// <summary>
        /// null means use the current UI culture, the "w/o" marker means set no language, and any
        /// other value is the ISO code passed to ChangeLanguageAsync.
        /// </summary>
        protected string _languageIsoAfterLanguagesLoaded;
        /// <summary>
        /// Updates start disabled; only WithUpdates turns them on.
        /// </summary>
        protected bool _disableUpdates;

        protected List<Action> _registeredPreBuildActions;

        protected List<Action<PostTranslatorBuildEventArgs>> _registeredPostBuildActions;

        #region Ctor

        internal TranslatorBuilder()
        {
            _languageIsoAfterLanguagesLoaded = null;
            _disableUpdates = true;
            _registeredPreBuildActions = new List<Action>();
            _registeredPostBuildActions = new List<Action<PostTranslatorBuildEventArgs>>();
        }

        #endregion

        #region Configuration

        /// <inheritdoc/>
        public ITranslatorBuilder WithLanguagesLoader(ILanguagesLoader languagesLoader)
        {
            _languagesLoader = languagesLoader;
            return this;
        }

        /// <inheritdoc/>
        public ITranslatorBuilder WithLanguagesLoader<TLanguagesLoader>()
            where TLanguagesLoader : ILanguagesLoader
        {
            // Activator.CreateInstance<T> needs a public parameterless constructor on
            // TLanguagesLoader and throws otherwise.
            return WithLanguagesLoader(Activator.CreateInstance<TLanguagesLoader>());
        }

        /// <inheritdoc/>
        public ITranslatorBuilder WithLanguage(string iso = null)
        {
            // Passing null, or omitting the argument, restores the default of following the
            // current UI culture.
            _languageIsoAfterLanguagesLoaded = iso;
            return this;
        }

        public ITranslatorBuilder WithoutLanguage()
        {
            _languageIsoAfterLanguagesLoaded = "w/o";
            return this;
        }

        /// <inheritdoc/>
        public ITranslatorBuilder WithTranslationTableLoader(ITranslationTableLoader translationTableLoader)
        {
            _translationTableLoader = translationTableLoader;
            return this;
        }

        /// <inheritdoc/>
        public ITranslatorBuilder WithTranslationTableLoader<TTranslationTableLoader>()
            where TTranslationTableLoader : ITranslationTableLoader
        {
            return WithTranslationTableLoader(Activator.CreateInstance<TTranslationTableLoader>());
        }

        /// <inheritdoc/>
        public ITranslatorBuilder WithUpdates()
        {
            _disableUpdates = false;
            return this;
        }

        /// <summary>
        /// Pre-build actions run in registration order at the start of Build, before any translator
        /// exists, so they cannot receive it.
        /// </summary>
        public void RegisterPreBuildAction(Action action) => _registeredPreBuildActions.Add(action);
        public void RegisterPreBuildActions(IEnumerable<Action> actions) => _registeredPreBuildActions.AddRange(actions);

        public void RegisterPostBuildAction(Action<PostTranslatorBuildEventArgs> action) => _registeredPostBuildActions.Add(action);
        public void RegisterPostBuildActions(IEnumerable<Action<PostTranslatorBuildEventArgs>> actions) => _registeredPostBuildActions.AddRange(actions);


        #endregion

        public ITranslator Build()
        {
            InvokePreBuildActions();

            var translator = new Translator();

            // An explicitly given loader wins; otherwise reflection searches the candidate
            // assemblies, and the result may be null.
            var languagesLoader = _languagesLoader ?? TryFindLoaderTypeOr<ILanguagesLoader>();
            translator.LanguagesLoader = languagesLoader;
            
            var translationTableLoader = _translationTableLoader ?? TryFindLoaderTypeOr<ITranslationTableLoader>();
            translator.TranslationTableLoader = translationTableLoader;

            // HandleStartupLanguageConfig runs after the loaders are assigned and before the
            // post-build actions, so those actions see the translator with its language delegate
            // already in place.
            translator.DisableUpdates = _disableUpdates;
            
            // prepare language setting
            HandleStartupLanguageConfig(translator);

            InvokePostBuildActions(translator);

            return translator;
        }

        protected void InvokePreBuildActions()
        {
            foreach (Action action in _registeredPreBuildActions)
                action.Invoke();
        }

        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected T TryFindLoaderTypeOr<T>() where T : class
        {
            string appPrefix = "garlenex.I18n";

            // List order is search order: the entry assembly is checked first, so its own
            // implementation beats the Json, Ini and Web ones.
            var toCheckAssemblies = new List<string>
            {
                Assembly.GetEntryAssembly()?.GetName().Name, // try to match from entry assembly :)
                appPrefix + ".Json",                        // check for existing json assembly
                appPrefix + ".Ini",                         // and ini :D
                appPrefix + ".Web",
            };
            // A host without an entry assembly leaves that name out.
            toCheckAssemblies.RemoveAll(x => x == null);

            T loader = Utils.TryFindAndGetImplementingInstance<T>(toCheckAssemblies);
            // When no implementation is found, the only signal is a debug message; Build still
            // goes on with a null loader.
            if (loader == null)
            {
                Debug.WriteLine("Couldn't find and assign loader of type `" + typeof(T).Name + "`");
                return null;
            }

            return loader;
        }

        /// <summary>
        /// Stores a delegate and does not change the language itself; the translator decides when
        /// to invoke it.
        /// </summary>
        protected void HandleStartupLanguageConfig(Translator translator)
        {
            if(_languageIsoAfterLanguagesLoaded == null)
                translator.SetLanguageAfterLanguagesLoaded = () => translator.ChangeLanguageAsync(System.Globalization.CultureInfo.CurrentUICulture.Name);
            else
            {
                if (_languageIsoAfterLanguagesLoaded == "w/o")
                    return;

                // The lambda reads the field through this, so a later WithLanguage call on the
                // same builder changes the language this translator will switch to.
                translator.SetLanguageAfterLanguagesLoaded = () => translator.ChangeLanguageAsync(_languageIsoAfterLanguagesLoaded);
            }
        }

        protected void InvokePostBuildActions(ITranslator translator)
        {
            // Each action receives its own PostTranslatorBuildEventArgs, so one action replacing
            // Translator does not affect the next.
            foreach (Action<PostTranslatorBuildEventArgs> action in _registeredPostBuildActions)
                action.Invoke(new PostTranslatorBuildEventArgs(translator));
        }
    }
}
