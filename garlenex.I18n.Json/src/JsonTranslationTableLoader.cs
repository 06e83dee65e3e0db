/*
 * Loads and updates per-language translation tables stored as nested JSON files named
 * "{Iso}_{Name}.json". LoadTranslationTablesAsync parses each matching file into a flat table
 * keyed by dotted JSON paths. CreateTranslationAsync adds one key to a loaded table and rewrites
 * the whole file through TranslationTableToJsonConverter, which rebuilds the nesting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using garlenex.I18n.Contracts;
using garlenex.I18n.Exceptions;
using garlenex.I18n.Models;

namespace garlenex.I18n.Json
{
    public class JsonTranslationTableLoader :
        ITranslationTableLoader
    {
        public DirectoryInfo Directory { get; set; }

        public JsonTranslationTableLoader()
        {
            Directory = new DirectoryInfo(Path.Combine(".", "i18n", "json"));
            // Only the default directory is created; assigning Directory later does not create the
            // new folder.
            EnsureTranslationsFolder();
        }

        private void EnsureTranslationsFolder()
        {
            if (!Directory.Exists)
                Directory.Create();
        }

        public async Task CreateTranslationAsync(ITranslation translation)
        {
            var translationTables = await LoadTranslationTablesAsync(translation.Language.Iso).ConfigureAwait(false);
            // Only the first table for the ISO code is used; it is null when no file matched.
            var translationTable = translationTables.FirstOrDefault();

            if (translationTable == null)
                throw new TranslationTableNotAvailableException(translation.Language);

            // Keys are flattened dotted paths, so "menu.open" matches a nested menu/open entry in
            // the file.
            var translationExists = translationTable.Keys.Contains(translation.Key);

            if (translationExists)
                throw new DuplicateTranslationException(translation.Key);

            translationTable.AddTranslation(translation.Key, translation.Value);
            await WriteTranslationTableAsync(translationTable).ConfigureAwait(false);
        }

        private async Task WriteTranslationTableAsync(ITranslationTable translationTable)
        {
            var converter = new TranslationTableToJsonConverter();
            var json = converter.Convert(translationTable);
            var filePath = Path.Combine(Directory.FullName, translationTable.Language.Iso + "_" + translationTable.Language.Name + ".json");

            await FileUtils.WriteAllTextAsync(filePath, json, Encoding.UTF8).ConfigureAwait(false);
        }

        public async Task<List<ITranslationTable>> LoadTranslationTablesAsync(params string[] isoCodes)
        {
            var translationTables = new List<ITranslationTable>();
            // The pattern only picks names with a hyphen before an underscore, such as
            // "en-US_English.json".
            var tableFiles = Directory.GetFiles("*-*_*.json");
            var tableFileLanguages = tableFiles.Select(x =>
            {
                var fileName = Path.GetFileNameWithoutExtension(x.Name);
                // For "en-US_English" the split gives ["en-US", "English"]: the first part is
                // taken as the ISO code and the last as the name, and the file path is later
                // rebuilt from these two.
                var fileNameComponents = fileName.Split('_');
                var languageNameFile = fileNameComponents.LastOrDefault()!;
                var languageIsoFile = fileNameComponents.FirstOrDefault()!;
                return new Language(languageNameFile, languageIsoFile);
            });
            // When no ISO codes are passed, no file matches and an empty list is returned.
            var tableFileLanguagesToLoad = tableFileLanguages.Where(x => isoCodes.Contains(x.Iso));

            foreach (var language in tableFileLanguagesToLoad)
            {
                var translationTableFilePath = Path.Combine(Directory.FullName, language.Iso + "_" + language.Name + ".json");
                var fileContents = await FileUtils.ReadAllTextAsync(translationTableFilePath).ConfigureAwait(false);
                var translationTable = new TranslationTable(language);
                ProcessFileContentsToTranslations(fileContents, translationTable);

                translationTables.Add(translationTable);
            }

            return translationTables;
        }

        private void ProcessFileContentsToTranslations(string fileContents, ITranslationTable table)
        {
            // JObject.Parse throws if the contents are not a JSON object; an empty object "{}"
            // adds no translations.
            ProcessFileContentsRecursively(table, JObject.Parse(fileContents));
        }

        private void ProcessFileContentsRecursively(ITranslationTable table, JToken token)
        {
            foreach (var child in token.Children())
            {
                // Objects and properties are descended into, and a leaf value ends the recursion.
                // For {"menu":{"open":"Open"}}, the leaf "Open" sits inside the property at path
                // "menu.open", which gives key "menu.open" with value "Open".
                if (child.HasValues)
                    ProcessFileContentsRecursively(table, child);
                else
                {
                    // Turns bracket quoting in JSON paths into dots, e.g. "menu['file.open']"
                    // becomes "menu.file.open".
                    var key = token.Path.Replace("['", ".").Replace("']", "").TrimStart('.');
                    var value = token.Value<JProperty>()!.Value.ToString();

                    table.AddTranslation(key, value);
                }
            }
        }
    }
}
