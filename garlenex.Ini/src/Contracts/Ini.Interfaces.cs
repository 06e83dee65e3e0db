using System.Text;
using System.Threading.Tasks;
using garlenex.Ini.Utils;
using garlenex.Ini.Models;
using garlenex.Ini.InterfaceHelpers.Ini;
using garlenex.Ini.Exceptions;

namespace garlenex.Ini.Contracts
{
    /// <summary>
    /// A whole document as a set of uniquely named sections. Typed getters and setters take the
    /// section name first, then the key. Every method that returns IIni returns the instance
    /// itself, so calls chain. Each AddSection pair differs only by an optional delegate. Under C#
    /// overload resolution, a call without the delegate binds to the overload that has no optional
    /// parameter, so both overloads of a pair must behave the same when the delegate is null. The
    /// Try methods exist so a duplicate or missing name can be handled without catching
    /// DuplicateSectionException or SectionNotFoundException. The With*Section methods add
    /// ready-made typed sections. Each optional encryptor is attached to that section's password
    /// entry alone.
    /// </summary>
    public interface IIni : 
        IStringGetterSetter,
        IBoolGetterSetter,
        IByteGetterSetter,
        IShortGetterSetter,
        IIntGetterSetter,
        ILongGetterSetter,
        IFloatGetterSetter, 
        IDoubleGetterSetter,
        IDecimalGetterSetter,
        IDateTimeGetterSetter,
        IOptionallyEncryptorAware,
        System.ICloneable,
        System.Collections.Generic.IEnumerable<ISection>
    {
        /// <summary>
        /// The line terminator will be the suffix of every entry.
        /// </summary>
        /// <value>The line terminator.</value>
        string LineTerminator { get; set; }
        /// <summary>
        /// All the sections names.
        /// </summary>
        /// <value>All the sections names.</value>
        System.Collections.Generic.IEnumerable<string> SectionNames { get; }
        /// <summary>
        /// All the sections.
        /// </summary>
        /// <value>All the sections.</value>
        System.Collections.Generic.IEnumerable<ISection> Sections { get; }
        /// <summary>
        /// Indexer by section name.
        /// </summary>
        /// <value>The item.</value>
        /// <param name="key">The Ini part name.</param>
        ISection this[string key] { get; }
        /// <summary>
        /// Withes the line terminator.
        /// </summary>
        /// <returns>The <see cref="IIni"/> itself (fluent API).</returns>
        /// <param name="lineTerminator">The line terminator.</param>
        IIni WithLineTerminator(string lineTerminator);
        /// <summary>
        /// Gets a value indicating whether this Ini contains a section of the specified name.
        /// </summary>
        /// <param name="name">The section name</param>
        bool HasSection(string name);
        /// <summary>
        /// Gets a value indicating whether this Ini contains an entry in a section for a specified key.
        /// </summary>
        /// <param name="section">The section name.</param>
        /// <param name="key">The entry key.</param>
        bool HasEntry(string section, string key);
        /// <summary>
        /// Adds a new section given its name
        /// </summary>
        /// <param name="name">The section name.</param>
        /// <exception cref="DuplicateSectionException"></exception>
        /// <returns><see cref="IIni"/> (Fluent API)</returns>
        IIni AddSection(string name);
        /// <summary>
        /// Adds a new section given its name
        /// </summary>
        /// <param name="name">The section name.</param>
        /// <param name="registerEntriesFn">An action to register entries</param>
        /// <exception cref="DuplicateSectionException"></exception>
        /// <returns><see cref="IIni"/> (Fluent API)</returns>
        IIni AddSection(string name, System.Action<ISection> registerEntriesFn = null);
        /// <summary>
        /// Adds a new Section
        /// </summary>
        /// <param name="section">Section.</param>
        /// <exception cref="DuplicateSectionException"></exception>
        /// <returns><see cref="IIni"/> (Fluent API)</returns>
        IIni AddSection(ISection section);
        /// <summary>
        /// Adds a new Section
        /// </summary>
        /// <param name="section">Section.</param>
        /// <param name="registerEntriesFn">An action to register entries</param>
        /// <exception cref="DuplicateSectionException"></exception>
        /// <returns><see cref="IIni"/> (Fluent API)</returns>
        IIni AddSection(ISection section, System.Action<ISection> registerEntriesFn = null);
        /// <summary>
        /// Tries to add a new section
        /// </summary>
        /// <param name="name">The section name.</param>
        /// <returns><c>true</c>, if add section was successful, <c>false</c> if the key already exists. <see cref="Ini.HasSection"/></returns>
        bool TryAddSection(string name);
        /// <summary>
        /// Tries to add a new section
        /// </summary>
        /// <param name="section">The section contents</param>
        /// <returns><c>true</c>, if add section was successful, <c>false</c> if the key already exists. <see cref="Ini.HasSection"/></returns>
        bool TryAddSection(ISection section);
        /// <summary>
        /// Gets a section given its name
        /// </summary>
        /// <param name="name">The section name</param>
        /// <exception cref="SectionNotFoundException"></exception>
        ISection GetSection(string name);
        /// <summary>
        /// Tries to get a section.
        /// </summary>
        /// <param name="name">The section name.</param>
        /// <param name="section">The section contents.</param>
        /// <returns><c>true</c>, if get a section successful, <c>false</c> otherwise.</returns>
        bool TryGetSection(string name, out ISection section);
        /// <summary>
        /// Removes a section given its name
        /// </summary>
        /// <param name="name">The section name.</param>
        /// <exception cref="SectionNotFoundException"></exception>
        void RemoveSection(string name);
        /// <summary>
        /// Tries to remove a section given its name
        /// </summary>
        /// <param name="name">The section name.</param>
        /// <returns><c>true</c>, if remove, <c>false</c> if the entry has not been found.</returns>
        bool TryRemoveSection(string name);
        /// <summary>
        /// Transform this Ini object into an IniFile object
        /// </summary>
        /// <param name="filePath">Ini file path.</param>
        IIniFile ToFile(string filePath = IniFile.DefaultConfigFileName);
        /// <summary>
        /// Loads ini text
        /// </summary>
        /// <param name="text">Ini text.</param>
        IIni Load(string text);
        /// <summary>
        /// Adds a login section to the Ini object
        /// </summary>
        /// <param name="sectionName">Section name.</param>
        /// <param name="userKey">User entry key.</param>
        /// <param name="passwordKey">Password entry key.</param>
        /// <returns> <see cref="IIni"/> (Fluent API)</returns>
        IIni WithLoginSection(
            string sectionName = LoginSection.DefaultSectionName,
            string userKey = LoginSection.DefaultUserKey,
            string passwordKey = LoginSection.DefaultPasswordKey,
            Encryption.IEncryptor passwordEncryptor = null
        );
        /// <summary>
        /// Adds a database section to the Ini object
        /// </summary>
        /// <param name="sectionName">Section name.</param>
        /// <param name="hostKey">Host entry key.</param>
        /// <param name="portKey">Port entry key.</param>
        /// <param name="databaseKey">Database entry key.</param>
        /// <param name="userKey">User entry key.</param>
        /// <param name="passwordKey">Password entry key.</param>
        /// <returns> <see cref="IIni"/> (Fluent API)</returns>
        IIni WithDatabaseSection(
            string sectionName = "Database",
            string hostKey = "Host",
            string portKey = "Port",
            string databaseKey = "Name",
            string userKey = "User",
            string passwordKey = "Password",
            Encryption.IEncryptor passwordEncryptor = null
        );
        /// <summary>
        /// Adds an FTP section to the Ini object
        /// </summary>
        /// <param name="sectionName">Section name.</param>
        /// <param name="hostKey">Host entry key.</param>
        /// <param name="portKey">Port entry key.</param>
        /// <param name="pathKey">Path entry key.</param>
        /// <param name="userKey">User entry key.</param>
        /// <param name="passwordKey">Password entry key.</param>
        /// <returns> <see cref="IIni"/> (Fluent API)</returns>
        IIni WithFtpSection(
            string sectionName = "Ftp",
            string hostKey = "Host",
            string portKey = "Port",
            string pathKey = "Path",
            string userKey = "User",
            string passwordKey = "Password",
            Encryption.IEncryptor passwordEncryptor = null
        );
        /// <summary>
        /// Adds a mail section to the Ini object
        /// </summary>
        /// <param name="sectionName">Section name.</param>
        /// <param name="hostKey">Host entry key.</param>
        /// <param name="portKey">Port entry key.</param>
        /// <param name="userKey">User entry key.</param>
        /// <param name="passwordKey">Password entry key.</param>
        /// <param name="senderKey">Sender entry key.</param>
        /// <param name="useSslKey">Use SSL entry key.</param>
        /// <returns> <see cref="IIni"/> (Fluent API)</returns>
        IIni WithMailSection(
            string sectionName = MailSection.DefaultSectionName,
            string hostKey = MailSection.DefaultHostKey,
            string portKey = MailSection.DefaultPortKey,
            string userKey = MailSection.DefaultUserKey,
            string passwordKey = MailSection.DefaultPasswordKey,
            string senderKey = MailSection.DefaultSenderKey,
            string useSslKey = MailSection.DefaultUseSslKey,
            Encryption.IEncryptor passwordEncryptor = null
        );
    }
    
    /// <summary>
    /// An Ini that knows where it lives on disk. The With* methods and WithLineTerminator are
    /// re-declared with new only to return IIniFile, so chains started on a file never lose
    /// FilePath, Encoding, Load or Save. Load() with no argument binds to Load(bool), which reads
    /// FilePath. Load(string), inherited from IIni, parses text that is already in memory. With
    /// strict false, a missing file leaves the instance as it was instead of failing, which suits
    /// first runs before any file exists. Save writes the full text back, so the file holds exactly
    /// what the sections contain at that moment.
    /// </summary>
    public interface IIniFile : IIni
    {
        /// <summary>
        /// The file path.
        /// </summary>
        /// <value>Path to an ini file</value>
        string FilePath { get; set; }
        /// <summary>
        /// The file encoding.
        /// </summary>
        /// <value>File encoding</value>
        System.Text.Encoding Encoding { get; set; }
        /// <summary>
        /// Adds a login section to the Ini object
        /// </summary>
        /// <param name="sectionName">Section name.</param>
        /// <param name="userKey">User entry key.</param>
        /// <param name="passwordKey">Password entry key.</param>
        /// <returns><see cref="IIniFile"/> (Fluent API)</returns>
        new IIniFile WithLoginSection(
            string sectionName = LoginSection.DefaultSectionName,
            string userKey = LoginSection.DefaultUserKey,
            string passwordKey = LoginSection.DefaultPasswordKey,
            Encryption.IEncryptor passwordEncryptor = null
        );
        /// <summary>
        /// Adds a database section to the Ini object
        /// </summary>
        /// <param name="sectionName">Section name.</param>
        /// <param name="hostKey">Host entry key.</param>
        /// <param name="portKey">Port entry key.</param>
        /// <param name="databaseKey">Database entry key.</param>
        /// <param name="userKey">User entry key.</param>
        /// <param name="passwordKey">Password entry key.</param>
        /// <returns><see cref="IIniFile"/> (Fluent API)</returns>
        new IIniFile WithDatabaseSection(
            string sectionName = "Database",
            string hostKey = "Host",
            string portKey = "Port",
            string databaseKey = "Name",
            string userKey = "User",
            string passwordKey = "Password",
            Encryption.IEncryptor passwordEncryptor = null
        );
        /// <summary>
        /// Adds an FTP section to the Ini object
        /// </summary>
        /// <param name="sectionName">Section name.</param>
        /// <param name="hostKey">Host entry key.</param>
        /// <param name="portKey">Port entry key.</param>
        /// <param name="pathKey">Path entry key.</param>
        /// <param name="userKey">User entry key.</param>
        /// <param name="passwordKey">Password entry key.</param>
        /// <returns><see cref="IIniFile"/> (Fluent API)</returns>
        new IIniFile WithFtpSection(
            string sectionName = "Ftp",
            string hostKey = "Host",
            string portKey = "Port",
            string pathKey = "Path",
            string userKey = "User",
            string passwordKey = "Password",
            Encryption.IEncryptor passwordEncryptor = null
        );
        /// <summary>
        /// Adds a mail section to the Ini object
        /// </summary>
        /// <param name="sectionName">Section name.</param>
        /// <param name="hostKey">Host entry key.</param>
        /// <param name="portKey">Port entry key.</param>
        /// <param name="userKey">User entry key.</param>
        /// <param name="passwordKey">Password entry key.</param>
        /// <param name="senderKey">Sender entry key.</param>
        /// <param name="useSslKey">Use SSL entry key.</param>
        /// <returns><see cref="IIniFile"/> (Fluent API)</returns>
        new IIniFile WithMailSection(
            string sectionName = MailSection.DefaultSectionName,
            string hostKey = MailSection.DefaultHostKey,
            string portKey = MailSection.DefaultPortKey,
            string userKey = MailSection.DefaultUserKey,
            string passwordKey = MailSection.DefaultPasswordKey,
            string senderKey = MailSection.DefaultSenderKey,
            string useSslKey = MailSection.DefaultUseSslKey,
            Encryption.IEncryptor passwordEncryptor = null
        );
        /// <summary>
        /// Sets the file path
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>The <see cref="IIniFile"/> itself (fluent API).</returns>
        IIniFile WithFilePath(string filePath);
        /// <summary>
        /// Sets the encoding
        /// </summary>
        /// <param name="encoding">File encoding</param>
        /// <returns>The <see cref="IIniFile"/> itself (fluent API).</returns>
        IIniFile WithEncoding(System.Text.Encoding encoding);
        /// <summary>
        /// Withes the line terminator.
        /// </summary>
        /// <returns>The <see cref="IIniFile"/> itself (fluent API).</returns>
        /// <param name="lineTerminator">The line terminator.</param>
        new IIniFile WithLineTerminator(string lineTerminator);
        /// <summary>
        /// Loads the file
        /// </summary>
        /// <param name="strict">True if the file must be loaded strictly, false if there is no error if the file doesn't exist yet</param>
        /// <returns>The <see cref="IIniFile"/> itself (fluent API).</returns>
        IIniFile Load(bool strict = false);
        /// <summary>
        /// Asynchronous version of Load
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="strict">True if the file must be loaded strictly, false if there is no error if the file doesn't exist yet</param>
        System.Threading.Tasks.Task<IIniFile> LoadAsync(bool strict = false);
        /// <summary>
        /// Saves the file
        /// </summary>
        void Save();
        /// <summary>
        /// Asynchronous version of Save
        /// </summary>
        /// <returns>The async.</returns>
        System.Threading.Tasks.Task SaveAsync();
    }

    /// <summary>
    /// Typed view over a database section. Each *Key property names the entry that the matching
    /// value property reads and writes. Port is exposed as an int, while the other values are
    /// strings.
    /// </summary>
    public interface IDatabaseSection
    {
        /// <summary>
        /// In LoginSection and MailSection, changing a key only redirects its value property and
        /// leaves the old entry in place. An implementation of this interface has the same choice
        /// to make.
        /// </summary>
        string HostKey { get; set; }
        string PortKey { get; set; }
        string DatabaseKey { get; set; }
        string UserKey { get; set; }
        string PasswordKey { get; set; }

        string Host { get; set; }
        int Port { get; set; }
        /// <summary>
        /// WithDatabaseSection stores this value under the key "Name" by default, not "Database".
        /// </summary>
        string Database { get; set; }
        string User { get; set; }
        string Password { get; set; }
    }

    /// <summary>
    /// Typed view over an FTP section. The key properties choose the entries, and Port is exposed
    /// as an int.
    /// </summary>
    public interface IFtpSection
    {
        string HostKey { get; set; }
        string PortKey { get; set; }
        string PathKey { get; set; }
        string UserKey { get; set; }
        string PasswordKey { get; set; }

        string Host { get; set; }
        int Port { get; set; }
        /// <summary>
        /// Stored under the key "Path" by default in WithFtpSection.
        /// </summary>
        string Path { get; set; }
        string User { get; set; }
        string Password { get; set; }
    }

    /// <summary>
    /// Typed view over login credentials. LoginSection implements it, and its password entry may
    /// carry an encryptor.
    /// </summary>
    public interface ILoginSection
    {
        string UserKey { get; set; }
        string PasswordKey { get; set; }
        
        string User { get; set; }
        string Password { get; set; }
    }

    public interface IMailSection
    {
        string HostKey { get; set; }
        string PortKey { get; set; }
        string UserKey { get; set; }
        string PasswordKey { get; set; }
        string SenderKey { get; set; }
        /// <summary>
        /// UseSsl is stored under the key "Ssl" by default, so this key and the property name
        /// differ.
        /// </summary>
        string UseSslKey { get; set; }

        string Host { get; set; }
        int Port { get; set; }
        string User { get; set; }
        string Password { get; set; }
        string Sender { get; set; }
        bool UseSsl { get; set; }
    }
}
