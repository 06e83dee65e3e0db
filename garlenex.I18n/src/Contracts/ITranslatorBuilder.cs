/*
 * Configures a translator through chained calls and then builds it. Each loader can be supplied as
 * an instance or as a type parameter. The starting language can be set by ISO code or left unset.
 * Actions can be registered to run before or after the build; post-build actions receive
 * PostTranslatorBuildEventArgs.
 */
using garlenex.I18n.ValueObjects;
using System;
using System.Collections.Generic;

namespace garlenex.I18n.Contracts
{
    public interface ITranslatorBuilder
    {
        ITranslatorBuilder WithTranslationTableLoader(ITranslationTableLoader translationTableLoader);
        ITranslatorBuilder WithTranslationTableLoader<TTranslationTableLoader>() where TTranslationTableLoader : ITranslationTableLoader;

        ITranslatorBuilder WithLanguagesLoader(ILanguagesLoader languagesLoader);
        ITranslatorBuilder WithLanguagesLoader<TLanguagesLoader>() where TLanguagesLoader : ILanguagesLoader;
        ITranslatorBuilder WithLanguage(string iso = null);
        ITranslatorBuilder WithoutLanguage();
        ITranslatorBuilder WithUpdates();

        /// <summary>
        /// These registration methods return void, so a call to one ends a fluent chain.
        /// </summary>
        void RegisterPreBuildAction(Action action);
        void RegisterPreBuildActions(IEnumerable<Action> actions);

        void RegisterPostBuildAction(Action<PostTranslatorBuildEventArgs> action);
        void RegisterPostBuildActions(IEnumerable<Action<PostTranslatorBuildEventArgs>> actions);

        ITranslator Build();
    }
}
