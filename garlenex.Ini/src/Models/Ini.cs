/*
 * Holds an in-memory INI document as a dictionary of sections keyed by name, and converts it to
 * and from text split on a configurable line terminator. Text is read either by FromString, which
 * builds a new Ini and throws on a repeated header, or by Load, which merges into this instance
 * and reuses sections already present. Load also refreshes the properties of typed login,
 * database, FTP and mail sections registered beforehand through the With…Section methods. The
 * typed getters and setters take a section name and delegate to that section: getters fall back to
 * the caller's default when the section is absent, and setters create the section on demand.
 * ToString writes the sections back, passing each value through the nearest encryptor found on the
 * entry, its section or this object, while Clone and ToFile copy every section through its own
 * Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using garlenex.Encryption;
using garlenex.Ini.Contracts;
using garlenex.Ini.Exceptions;
using garlenex.Ini.InterfaceHelpers.Ini;
using garlenex.Ini.Utils;

namespace garlenex.Ini.Models
{
    /// <summary>
    /// Implements every typed getter and setter interface by routing through _sections. The
    /// mutators that return IIni return this instance, so calls chain, e.g. Ini.New.SetInt("Db",
    /// "Port", 5432).SetString("Db", "Host", "h").
    /// </summary>
    public class Ini
        : IIni,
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
          ICloneable,
          IEnumerable<ISection>,
          System.Collections.IEnumerable
    {
        /// <summary>
        /// Keyed by section name with the dictionary's default, case-sensitive string comparison,
        /// so "db" and "Db" are separate sections.
        /// </summary>
        protected IDictionary<string, ISection> _sections;

        /// <summary>
        /// Creates a fresh instance on every access, using Environment.NewLine as terminator; two
        /// reads never return the same object.
        /// </summary>
        public static IIni New => new Ini();

        public string LineTerminator { get; set; }

        /// <summary>
        /// Both expose the dictionary's own key and value collections, so they reflect sections
        /// added or removed later.
        /// </summary>
        public IEnumerable<string> SectionNames => _sections.Keys;
        public IEnumerable<ISection> Sections => _sections.Values;

        /// <summary>
        /// Throws SectionNotFoundException for an unknown name, like GetSection; use TryGetSection
        /// or SectionExists to probe without an exception.
        /// </summary>
        public ISection this[string section]
        {
            get
            {
                if (_sections.TryGetValue(section, out var result))
                    return result;

                throw new SectionNotFoundException(section);
            }
        }

        /// <summary>
        /// Document-wide fallback used by ToString when neither an entry nor its section carries an
        /// encryptor; HasEncryptor below is only a null test.
        /// </summary>
        public IEncryptor Encryptor { get; set; }
        public bool HasEncryptor => Encryptor != null;


        /// <summary>
        /// A null lineTerminator selects Environment.NewLine, which is "\r\n" on Windows and "\n"
        /// elsewhere; text read later must use the same terminator or its lines will not split.
        /// </summary>
        public Ini(string lineTerminator = null)
        {
            _sections = new Dictionary<string, ISection>();

            LineTerminator = lineTerminator ?? Environment.NewLine;
        }


        /// <summary>
        /// The cast is a reference cast on an Ini instance, so T must be Ini, object or an
        /// interface Ini implements; any other type throws InvalidCastException.
        /// </summary>
        public static T FromString<T>(string iniContents, string lineTerminator = null)
            => (T)FromString(iniContents, lineTerminator);
        /// <summary>
        /// Builds a new document in one pass, keeping a current section that receives entries until
        /// the next header. With terminator "\n", "[A]\nx=1\n[B]\ny=2" adds A when [B] is met and B
        /// on the last line, giving two sections. With the default terminator on Windows,
        /// "[A]\nx=1" is one line that contains '=' with no header before it, so the result is
        /// empty.
        /// </summary>
        public static IIni FromString(string iniContents, string lineTerminator = null)
        {
            var ini = new Ini(lineTerminator);
            // StringSplitOptions.None keeps empty pieces, so a blank line or a trailing terminator
            // yields an empty string that the length check below drops.
            var lines = iniContents.Split(new string[] { ini.LineTerminator }, StringSplitOptions.None);
            ISection section = null;
            var lineCount = lines.Length;

            if (lineCount == 0)
                return ini;

            for (var i = 0; i < lineCount; i++)
            {
                var iniLine = lines[i];

                // Lines shorter than two characters are dropped: "a=", the shortest entry, is
                // kept, while blank lines are not.
                if (iniLine.Length < 2)
                {
                    continue;
                }

                // The '=' test runs before the header test, so "[a=b]" is read as an entry with
                // key "[a" and value "b]". A line with neither an '=' nor brackets at both ends,
                // such as a bare word, is dropped.
                if (IsEntryLine(iniLine, out var indexOfEquals))
                {
                    // Entries met before the first header have no section to go into and are
                    // discarded.
                    if (section == null)
                        continue;

                    // The key ends at the first '=', so "a=b=c" gives key "a" and value "b=c". The
                    // value length, line length minus key length minus one, reaches the end of the
                    // line: "Port=21" has '=' at 4 and a value length of 7-4-1=2, giving "21".
                    // Keys and values are not trimmed.
                    var key = iniLine.Substring(0, indexOfEquals);
                    var val = iniLine.Substring(indexOfEquals + 1, iniLine.Length - key.Length - 1);
                    section.AddEntry(key, val);

                    // A section is otherwise stored only when the next header arrives, so an entry
                    // on the final line must add its section here.
                    if (i == lineCount - 1)
                        ini.AddSection(section);

                } else if (IsSectionLine(iniLine))
                {
                    var name = GetLineSectionName(iniLine);

                    // Hands the finished previous section to AddSection, which throws
                    // DuplicateSectionException if a section of that name was already added
                    // earlier in the text.
                    if (section != null)
                        ini.AddSection(section);

                    // The new section lives only in the local until it is stored at the next
                    // header, on a last-line entry, or after the loop.
                    section = new Section(name, ini.LineTerminator);
                }
            }

            // Adds the last section when the text ends on its header or on a skipped line, unless
            // the last-line branch above already added it; a repeated name throws as above.
            if (section != null && !ini.Sections.Contains(section))
                ini.AddSection(section);

            return ini;
        }


        /// <summary>
        /// Only the presence of '=' decides; the index is handed back so callers can split without
        /// searching again. An '=' at index 0 yields an empty key.
        /// </summary>
        internal static bool IsEntryLine(string line, out int equalSignIndex)
        {
            equalSignIndex = line.IndexOf('=');

            return equalSignIndex != -1;
        }
        /// <summary>
        /// Needs '[' first and ']' last; the text between is not checked, so "[]" qualifies and
        /// gives an empty name.
        /// </summary>
        internal static bool IsSectionLine(string line)
            => line.StartsWith("[")
            && line.EndsWith("]");

        /// <summary>
        /// Drops the first and last characters: "[Db]" gives "Db". No bracket check is made here,
        /// and callers must pass at least two characters or Substring throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string GetLineSectionName(string line)
            => line.Substring(1, line.Length - 2);
        /// <summary>
        /// Same first-'=' rule as the parsers; a line with no '=' gives an empty string, as does a
        /// line that starts with '='.
        /// </summary>
        public static string GetLineKey(string line)
        {
            var indexOfEquals = line.IndexOf('=');

            if (indexOfEquals != -1)
                return line.Substring(0, indexOfEquals);

            return string.Empty;
        }
        /// <summary>
        /// Returns everything after the first '='; "a=" gives an empty value, and so does a line
        /// with no '=' at all.
        /// </summary>
        public static string GetLineValue(string line)
        {
            var indexOfEquals = line.IndexOf('=');

            if (indexOfEquals != -1)
            {
                var key = line.Substring(0, indexOfEquals);
                var length = line.Length - key.Length - 1;
                var val = line.Substring(indexOfEquals + 1, length);

                return val;
            }

            return string.Empty;
        }

        /// <summary>
        /// Same test as HasSection: a case-sensitive key lookup.
        /// </summary>
        public bool SectionExists(string name) =>
         _sections.ContainsKey(name);
        /// <summary>
        /// Returns this for chaining. Sections already built keep the terminator passed to them at
        /// creation; only sections created afterwards, and later calls to Load and ToString, use
        /// the new value.
        /// </summary>
        public IIni WithLineTerminator(string lineTerminator)
        {
            LineTerminator = lineTerminator;

            return this;
        }

        public bool HasSection(string name) =>
            _sections.ContainsKey(name);
        /// <summary>
        /// False when the section is missing; otherwise the section answers for the key.
        /// </summary>
        public bool HasEntry(
            string section,
            string key)
        {
            var result = _sections.TryGetValue(section, out var iniSection);

            if (!result)
                return false;

            return iniSection.HasEntry(key);
        }

        /// <summary>
        /// Both name-based overloads throw DuplicateSectionException on a taken name and leave the
        /// dictionary unchanged. A call with only a name binds to this overload, because C# prefers
        /// the candidate that needs no omitted optional parameter.
        /// </summary>
        public IIni AddSection(string name)
        {
            if (_sections.ContainsKey(name))
                throw new DuplicateSectionException(name);

            var section = new Section(name, LineTerminator);

            _sections.Add(name, section);

            return this;
        }
        /// <summary>
        /// The callback runs on the new section before it is stored, so if it throws, nothing is
        /// added. A null callback adds an empty section.
        /// </summary>
        public IIni AddSection(
            string name,
            Action<ISection> registerEntriesFn = null)
        {
            ThrowOnDuplicateSection(name);

            var section = new Section(name, LineTerminator);

            registerEntriesFn?.Invoke(section);

            _sections.Add(name, section);

            return this;
        }
        /// <summary>
        /// Stores the given instance itself under its Name, so later changes made through the
        /// caller's reference show up in this document.
        /// </summary>
        public IIni AddSection(ISection section)
        {
            ThrowOnDuplicateSection(section.Name);

            _sections.Add(section.Name, section);

            return this;
        }
        /// <summary>
        /// The duplicate check runs before the callback, so a clashing name throws without calling
        /// it; otherwise the callback edits the caller's own section object, which is stored
        /// afterwards.
        /// </summary>
        public IIni AddSection(
            ISection section,
            Action<ISection> registerEntriesFn = null)
        {
            ThrowOnDuplicateSection(section.Name);

            registerEntriesFn?.Invoke(section);

            _sections.Add(section.Name, section);

            return this;
        }
        /// <summary>
        /// Shared guard for the add overloads; without it the dictionary's Add would throw
        /// ArgumentException instead of DuplicateSectionException.
        /// </summary>
        protected void ThrowOnDuplicateSection(string sectionName)
        {
            if (_sections.ContainsKey(sectionName))
                throw new DuplicateSectionException(sectionName);
        }

        /// <summary>
        /// A Section is constructed even when the name is taken; it is then discarded and false is
        /// returned.
        /// </summary>
        public bool TryAddSection(string name)
            => TryAddSection(new Section(name, LineTerminator));
        /// <summary>
        /// TryAdd leaves an existing entry in place and returns false instead of throwing; Load
        /// relies on this for its adds of the current section.
        /// </summary>
        public bool TryAddSection(ISection section)
            => _sections.TryAdd(section.Name, section);

        public ISection GetSection(string name)
        {
            var result = _sections.TryGetValue(name, out var section);

            if (result)
                return section;

            throw new SectionNotFoundException(name);
        }
        /// <summary>
        /// On a miss, section is set to null and false is returned, so callers must test the result
        /// before using the section.
        /// </summary>
        public bool TryGetSection(string name, out ISection section)
        {
            var result = _sections.TryGetValue(name, out var sect);

            if (result)
            {
                section = sect;

                return true;
            }

            section = null;

            return false;
        }

        /// <summary>
        /// Throws SectionNotFoundException when nothing was removed; TryRemoveSection reports the
        /// same case as false.
        /// </summary>
        public void RemoveSection(string name)
        {
            var result = _sections.Remove(name);

            if (!result)
                throw new SectionNotFoundException(name);
        }
        public bool TryRemoveSection(string name)
            => _sections.Remove(name);

        /// <summary>
        /// Fills a new IniFile for the path with copies made by each section's Clone, keyed by each
        /// section's Name, not with the originals. Only sections are copied: this object's
        /// LineTerminator and Encryptor are not passed on.
        /// </summary>
        public IIniFile ToFile(string filePath = IniFile.DefaultConfigFileName)
        {
            var file = new IniFile(filePath);

            foreach (var section in _sections)
                file._sections.Add(section.Value.Name, (ISection)section.Value.Clone());

            return file;
        }

        /// <summary>
        /// Merges text into this document rather than replacing it: a header whose name already
        /// exists reuses that section, and sections not named in the text are kept. Unlike
        /// FromString, it skips lines starting with '#' or ';', writes entries through SetString
        /// instead of AddEntry, and does not throw on a repeated header. Typed sections get their
        /// properties refreshed only if they were registered, e.g. by WithDatabaseSection, before
        /// Load is called.
        /// </summary>
        public IIni Load(string text)
        {
            var lines = text.Split(new string[] { LineTerminator }, StringSplitOptions.None);
            ISection section = null;
            var lineCount = lines.Length;

            if (lineCount == 0)
                return this;  //no content nothing to do...just return

            for (var i = 0; i < lineCount; i++)
            {
                // Comment markers count only in the first column, so " ;x=1" with a leading space
                // is read as an entry whose key is " ;x".
                var iniLine = lines[i];

                //ignore commentlines
                if (iniLine.Length > 0 && (iniLine[0] == '#' || iniLine[0] == ';'))
                    continue;

                if (iniLine.Length < 2)
                {
                    continue;
                }

                if (IsEntryLine(iniLine, out var indexOfEquals))
                {
                    if (section == null)
                        continue;

                    var key = iniLine.Substring(0, indexOfEquals);
                    var val = iniLine.Substring(indexOfEquals + 1, iniLine.Length - key.Length - 1);
                    section.SetString(key, val);

                    // Uses TryAddSection because the current section may already be in the
                    // dictionary when it was reused from an earlier header or an earlier Load.
                    if (i == lineCount - 1)
                        TryAddSection(section);

                }
                else if (IsSectionLine(iniLine))
                {
                    // The previous section is stored before the new name is looked up, so a header
                    // repeated later in the same text finds that section and keeps adding to it:
                    // "[A]\nx=1\n[A]\ny=2" leaves one section A receiving both entries.
                    if (section != null && !_sections.ContainsKey(section.Name))
                        AddSection(section);

                    var name = GetLineSectionName(iniLine);

                    // TryGetValue sets section to null when the name is absent, which the test
                    // below relies on to create a plain Section.
                    _sections.TryGetValue(name, out section);

                    if (section == null)
                    {
                        section = new Section(name, LineTerminator);
                    }
                    else
                    {
                        // Typed sections refresh their properties from the entries they hold at
                        // the moment the header is met. Entries read after this header in the same
                        // load are not copied into the properties. Properties fall back to each
                        // section's defaults, such as its DefaultPort.
                        switch (section)
                        {
                            case LoginSection loginSection:
                                loginSection.User = loginSection.GetString(loginSection.UserKey, "");
                                loginSection.Password = loginSection.GetString(loginSection.PasswordKey, "");

                                break;
                            case DatabaseSection databaseSection:
                                databaseSection.Host = databaseSection.GetString(databaseSection.HostKey, DatabaseSection.DefaultHost);
                                databaseSection.Port = databaseSection.GetInt(databaseSection.PortKey, DatabaseSection.DefaultPort);
                                databaseSection.Database = databaseSection.GetString(databaseSection.DatabaseKey, "");
                                databaseSection.User = databaseSection.GetString(databaseSection.UserKey, DatabaseSection.DefaultUser);
                                databaseSection.Password = databaseSection.GetString(databaseSection.PasswordKey, "");

                                break;
                            case FtpSection ftpSection:
                                ftpSection.Host = ftpSection.GetString(ftpSection.HostKey, FtpSection.DefaultHost);
                                ftpSection.Port = ftpSection.GetInt(ftpSection.PortKey, FtpSection.DefaultPort);
                                ftpSection.Path = ftpSection.GetString(ftpSection.PathKey, "");
                                ftpSection.User = ftpSection.GetString(ftpSection.UserKey, "");
                                ftpSection.Password = ftpSection.GetString(ftpSection.PasswordKey, "");

                                break;
                            case MailSection emailSection:
                                emailSection.Host = emailSection.GetString(emailSection.HostKey, MailSection.DefaultHost);
                                emailSection.Port = emailSection.GetInt(emailSection.PortKey, MailSection.DefaultPort);
                                emailSection.User = emailSection.GetString(emailSection.UserKey, "");
                                emailSection.Password = emailSection.GetString(emailSection.PasswordKey, "");
                                emailSection.Sender = emailSection.GetString(emailSection.SenderKey, "");
                                emailSection.UseSsl = emailSection.GetBoolean(emailSection.UseSslKey, MailSection.DefaultUseSsl);

                                break;
                        }
                    }
                }
            }

            // Stores the last section if the text ended on its header or on a skipped line; TryAdd
            // makes this a no-op when the section is already present.
            if (section != null)
                TryAddSection(section);

            return this;
        }

        /// <summary>
        /// A missing section gives defaultValue without consulting any section; an existing section
        /// applies its own missing-key handling with the same default. The other getters below
        /// follow this pattern.
        /// </summary>
        public string GetString(string section, string key, string defaultValue = "")
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetString(key, defaultValue)
        : defaultValue;
        /// <summary>
        /// Creates a missing section with the current LineTerminator, so setting into an unknown
        /// section name adds it rather than throwing; the Add cannot clash because the lookup just
        /// failed. Every typed setter below repeats this.
        /// </summary>
        public IIni SetString(string section, string key, string value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetString(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetString(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public string GetNullableString(string section, string key, string defaultValue = null)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetNullableString(key, defaultValue)
        : defaultValue;
        /// <summary>
        /// Even a null value creates the missing section before being passed on to it.
        /// </summary>
        public IIni SetNullableString(string section, string key, string value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetNullableString(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetNullableString(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public bool GetBoolean(string section, string key, bool defaultValue = false)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetBoolean(key, defaultValue)
        : defaultValue;
        public IIni SetBoolean(string section, string key, bool value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetBoolean(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetBoolean(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public bool? GetNullableBoolean(string section, string key, bool? defaultValue = null)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetNullableBoolean(key, defaultValue)
        : defaultValue;
        /// <summary>
        /// As with SetNullableString, a null value still creates a missing section.
        /// </summary>
        public IIni SetNullableBoolean(string section, string key, bool? value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetNullableBoolean(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetNullableBoolean(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public byte GetByte(string section, string key, byte defaultValue = 0)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetByte(key, defaultValue)
        : defaultValue;
        public IIni SetByte(string section, string key, byte value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetByte(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetByte(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public byte? GetNullableByte(string section, string key, byte? defaultValue = null)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetNullableByte(key, defaultValue)
        : defaultValue;
        public IIni SetNullableByte(string section, string key, byte? value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetNullableByte(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetNullableByte(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public short GetShort(string section, string key, short defaultValue = 0)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetShort(key, defaultValue)
        : defaultValue;
        public IIni SetShort(string section, string key, short value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetShort(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetShort(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public short? GetNullableShort(string section, string key, short? defaultValue = null)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetNullableShort(key, defaultValue)
        : defaultValue;
        public IIni SetNullableShort(string section, string key, short? value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetNullableShort(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetNullableShort(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        /// <summary>
        /// For example, GetInt("Db", "Port", 5432) returns 5432 when no "Db" section exists, and no
        /// section is created; the getters here only look sections up.
        /// </summary>
        public int GetInt(string section, string key, int defaultValue = 0)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetInt(key, defaultValue)
        : defaultValue;
        public IIni SetInt(string section, string key, int value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetInt(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetInt(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public int? GetNullableInt(string section, string key, int? defaultValue = null)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetNullableInt(key, defaultValue)
        : defaultValue;
        public IIni SetNullableInt(string section, string key, int? value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetNullableInt(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetNullableInt(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public long GetLong(string section, string key, long defaultValue = 0)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetLong(key, defaultValue)
        : defaultValue;
        public IIni SetLong(string section, string key, long value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetLong(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetLong(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public long? GetNullableLong(string section, string key, long? defaultValue = null)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetNullableLong(key, defaultValue)
        : defaultValue;
        public IIni SetNullableLong(string section, string key, long? value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetNullableLong(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetNullableLong(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public float GetFloat(string section, string key, float defaultValue = 0)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetFloat(key, defaultValue)
        : defaultValue;
        public IIni SetFloat(string section, string key, float value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetFloat(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetFloat(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public float? GetNullableFloat(string section, string key, float? defaultValue = null)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetNullableFloat(key, defaultValue)
        : defaultValue;
        public IIni SetNullableFloat(string section, string key, float? value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetNullableFloat(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetNullableFloat(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public double GetDouble(string section, string key, double defaultValue = 0)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetDouble(key, defaultValue)
        : defaultValue;
        public IIni SetDouble(string section, string key, double value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetDouble(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetDouble(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public double? GetNullableDouble(string section, string key, double? defaultValue = null)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetNullableDouble(key, defaultValue)
        : defaultValue;
        public IIni SetNullableDouble(string section, string key, double? value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetNullableDouble(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetNullableDouble(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public decimal GetDecimal(string section, string key, decimal defaultValue = 0)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetDecimal(key, defaultValue)
        : defaultValue;
        public IIni SetDecimal(string section, string key, decimal value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetDecimal(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetDecimal(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        public decimal? GetNullableDecimal(string section, string key, decimal? defaultValue = null)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetNullableDecimal(key, defaultValue)
        : defaultValue;
        public IIni SetNullableDecimal(string section, string key, decimal? value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetNullableDecimal(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetNullableDecimal(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        /// <summary>
        /// With no section and no default, returns DateTime.MinValue rather than throwing; with a
        /// section, the nullable default is passed through for the section to resolve.
        /// </summary>
        public DateTime GetDateTime(string section, string key, DateTime? defaultValue = null)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetDateTime(key, defaultValue)
        : !defaultValue.HasValue
        ? DateTime.MinValue
        : defaultValue.Value;
        public IIni SetDateTime(string section, string key, DateTime value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetDateTime(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetDateTime(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }

        /// <summary>
        /// Unlike GetDateTime, a missing section with no default returns null.
        /// </summary>
        public DateTime? GetNullableDateTime(string section, string key, DateTime? defaultValue = null)
        => _sections.TryGetValue(section, out var iniSection)
        ? iniSection.GetNullableDateTime(key, defaultValue)
        : defaultValue;
        public IIni SetNullableDateTime(string section, string key, DateTime? value)
        {
            if (_sections.TryGetValue(section, out var iniSection))
            {
                iniSection.SetNullableDateTime(key, value);

                return this;
            }

            //section doesn't exist, create it
            iniSection = new Section(section, LineTerminator);

            //set the value
            iniSection.SetNullableDateTime(key, value);

            //Add it to the dict
            _sections.Add(section, iniSection);

            //return this
            return this;
        }


        /// <summary>
        /// Registers or re-keys a LoginSection. When the name is free, the typed section is created
        /// and added. When the name is taken, the existing section is cast to LoginSection, which
        /// throws InvalidCastException if it is a plain Section, such as one made by Load,
        /// FromString or a setter. Call this before Load, so that Load finds the typed section and
        /// fills its properties.
        /// </summary>
        public IIni WithLoginSection(
            string sectionName = "Login",
            string userKey = "User",
            string passwordKey = "Password",
            IEncryptor passwordEncryptor = null
            )
        {
            if (!_sections.TryGetValue(sectionName, out var section))
            {
                section = new LoginSection(
                    sectionName,
                    userKey,
                    passwordKey,
                    passwordEncryptor
                    );

                _sections.Add(sectionName, section);

                return this;
            }

            // Only the key names and the password entry's encryptor change here; values already
            // held are kept, and the User and Password properties are not re-read.
            var loginSection = (LoginSection)section;


            loginSection.UserKey = userKey;
            loginSection.PasswordKey = passwordKey;
            // Replaces any encryptor on the entry under the new password key, clearing it when
            // passwordEncryptor is omitted.
            loginSection[passwordKey].Encryptor = passwordEncryptor;


            return this;
        }

        /// <summary>
        /// Same create-or-cast pattern as WithLoginSection, with host, port and database-name keys;
        /// Load later falls back to DatabaseSection's DefaultHost, DefaultPort and DefaultUser.
        /// </summary>
        public IIni WithDatabaseSection(
            string sectionName = "Database",
            string hostKey = "Host",
            string portKey = "Port",
            string databaseKey = "Name",
            string userKey = "User",
            string passwordKey = "Password",
            IEncryptor passwordEncryptor = null
            )
        {
            if (!_sections.TryGetValue(sectionName, out var section))
            {
                section = new DatabaseSection(
                    sectionName,
                    hostKey,
                    portKey,
                    databaseKey,
                    userKey,
                    passwordKey,
                    passwordEncryptor
                    );

                _sections.Add(sectionName, section);

                return this;
            }

            var databaseSection = (DatabaseSection)section;


            databaseSection.HostKey = hostKey;
            databaseSection.PortKey = portKey;
            databaseSection.DatabaseKey = databaseKey;
            databaseSection.UserKey = userKey;
            databaseSection.PasswordKey = passwordKey;
            // The encryptor goes to whichever entry the new password key names; an entry under a
            // previous password key is left as it was.
            databaseSection[passwordKey].Encryptor = passwordEncryptor;


            return this;
        }

        /// <summary>
        /// Same create-or-cast pattern, with a path key in place of the database key.
        /// </summary>
        public IIni WithFtpSection(
            string sectionName = "Ftp",
            string hostKey = "Host",
            string portKey = "Port",
            string pathKey = "Path",
            string userKey = "User",
            string passwordKey = "Password",
            IEncryptor passwordEncryptor = null
            )
        {
            if (!_sections.TryGetValue(sectionName, out var section))
            {
                section = new FtpSection(
                    sectionName,
                    hostKey,
                    portKey,
                    pathKey,
                    userKey,
                    passwordKey,
                    passwordEncryptor
                    );

                _sections.Add(sectionName, section);

                return this;
            }

            var ftpSection = (FtpSection)section;


            ftpSection.HostKey = hostKey;
            ftpSection.PortKey = portKey;
            ftpSection.PathKey = pathKey;
            ftpSection.UserKey = userKey;
            ftpSection.PasswordKey = passwordKey;
            ftpSection[passwordKey].Encryptor = passwordEncryptor;


            return this;
        }

        /// <summary>
        /// Same create-or-cast pattern, adding sender and SSL-flag keys; Load reads the flag with
        /// GetBoolean and falls back to MailSection.DefaultUseSsl.
        /// </summary>
        public IIni WithMailSection(
            string sectionName = "Mail",
            string hostKey = "Host",
            string portKey = "Port",
            string userKey = "User",
            string passwordKey = "Password",
            string senderKey = "Sender",
            string useSslKey = "Ssl",
            IEncryptor passwordEncryptor = null
            )
        {
            if (!_sections.TryGetValue(sectionName, out var section))
            {
                section = new MailSection(
                    sectionName,
                    hostKey,
                    portKey,
                    userKey,
                    passwordKey,
                    senderKey,
                    useSslKey,
                    passwordEncryptor
                    );

                _sections.Add(sectionName, section);

                return this;
            }

            var mailSection = (MailSection)section;


            mailSection.HostKey = hostKey;
            mailSection.PortKey = portKey;
            mailSection.UserKey = userKey;
            mailSection.PasswordKey = passwordKey;
            mailSection.SenderKey = senderKey;
            mailSection.UseSslKey = useSslKey;
            mailSection[passwordKey].Encryptor = passwordEncryptor;


            return this;
        }

        /// <summary>
        /// The clone gets its own dictionary of cloned sections, as ToFile makes, so adding,
        /// removing or editing a section through either object does not reach the other. The
        /// encryptor is shared.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies LineTerminator and the Encryptor reference, but would leave
            // both objects sharing one dictionary, which the next line replaces.
            var clone = (Ini)MemberwiseClone();
            clone._sections = new Dictionary<string, ISection>();
            // Keeps the original dictionary keys, whereas ToFile keys each copy by its section's
            // Name.
            foreach (var section in _sections)
                clone._sections.Add(section.Key, (ISection)section.Value.Clone());

            return clone;
        }
        /// <summary>
        /// Writes each section as a header, then its entries joined by LineTerminator with none
        /// after the last, and one LineTerminator between sections. With "\n", sections A (x=1,
        /// y=2) and B (z=3) give "[A]\nx=1\ny=2\n[B]\nz=3", with no trailing terminator. An empty
        /// document gives an empty string, and a section with no entries leaves a blank line before
        /// the next header, which FromString later skips.
        /// </summary>
        public override string ToString()
        {
            if (_sections.Count == 0)
                return string.Empty;

            var sectionCountMin1 = _sections.Count - 1;
            var sb = new StringBuilder();

            for (var s = 0; s < _sections.Count; s++)
            {
                // Sections and entries are visited by index through ElementAt, in the order the
                // underlying collections enumerate them.
                var section = Sections.ElementAt(s);

                sb.Append("[" + section.Name + "]" + LineTerminator);

                var entryCountMin1 = section.Entries.Count - 1;

                for (var e = 0; e < section.Entries.Count; e++)
                {
                    var entry = section.Entries.ElementAt(e);

                    string nextEntry;

                    // Encoding uses the nearest encryptor: the entry's, else its section's, else
                    // this document's. Only one is applied, and values with none are written as
                    // stored.
                    if (entry.HasEncryptor)
                        nextEntry = entry.Key + "=" + entry.Encryptor.Encode(entry.Value);
                    else if (section.HasEncryptor)
                        nextEntry = entry.Key + "=" + section.Encryptor.Encode(entry.Value);
                    else if (HasEncryptor)
                        nextEntry = entry.Key + "=" + Encryptor.Encode(entry.Value);
                    else
                        nextEntry = entry.Key + "=" + entry.Value;

                    // The terminator follows every entry but the last, so a section's text never
                    // ends with one; the separator between sections is appended below.
                    if (e != entryCountMin1)
                        sb.Append(nextEntry + LineTerminator);
                    else
                        sb.Append(nextEntry);

                }

                // Adds the separator only between sections, never after the last one.
                if (s != sectionCountMin1)
                    sb.Append(LineTerminator);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Yields the same section objects as Sections, in dictionary order, so editing a yielded
        /// section changes this document.
        /// </summary>
        public IEnumerator<ISection> GetEnumerator()
        {
            foreach (var kvp in _sections)
                yield return kvp.Value;
        }
        /// <summary>
        /// Non-generic form yielding the same sequence as the generic enumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (var kvp in _sections)
                yield return kvp.Value;
        }
    }
}
