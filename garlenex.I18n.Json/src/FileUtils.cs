/*
 * Async helpers that read or write a whole text file through a stream, using UTF-8 when no
 * encoding is given; the JSON loaders use the write and read-all methods to save and load their
 * files.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace garlenex.I18n.Json
{
    public static class FileUtils
    {
        public static async Task WriteAllTextAsync(string filePath, string text, Encoding? encoding = null)
        {
            encoding ??= Encoding.UTF8;

            // FileMode.Create truncates an existing file or creates a new one, so the text
            // replaces all earlier contents.
            using var file = File.Open(filePath, FileMode.Create);
            using var streamWriter = new StreamWriter(file, encoding);
            await streamWriter.WriteAsync(text).ConfigureAwait(false);

            await streamWriter.FlushAsync().ConfigureAwait(false);
        }

        public static async Task<IList<string>> ReadAllLinesAsync(string filePath, Encoding? encoding = null)
        {
            encoding ??= Encoding.UTF8;

            // FileMode.Open throws if the file does not exist.
            using var file = File.Open(filePath, FileMode.Open);
            using var streamReader = new StreamReader(file, encoding);
            var lines = new List<string>();
            string? line;

            // ReadLineAsync returns null only at the end of the stream, which ends the loop; an
            // empty file gives an empty list.
            while ((line = await streamReader.ReadLineAsync().ConfigureAwait(false)) != null)
                lines.Add(line);

            return lines;
        }

        public static async Task AppendAllTextAsync(string filePath, string text, Encoding? encoding = null)
        {
            encoding ??= Encoding.UTF8;

            // Passing true for append creates the file when it is missing and otherwise writes
            // after its existing contents.
            using var streamWriter = new StreamWriter(filePath, true, encoding);
            await streamWriter.WriteAsync(text).ConfigureAwait(false);

            await streamWriter.FlushAsync().ConfigureAwait(false);
        }

        public static async Task<string> ReadAllTextAsync(string filePath, Encoding? encoding = null)
        {
            encoding ??= Encoding.UTF8;

            using var file = File.Open(filePath, FileMode.Open);
            using var streamReader = new StreamReader(file, encoding);
            return await streamReader.ReadToEndAsync().ConfigureAwait(false);
        }
    }
}
