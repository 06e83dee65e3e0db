using System;
using System.IO;
using garlenex.Encryption;
using garlenex.I18n.Json;

namespace Libraries.Tests
{
    /// <summary>
    /// A fresh temporary folder of the test's own, deleted with everything in it on dispose.
    /// </summary>
    public sealed class TempFolder : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());

        public TempFolder() => Directory.CreateDirectory(Path);

        public string File(string name) => System.IO.Path.Combine(Path, name);

        public void Dispose() => Directory.Delete(Path, true);
    }

    /// <summary>
    /// The tests' own encryptor: wraps a value in its tag, so the output shows which one ran.
    /// </summary>
    public sealed class TagEncryptor : IEncryptor
    {
        private readonly string _tag;

        public TagEncryptor(string tag) => _tag = tag;

        public string Encode(string value) => $"{_tag}({value})";
    }

    /// <summary>
    /// The JSON loaders pointed at a copy of the tests' i18n/json data in a folder of the test's own.
    /// </summary>
    public static class I18nData
    {
        public static (JsonLanguagesLoader Languages, JsonTranslationTableLoader Tables) CopyInto(TempFolder folder)
        {
            foreach (var file in Directory.GetFiles(System.IO.Path.Combine(AppContext.BaseDirectory, "i18n", "json")))
                System.IO.File.Copy(file, folder.File(System.IO.Path.GetFileName(file)));

            var directory = new DirectoryInfo(folder.Path);
            return (new JsonLanguagesLoader { Directory = directory }, new JsonTranslationTableLoader { Directory = directory });
        }
    }
}
