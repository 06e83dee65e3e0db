using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using garlenex.Encryption;
using garlenex.Ini.Exceptions;

namespace garlenex.Ini.Contracts
{
    /// <summary>
    /// A named set of entries with unique keys. AddEntry raises DuplicateEntryException for a key
    /// that is already present, and TryAddEntry returns false instead. GetEntry and RemoveEntry
    /// raise EntryNotFoundException for a missing key, and their Try variants return false. Typed
    /// setters return the section itself so calls chain. PropertyChanged lets typed sections such
    /// as LoginSection report changes to their properties. LineTerminator ends every entry written
    /// out. Clone and enumeration over IEntry let callers copy or walk the section without touching
    /// its internal entry storage.
    /// </summary>
    public interface ISection : 
        INotifyPropertyChanged,
        InterfaceHelpers.Sections.IStringGetterSetter,
        InterfaceHelpers.Sections.IBoolGetterSetter,
        InterfaceHelpers.Sections.IByteGetterSetter,
        InterfaceHelpers.Sections.IShortGetterSetter,
        InterfaceHelpers.Sections.IIntGetterSetter,
        InterfaceHelpers.Sections.ILongGetterSetter,
        InterfaceHelpers.Sections.IFloatGetterSetter, 
        InterfaceHelpers.Sections.IDoubleGetterSetter,
        InterfaceHelpers.Sections.IDecimalGetterSetter,
        InterfaceHelpers.Sections.IDateTimeGetterSetter,
        IOptionallyEncryptorAware,
        ICloneable,
        IEnumerable<IEntry>
    {
        /// <summary>
        /// The section name.
        /// </summary>
        /// <value>The section name.</value>
        string Name { get; set; }
        /// <summary>
        /// The line terminator will be the suffix of every entry.
        /// </summary>
        /// <value>The line terminator.</value>
        string LineTerminator { get; set; }
        /// <summary>
        /// All the keys.
        /// </summary>
        /// <value>All the keys.</value>
        IEnumerable<string> Keys { get; }
        /// <summary>
        /// All the entries.
        /// </summary>
        /// <value>All the entries.</value>
        ICollection<IEntry> Entries { get; }
        /// <summary>
        /// Indexer by key.
        /// </summary>
        /// <value>The item.</value>
        /// <param name="key">The Ini entry key.</param>
        IEntry this[string key] { get; }
        /// <summary>
        /// Gets a value indicating whether this section contains an entry for the specified key.
        /// </summary>
        /// <param name="key">The entry key.</param>
        bool HasEntry(string key);
        /// <summary>
        /// Adds a new entry
        /// </summary>
        /// <param name="key">The entry key.</param>
        /// <param name="value">The entry value.</param>
        /// <exception cref="DuplicateEntryException"></exception>
        /// <returns>The <see cref="Section"/> itself (fluent API).</returns>
        ISection AddEntry(string key, string value = "");
        /// <summary>
        /// Tries to add a new entry
        /// </summary>
        /// <param name="key">The entry key.</param>
        /// <param name="value">The entry value.</param>
        /// <returns><c>true</c>, if add entry was successful, <c>false</c> if the key already exists. <see cref="Section.HasEntry"/></returns>
        bool TryAddEntry(string key, string value = "");
        /// <summary>
        /// Gets an entry
        /// </summary>
        /// <param name="key">The entry key.</param>
        /// <exception cref="EntryNotFoundException"></exception>
        IEntry GetEntry(string key);
        /// <summary>
        /// Tries to get an entry.
        /// </summary>
        /// <param name="key">The entry key.</param>
        /// <param name="entry">The entry <see cref="IEntry"/>.</param>
        /// <returns><c>true</c>, if get entry successful, <c>false</c> otherwise.</returns>
        bool TryGetEntry(string key, out IEntry entry);
        /// <summary>
        /// Removes an entry
        /// </summary>
        /// <param name="key">The entry key.</param>
        /// <exception cref="EntryNotFoundException"></exception>
        void RemoveEntry(string key);
        /// <summary>
        /// Tries to remove an entry
        /// </summary>
        /// <param name="key">The entry key.</param>
        /// <returns><c>true</c>, if remove, <c>false</c> if the entry has not been found.</returns>
        bool TryRemoveEntry(string key);
    }
}
