using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using garlenex.I18n.Contracts;
using garlenex.I18n.Exceptions;
using garlenex.I18n.Json;
using garlenex.I18n.Models;
using garlenex.I18n.ValueObjects;
using garlenex.I18n.ViewModels;
using Xunit;

namespace Libraries.Tests
{
    [Collection("Reads the output folder's i18n/json")]
    public class TranslatorTests
    {
        private static ITranslator Build(TempFolder folder, Func<ITranslatorBuilder, ITranslatorBuilder> configure)
        {
            var (languages, tables) = I18nData.CopyInto(folder);
            return configure(Translator.Builder.WithLanguagesLoader(languages).WithTranslationTableLoader(tables)).Build();
        }

        [Fact]
        public async Task LoadAndSwitchWithUpdates_KeepsTheSameTranslationObjects()
        {
            using var folder = new TempFolder();
            var translator = Build(folder, b => b.WithLanguage("en-US").WithUpdates());
            var events = new List<string>();
            translator.PropertyChanged += (_, e) => events.Add(e.PropertyName);
            translator.LanguagesLoaded += (_, _) => events.Add("LanguagesLoaded");

            await translator.LoadLanguagesAsync();

            Assert.Equal(new[] { "en-US", "de-DE", "fr-FR" }, translator.Languages.Select(x => x.Iso));
            // Both loading flags are raised on start and again on finish, before Languages and
            // then LanguagesLoaded.
            Assert.Equal(new[] { "IsLoadingLanguages", "IsLoading", "IsLoadingLanguages", "IsLoading", "Languages", "LanguagesLoaded" }, events.Take(6));
            Assert.False(((Translator)translator).IsLoading);
            Assert.Equal("en-US", translator.Language.Iso);
            // Languages compare by Iso only, so an empty name still matches.
            Assert.Contains(new Language("", "de-DE"), translator.Languages.ToHashSet());
            var greeting = translator.Translate("greeting");
            Assert.Equal("Hello", greeting.Value);
            Assert.Equal("Open", translator.Translate("menu.file.open").Value);

            var changedValues = new List<string>();
            greeting.PropertyChanged += (_, e) => changedValues.Add(e.PropertyName);
            LanguageChangedEventArgs changed = null;
            translator.LanguageChanged += (_, e) => changed = e;
            TranslationsUpdatedEventArgs updated = null;
            translator.TranslationsUpdated += (_, e) => updated = e;

            // With updates on, a switch rewrites the objects already handed out in place, raising
            // only "Value". UpdatedKeys lists just those earlier-translated keys, not "farewell".
            await translator.ChangeLanguageAsync("de-DE");

            Assert.Same(greeting, translator.Translate("greeting"));
            Assert.Equal("Hallo", greeting.Value);
            Assert.Equal(new[] { "Value" }, changedValues);
            Assert.Equal("Tschüss", translator.Translate("farewell").Value);
            Assert.Equal(("en-US", "de-DE"), (changed.OldLanguage.Iso, changed.NewLanguage.Iso));
            Assert.False(updated.IsInitial);
            Assert.Equal(new[] { "greeting", "menu.file.open" }, updated.UpdatedKeys.OrderBy(x => x));

            // Switching by language object works too, and switches back.
            await translator.ChangeLanguageAsync(translator.Languages[0]);
            Assert.Equal("Hello", greeting.Value);
            Assert.Equal("en-US", greeting.Language.Iso);
        }

        [Fact]
        public async Task WithoutUpdates_ASecondSwitchIsIgnored_AndReselectingDoesNothing()
        {
            using var folder = new TempFolder();
            var translator = Build(folder, b => b.WithLanguage("en-US"));
            await translator.LoadLanguagesAsync();
            var changes = 0;
            translator.LanguageChanged += (_, _) => changes++;

            // Without updates, reselecting the current language raises nothing, and the switch to
            // de-DE is ignored.
            await translator.ChangeLanguageAsync("en-US");
            await translator.ChangeLanguageAsync("de-DE");

            Assert.Equal(0, changes);
            Assert.Equal("en-US", translator.Language.Iso);
            Assert.Equal("Hello", translator.Translate("greeting").Value);
            // An unknown key gives null rather than throwing.
            Assert.Null(translator.Translate("unknown"));
        }

        [Fact]
        public async Task Errors_UnknownLanguageMissingTableAndNoLanguageSet()
        {
            using var folder = new TempFolder();
            var translator = Build(folder, b => b.WithoutLanguage().WithUpdates());
            await translator.LoadLanguagesAsync();

            Assert.Null(translator.Language);
            // Without a language, Translate throws and carries the key.
            Assert.Equal("greeting", Assert.Throws<NoLanguageSetException>(() => translator.Translate("greeting")).Key);
            var notAvailable = await Assert.ThrowsAsync<LanguageNotAvailableException>(() => translator.ChangeLanguageAsync("xx-XX"));
            Assert.Equal("xx-XX", notAvailable.Language.Iso);
            var noTable = await Assert.ThrowsAsync<TranslationTableNotAvailableException>(() => translator.ChangeLanguageAsync("fr-FR"));
            Assert.Equal("fr-FR", noTable.Language.Iso);
            // The loading flag is reset even when the table is missing.
            Assert.False(((Translator)translator).IsLoadingTranslationTable);
        }

        [Fact]
        public async Task Builder_FollowsTheUiCulture_RunsActionsInOrder_AndStoresTheInstance()
        {
            using var folder = new TempFolder();
            var (languages, tables) = I18nData.CopyInto(folder);
            var builder = Translator.Builder
                .WithLanguagesLoader<JsonLanguagesLoader>()
                .WithTranslationTableLoader(tables)
                .WithLanguage("en-US");
            var order = new List<string>();
            // The pre-build action runs inside Build and can still change the builder.
            // WithLanguage() without an Iso follows CurrentUICulture (checked below).
            builder.RegisterPreBuildAction(() =>
            {
                order.Add("pre");
                builder.WithLanguagesLoader(languages).WithLanguage();
            });
            // The post-build action sees the loader swapped in by the pre-build action.
            builder.RegisterPostBuildAction(e => order.Add(e.Translator.LanguagesLoader == languages ? "post" : "post without loader"));

            var translator = builder.Build().StoreInstance();

            Assert.Equal(new[] { "pre", "post" }, order);
            Assert.Same(translator, Translator.Instance);
            Assert.IsType<JsonLanguagesLoader>(Translator.Builder.WithLanguagesLoader<JsonLanguagesLoader>().Build().LanguagesLoader);
            var culture = CultureInfo.CurrentUICulture;
            try
            {
                // The UI culture is read when languages load, not at Build.
                CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
                await translator.LoadLanguagesAsync();
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
            Assert.Equal("de-DE", translator.Language.Iso);
        }

        [Fact]
        public async Task CreateLanguageAndTranslation_GoThroughTheLoaders()
        {
            using var folder = new TempFolder();
            var translator = Build(folder, b => b.WithLanguage("en-US"));
            await translator.LoadLanguagesAsync();
            ILanguage created = null;
            translator.LanguageCreated += (_, e) => created = e.Language;
            ITranslation createdTranslation = null;
            ((Translator)translator).TranslationCreated += (_, e) => createdTranslation = e.Translation;

            var italian = new Language("Italiano", "it-IT");
            await translator.CreateLanguageAsync(italian);
            var translation = new Translation(translator.Languages[0], "menu.file.close", "Close");
            await translator.CreateTranslationAsync(translation);

            Assert.Same(italian, created);
            Assert.Contains(italian, translator.Languages);
            Assert.True(File.Exists(folder.File("it-IT_Italiano.json")));
            Assert.Same(translation, createdTranslation);
            // A created translation is immediately available in the current language.
            Assert.Equal("Close", translator.Translate("menu.file.close").Value);
        }

        [Fact]
        public void LanguageItem_NotifiesOnlyOnAChange_AndShowsTheName()
        {
            var item = new DefaultLanguageItemViewModel(new Language("English", "en-US"));
            var changes = new List<string>();
            item.PropertyChanged += (_, e) => changes.Add(e.PropertyName);

            item.IsSelected = true;
            item.IsSelected = true;
            item.IsSelected = false;

            // Setting the same value twice raises only once.
            Assert.Equal(new[] { "IsSelected", "IsSelected" }, changes);
            Assert.Equal("English", item.ToString());
        }

        [Fact]
        public void TranslationTable_RefusesDuplicates_AndClonesItsTranslations()
        {
            var table = new TranslationTable(new Language("English", "en-US")).AddTranslation("a", "1");

            Assert.Equal("a", Assert.Throws<DuplicateTranslationException>(() => table.AddTranslation("a")).Key);
            Assert.Null(table["missing"]);

            // The clone copies translations, keys and language, so changes to it leave the
            // original untouched.
            var clone = (ITranslationTable)table.Clone();
            clone["a"].Value = "changed";
            clone.AddTranslation("b");
            clone.Language.Iso = "de-DE";

            Assert.Equal("1", table["a"].Value);
            Assert.Equal(new[] { "a" }, table.Keys);
            Assert.Equal("en-US", table.Language.Iso);
            Assert.Equal("changed", clone.Translations["a"].Value);
            Assert.True(clone.Translations.ContainsKey("b"));
        }
    }
}
