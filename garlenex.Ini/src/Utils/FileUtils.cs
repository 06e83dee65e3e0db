/*
 * Async text-file helpers that use UTF-8 whenever no encoding is passed. Writing replaces the
 * file, appending adds to its end, and reading returns the whole text or a list of lines. Each
 * stream is disposed before the returned task completes.
 */
namespace garlenex.Ini.Utils
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Threading.Tasks;

    public static class FileUtils
    {
        public static async Task WriteAllTextAsync(string filePath, string text, Encoding encoding = null)
        {
            encoding = encoding ?? Encoding.UTF8;

            // FileMode.Create truncates an existing file, so its earlier contents are lost.
            using (var fs = File.Open(filePath, FileMode.Create))
            using (var sw = new StreamWriter(fs, encoding))
            {
                // ConfigureAwait(false) lets the continuation run without the caller's
                // synchronization context.
                await sw.WriteAsync(text).ConfigureAwait(false);
                await sw.FlushAsync().ConfigureAwait(false);
            }
        }

        public static async Task<IList<string>> ReadAllLinesAsync(string filePath, Encoding encoding = null)
        {
            encoding = encoding ?? Encoding.UTF8;

            // FileMode.Open throws if the file is missing instead of creating it.
            using (var fs = File.Open(filePath, FileMode.Open))
            using (var sr = new StreamReader(fs, encoding))
            {
                var lines = new List<string>();
                string readLine;
                // ReadLineAsync returns null only at the end of the stream, so an empty file
                // yields an empty list.
                while ((readLine = await sr.ReadLineAsync().ConfigureAwait(false)) != null)
                {
                    lines.Add(readLine);
                }
                return lines;
            }
        }

        public static async Task AppendAllTextAsync(string filePath, string text, Encoding encoding = null)
        {
            encoding = encoding ?? Encoding.UTF8;

            // The true argument appends, creating the file if it does not exist.
            using (var sw = new StreamWriter(filePath, true, encoding))
            {
                await sw.WriteAsync(text).ConfigureAwait(false);
                await sw.FlushAsync().ConfigureAwait(false);
            }
        }

        public static async Task<string> ReadAllTextAsync(string filePath, Encoding encoding = null)
        {
            encoding = encoding ?? Encoding.UTF8;

            using (var fs = File.Open(filePath, FileMode.Open))
            using (var sr = new StreamReader(fs, encoding))
            {
                var text = await sr.ReadToEndAsync().ConfigureAwait(false);
                return text;
            }
        }
    }
}
