/*
 * Ties an in-memory Ini to a file path and a text encoding, adding load and save on top of the
 * parsing and formatting inherited from Ini. Loading reads the whole file as text and passes it to
 * the inherited Load(string), and saving writes ToString() over the file. A missing file is
 * tolerated unless strict is set, which leaves an empty or unchanged object that a later Save
 * writes out. The With and section helpers hide the base versions to return IIniFile.
 */
using garlenex.Ini.Contracts;
using garlenex.Ini.Utils;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace garlenex.Ini.Models
{
    public class IniFile : Ini, IIniFile
    {
        /// <summary>
        /// This is the default path for the constructor, both LoadAsync forms, FromFileAsync and
        /// ToFile. Being relative, it resolves against the process's current directory.
        /// </summary>
        public const string DefaultConfigFileName = "settings.ini";
        
        private static IniFile _current;
        public static IIniFile New => new IniFile();
        public static IniFile Current
        {
            // The first read creates a default IniFile and caches it in _current. Assigning null
            // clears the cache, so the next read creates a fresh instance.
            get => _current ?? (_current  = new IniFile());
            set
            {
                if (_current == value) return;
                _current = value;
            }
        }
        
        public string FilePath {get; set;}
        public Encoding Encoding { get; set; }
        
        /// <summary>
        /// A null encoding becomes UTF-8 here, while a null lineTerminator is forwarded unchanged
        /// to the Ini constructor.
        /// </summary>
        public IniFile(
            string filePath = DefaultConfigFileName,
            Encoding encoding = null,
            string lineTerminator = null
        )
            : base(lineTerminator)
        {
            FilePath = filePath;
            Encoding = encoding ?? Encoding.UTF8;
        }

        public IIniFile WithFilePath(string filePath)
        {
            FilePath = filePath;
            return this;
        }
        
        public IIniFile WithEncoding(Encoding encoding)
        {
            Encoding = encoding;
            return this;
        }

        public IIniFile WithLineTerminator(string lineTerminator)
        {
            LineTerminator = lineTerminator;
            return this;
        }

        /// <summary>
        /// This is an alias for the static LoadAsync. The named arguments select the static
        /// overload over the instance LoadAsync(bool).
        /// </summary>
        public static Task<IIniFile> FromFileAsync(
            string filePath = DefaultConfigFileName,
            bool strict = false,
            Encoding encoding = null,
            string lineTerminator = null
        ) => LoadAsync(
            filePath: filePath,
            strict: strict,
            encoding: encoding,
            lineTerminator: lineTerminator
        );

        public static async Task<IIniFile> LoadAsync(
            string filePath = DefaultConfigFileName,
            bool strict = false,
            Encoding encoding = null,
            string lineTerminator = null
        )
        {
            // Unlike the constructor, this path replaces a null terminator with
            // Environment.NewLine before anything is built.
            if (encoding == null) encoding = Encoding.UTF8;
            if (lineTerminator == null) lineTerminator = Environment.NewLine;
            
            try
            {
                var fileContents = await FileUtils.ReadAllTextAsync(filePath, encoding).ConfigureAwait(false);
                // Path, encoding and terminator are set before parsing, and the IIni cast reaches
                // Load(string). Casting its result back to IIniFile succeeds only if that Load
                // returns the file object.
                return (IIniFile)((IIni) New.WithFilePath(filePath).WithEncoding(encoding).WithLineTerminator(lineTerminator))
                    .Load(fileContents);
            }
            catch (FileNotFoundException)
            {
                // Only a missing file is forgiven, giving an empty IniFile with the requested
                // settings that a later Save can create. A missing directory raises
                // DirectoryNotFoundException, which is not caught.
                if (!strict) return new IniFile(filePath,encoding,lineTerminator);
                throw;
            }
        }
        
        /// <summary>
        /// Parses FilePath into this object. When the file is missing and strict is false, the
        /// object is returned with its existing sections untouched.
        /// </summary>
        public IIniFile Load(bool strict = false)
        {
            try
            {
                var fileContents = File.ReadAllText(FilePath, Encoding);
                return Load(fileContents);
            }
            catch (FileNotFoundException)
            {
                if (!strict) return this;
                throw;
            }
        }

        public new IIniFile Load(string text) => (IIniFile)base.Load(text);

        /// <summary>
        /// The parse result is discarded and this is returned, so the caller gets the same instance
        /// either way.
        /// </summary>
        public async Task<IIniFile> LoadAsync(bool strict = false)
        {
            try
            {
                var fileContents = await FileUtils.ReadAllTextAsync(FilePath, Encoding).ConfigureAwait(false);
                Load(fileContents);
                return this;
            }
            catch (FileNotFoundException)
            {
                if (!strict) return this;
                throw;
            }
        }

        /// <summary>
        /// File.WriteAllText replaces the whole file with the formatted text, creating the file if
        /// it does not exist.
        /// </summary>
        public void Save()
        {
            var fileContents = ToString();
#pragma warning disable CA1062 // Validate arguments of public methods
            File.WriteAllText(FilePath, fileContents, Encoding);
#pragma warning restore CA1062 // Validate arguments of public methods
        }

        public async Task SaveAsync()
        {
            var fileContents = ToString();
            await FileUtils.WriteAllTextAsync(FilePath, fileContents, Encoding).ConfigureAwait(false);
        }

        /// <summary>
        /// This forwards to the Ini helper and casts the IIni it returns, and the cast holds only
        /// if the base returns this object. The three helpers below work the same way.
        /// </summary>
        public new IIniFile WithLoginSection(
            string sectionName = LoginSection.DefaultSectionName,
            string userKey = LoginSection.DefaultUserKey,
            string passwordKey = LoginSection.DefaultPasswordKey,
            Encryption.IEncryptor passwordEncryptor = null
        )
        {
            return (IIniFile)base.WithLoginSection(sectionName, userKey, passwordKey, passwordEncryptor);
        }
        
        public new IIniFile WithDatabaseSection(
            string sectionName = "Database",
            string hostKey = "Host",
            string portKey = "Port",
            string databaseKey = "Name",
            string userKey = "User",
            string passwordKey = "Password",
            Encryption.IEncryptor passwordEncryptor = null
        )
        {
            return (IIniFile) base.WithDatabaseSection(sectionName, hostKey, portKey, databaseKey,
                userKey, passwordKey, passwordEncryptor);
        } 
        
        public new IIniFile WithFtpSection(
            string sectionName = "Ftp",
            string hostKey = "Host",
            string portKey = "Port",
            string pathKey = "Path",
            string userKey = "User",
            string passwordKey = "Password",
            Encryption.IEncryptor passwordEncryptor = null
        )
        {
            return (IIniFile) base.WithFtpSection(sectionName, hostKey, portKey, pathKey, userKey,
                passwordKey, passwordEncryptor);
        }
        
        public new IIniFile WithMailSection(
            string sectionName = MailSection.DefaultSectionName,
            string hostKey = MailSection.DefaultHostKey,
            string portKey = MailSection.DefaultPortKey,
            string userKey = MailSection.DefaultUserKey,
            string passwordKey = MailSection.DefaultPasswordKey,
            string senderKey = MailSection.DefaultSenderKey,
            string useSslKey = MailSection.DefaultUseSslKey,
            Encryption.IEncryptor passwordEncryptor = null
        )
        {
            return (IIniFile) base.WithMailSection(sectionName, hostKey, portKey, userKey,
                passwordKey, senderKey, useSslKey, passwordEncryptor);
        }
    }
}
