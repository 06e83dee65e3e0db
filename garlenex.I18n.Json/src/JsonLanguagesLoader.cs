/*
 * Keeps the language list in languages.json under Directory and creates an empty translation file
 * for each language added. CreateLanguageAsync reads the list through LoadLanguagesAsync, rejects
 * a repeated ISO code, appends a clone, rewrites the whole list and then writes the new file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using garlenex.I18n.Contracts;
using garlenex.I18n.Exceptions;
using garlenex.I18n.Models;

namespace garlenex.I18n.Json
{
    public class JsonLanguagesLoader : ILanguagesLoader
    {
        public DirectoryInfo Directory { get; set; }

        public JsonLanguagesLoader()
        {
            // The default path is relative to the process working directory, and this constructor
            // does not create it.
            Directory = new DirectoryInfo(Path.Combine(".", "i18n", "json"));
        }

        public async Task CreateLanguageAsync(ILanguage language)
        {
            var languages = await LoadLanguagesAsync().ConfigureAwait(false);
            // SingleOrDefault also throws if the stored list already holds two entries with this
            // ISO code.
            var existingLanguage = languages.SingleOrDefault(x => x.Iso == language.Iso);

            if (existingLanguage != null)
                throw new DuplicateLanguageException(language);

            var languageCopy = (ILanguage)language.Clone();
            languages.Add(languageCopy);
            // The list is written before the translation file, so if the second write fails the
            // language stays listed without its file.
            await WriteLanguagesAsync(languages).ConfigureAwait(false);
            await CreateLanguageTranslationFileAsync(languageCopy).ConfigureAwait(false);
        }

        private async Task WriteLanguagesAsync(List<ILanguage> languages)
        {
            var json = JsonSerializer.Serialize(languages);
            var filePath = Path.Combine(Directory.FullName, "languages.json");
            await FileUtils.WriteAllTextAsync(filePath, json, Encoding.UTF8).ConfigureAwait(false);
        }

        private async Task CreateLanguageTranslationFileAsync(ILanguage language)
        {
            // Serializing a bare object gives "{}", an empty table the translation loader can
            // parse.
            var json = JsonSerializer.Serialize(new object());
            var fileName = $"{language.Iso}_{language.Name}.json";
            var filePath = Path.Combine(Directory.FullName, fileName);
            await FileUtils.WriteAllTextAsync(filePath, json, Encoding.UTF8).ConfigureAwait(false);
        }

        public async Task<List<ILanguage>> LoadLanguagesAsync()
        {
            var filePath = Path.Combine(Directory.FullName, "languages.json");
            // A missing languages.json makes File.Open throw here instead of giving an empty list.
            var fileContents = await FileUtils.ReadAllTextAsync(filePath).ConfigureAwait(false);
            JsonSerializerOptions serializerOptions = new()
            {
                PropertyNameCaseInsensitive = true
            };
            // The list is deserialized as the concrete Language type because interface instances
            // cannot be created, and property names match in any casing.
            var languages = JsonSerializer.Deserialize<List<Language>>(fileContents, serializerOptions);

            // A file holding JSON null deserializes to null and is turned into an empty list.
            if (languages == null)
                return new List<ILanguage>();

            return new List<ILanguage>(languages);
        }
    }
}
