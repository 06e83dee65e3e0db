using System;
using System.IO;
using garlenex.Encryption;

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
}
