using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using garlenex.I18n.Exceptions;
using garlenex.I18n.Models;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// xUnit runs tests of one collection one after another. Both classes in it copy from the same
    /// source folder.
    /// </summary>
    [Collection("Reads the output folder's i18n/json")]
    public class JsonLoaderTests
    {
        [Fact]
        public async Task Languages_AreLoadedAndCreated_InLanguagesJson()
        {
            using var folder = new TempFolder();
            var (loader, _) = I18nData.CopyInto(folder);

            // A new language is appended to the list and gets an empty "{}" file named
            // iso_name.json.
            await loader.CreateLanguageAsync(new Language("Italiano", "it-IT"));

            var languages = await loader.LoadLanguagesAsync();
            Assert.Equal(new[] { "English", "Deutsch", "French", "Italiano" }, languages.Select(x => x.Name));
            Assert.Equal("{}", File.ReadAllText(folder.File("it-IT_Italiano.json")));
            // Duplicates are found by Iso alone; the differing name does not matter, and the count
            // stays 4.
            var duplicate = await Assert.ThrowsAsync<DuplicateLanguageException>(() => loader.CreateLanguageAsync(new Language("Other", "en-US")));
            Assert.Equal("en-US", duplicate.Language.Iso);
            Assert.Equal(4, (await loader.LoadLanguagesAsync()).Count);
        }

        [Fact]
        public async Task Tables_AreFlattenedToDottedKeys_AndWrittenBackNested()
        {
            using var folder = new TempFolder();
            var (_, loader) = I18nData.CopyInto(folder);

            var table = (await loader.LoadTranslationTablesAsync("en-US")).Single();
            Assert.Equal(("en-US", "English"), (table.Language.Iso, table.Language.Name));
            // Nested JSON objects become dotted keys, in file order.
            Assert.Equal(new[] { "greeting", "menu.file.open", "menu.edit.copy" }, table.Keys);
            Assert.Equal("Open", table["menu.file.open"].Value);

            // The dotted key is written back nested under the existing "menu"/"file" objects.
            // Sibling values are kept.
            await loader.CreateTranslationAsync(new Translation(new Language("English", "en-US"), "menu.file.close", "Close"));

            using var json = JsonDocument.Parse(File.ReadAllText(folder.File("en-US_English.json")));
            var file = json.RootElement.GetProperty("menu").GetProperty("file");
            Assert.Equal(("Open", "Close"), (file.GetProperty("open").GetString(), file.GetProperty("close").GetString()));
            Assert.Equal("Hello", json.RootElement.GetProperty("greeting").GetString());
            Assert.Equal("Close", (await loader.LoadTranslationTablesAsync("en-US")).Single()["menu.file.close"].Value);
        }

        [Fact]
        public async Task Tables_OnlyTheAskedForIsosAndOnlyHyphenatedFileNames()
        {
            using var folder = new TempFolder();
            var (_, loader) = I18nData.CopyInto(folder);

            // An Iso without a table, such as "xx", is skipped silently. Result order is not
            // fixed, hence the sort.
            Assert.Equal(new[] { "de-DE", "en-US" }, (await loader.LoadTranslationTablesAsync("en-US", "de-DE", "xx")).Select(x => x.Language.Iso).OrderBy(x => x));
            Assert.Empty(await loader.LoadTranslationTablesAsync("xx"));
            Assert.Empty(await loader.LoadTranslationTablesAsync());
        }

        [Fact]
        public async Task CreateTranslation_RefusesAKnownKeyAndAMissingTable()
        {
            using var folder = new TempFolder();
            var (_, loader) = I18nData.CopyInto(folder);

            var duplicate = await Assert.ThrowsAsync<DuplicateTranslationException>(
                () => loader.CreateTranslationAsync(new Translation(new Language("English", "en-US"), "menu.file.open", "x")));
            Assert.Equal("menu.file.open", duplicate.Key);
            // fr-FR is a listed language but has no table file.
            var missing = await Assert.ThrowsAsync<TranslationTableNotAvailableException>(
                () => loader.CreateTranslationAsync(new Translation(new Language("French", "fr-FR"), "greeting", "Bonjour")));
            Assert.Equal("fr-FR", missing.Language.Iso);
        }
    }
}
