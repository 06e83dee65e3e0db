using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using garlenex.Encryption;
using garlenex.Ini.Contracts;
using garlenex.Ini.Exceptions;
using garlenex.Ini.Utils;

namespace garlenex.Ini.Models
{
    /// <summary>
    /// Named set of entries keyed by entry key, kept in the order they were added. Typed setters
    /// create a missing entry and overwrite an existing one; typed getters fall back to the given
    /// default when the entry is missing or its value does not parse. Numbers and dates are written
    /// and parsed with the invariant culture, dates in the round-trip format, and a nullable setter
    /// given null writes an empty value, which the nullable getters read as their default.
    /// </summary>
    public class Section : PropertyChangedBase, ISection
    {
        protected IDictionary<string, IEntry> _entries;

        public string Name { get; set; }

        public string LineTerminator { get; set; }

        public IEnumerable<string> Keys => _entries.Keys;
        public ICollection<IEntry> Entries => _entries.Values;

        public IEntry this[string key]
        {
            get
            {
                if (_entries.TryGetValue(key, out var result))
                    return result;

                throw new EntryNotFoundException(key);
            }
        }

        public IEncryptor Encryptor { get; set; }
        public bool HasEncryptor => Encryptor != null;

        /// <summary>
        /// A null terminator means Environment.NewLine, as in Ini.
        /// </summary>
        public Section(string name, string lineTerminator = null)
        {
            _entries = new OrderedDictionary<string, IEntry>();

            Name = name;
            LineTerminator = lineTerminator ?? Environment.NewLine;
        }

        public bool HasEntry(string key) =>
            _entries.ContainsKey(key);

        public ISection AddEntry(string key, string value = "")
        {
            if (_entries.ContainsKey(key))
                throw new DuplicateEntryException(key);

            _entries.Add(key, new Entry(key, value));

            return this;
        }
        public bool TryAddEntry(string key, string value = "")
            => _entries.TryAdd(key, new Entry(key, value));

        public IEntry GetEntry(string key) => this[key];
        public bool TryGetEntry(string key, out IEntry entry)
            => _entries.TryGetValue(key, out entry);

        public void RemoveEntry(string key)
        {
            if (!_entries.Remove(key))
                throw new EntryNotFoundException(key);
        }
        public bool TryRemoveEntry(string key)
            => _entries.Remove(key);

        public string GetString(string key, string defaultValue = "")
            => _entries.TryGetValue(key, out var entry) ? entry.Value : defaultValue;
        public ISection SetString(string key, string value) => SetValue(key, value);
        public string GetNullableString(string key, string defaultValue = null)
            => _entries.TryGetValue(key, out var entry) && entry.Value != "" ? entry.Value : defaultValue;
        public ISection SetNullableString(string key, string value) => SetValue(key, value ?? "");

        public bool GetBoolean(string key, bool defaultValue = false)
            => TryParse<bool>(key, out var value) ? value : defaultValue;
        public ISection SetBoolean(string key, bool value) => SetValue(key, value.ToString());
        public bool? GetNullableBoolean(string key, bool? defaultValue = null)
            => TryParse<bool>(key, out var value) ? value : defaultValue;
        public ISection SetNullableBoolean(string key, bool? value) => SetValue(key, value?.ToString() ?? "");

        public byte GetByte(string key, byte defaultValue = 0)
            => TryParse<byte>(key, out var value) ? value : defaultValue;
        public ISection SetByte(string key, byte value) => SetFormatted(key, value);
        public byte? GetNullableByte(string key, byte? defaultValue = null)
            => TryParse<byte>(key, out var value) ? value : defaultValue;
        public ISection SetNullableByte(string key, byte? value) => SetFormatted(key, value);

        public short GetShort(string key, short defaultValue = 0)
            => TryParse<short>(key, out var value) ? value : defaultValue;
        public ISection SetShort(string key, short value) => SetFormatted(key, value);
        public short? GetNullableShort(string key, short? defaultValue = null)
            => TryParse<short>(key, out var value) ? value : defaultValue;
        public ISection SetNullableShort(string key, short? value) => SetFormatted(key, value);

        public int GetInt(string key, int defaultValue = 0)
            => TryParse<int>(key, out var value) ? value : defaultValue;
        public ISection SetInt(string key, int value) => SetFormatted(key, value);
        public int? GetNullableInt(string key, int? defaultValue = null)
            => TryParse<int>(key, out var value) ? value : defaultValue;
        public ISection SetNullableInt(string key, int? value) => SetFormatted(key, value);

        public long GetLong(string key, long defaultValue = 0)
            => TryParse<long>(key, out var value) ? value : defaultValue;
        public ISection SetLong(string key, long value) => SetFormatted(key, value);
        public long? GetNullableLong(string key, long? defaultValue = null)
            => TryParse<long>(key, out var value) ? value : defaultValue;
        public ISection SetNullableLong(string key, long? value) => SetFormatted(key, value);

        public float GetFloat(string key, float defaultValue = 0)
            => TryParse<float>(key, out var value) ? value : defaultValue;
        public ISection SetFloat(string key, float value) => SetFormatted(key, value);
        public float? GetNullableFloat(string key, float? defaultValue = null)
            => TryParse<float>(key, out var value) ? value : defaultValue;
        public ISection SetNullableFloat(string key, float? value) => SetFormatted(key, value);

        public double GetDouble(string key, double defaultValue = 0)
            => TryParse<double>(key, out var value) ? value : defaultValue;
        public ISection SetDouble(string key, double value) => SetFormatted(key, value);
        public double? GetNullableDouble(string key, double? defaultValue = null)
            => TryParse<double>(key, out var value) ? value : defaultValue;
        public ISection SetNullableDouble(string key, double? value) => SetFormatted(key, value);

        public decimal GetDecimal(string key, decimal defaultValue = 0)
            => TryParse<decimal>(key, out var value) ? value : defaultValue;
        public ISection SetDecimal(string key, decimal value) => SetFormatted(key, value);
        public decimal? GetNullableDecimal(string key, decimal? defaultValue = null)
            => TryParse<decimal>(key, out var value) ? value : defaultValue;
        public ISection SetNullableDecimal(string key, decimal? value) => SetFormatted(key, value);

        /// <summary>
        /// With no entry and no default given, this returns DateTime.MinValue, as Ini.GetDateTime
        /// does for a missing section.
        /// </summary>
        public DateTime GetDateTime(string key, DateTime? defaultValue = null)
            => TryParseDateTime(key, out var value) ? value : defaultValue ?? DateTime.MinValue;
        public ISection SetDateTime(string key, DateTime value) => SetFormatted(key, value, "O");
        public DateTime? GetNullableDateTime(string key, DateTime? defaultValue = null)
            => TryParseDateTime(key, out var value) ? value : defaultValue;
        public ISection SetNullableDateTime(string key, DateTime? value) => SetFormatted(key, value, "O");

        private bool TryParse<T>(string key, out T value) where T : IParsable<T>
        {
            value = default;

            return _entries.TryGetValue(key, out var entry)
                && T.TryParse(entry.Value, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// RoundtripKind keeps the kind written by the "O" format, so a UTC value stays UTC.
        /// </summary>
        private bool TryParseDateTime(string key, out DateTime value)
        {
            value = default;

            return _entries.TryGetValue(key, out var entry)
                && DateTime.TryParse(entry.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value);
        }

        /// <summary>
        /// A null value (a nullable given null) is written as an empty string.
        /// </summary>
        private ISection SetFormatted(string key, IFormattable value, string format = null)
            => SetValue(key, value?.ToString(format, CultureInfo.InvariantCulture) ?? "");

        private ISection SetValue(string key, string value)
        {
            if (_entries.TryGetValue(key, out var entry))
                entry.Value = value;
            else
                _entries.Add(key, new Entry(key, value));

            return this;
        }

        /// <summary>
        /// MemberwiseClone keeps the derived type, so a LoginSection copy is still a LoginSection.
        /// The copy gets its own dictionary of cloned entries, so edits to it do not reach this
        /// section.
        /// </summary>
        public object Clone()
        {
            var clone = (Section)MemberwiseClone();

            clone._entries = new OrderedDictionary<string, IEntry>();
            foreach (var kvp in _entries)
                clone._entries.Add(kvp.Key, (IEntry)kvp.Value.Clone());

            return clone;
        }

        public IEnumerator<IEntry> GetEnumerator()
        {
            foreach (var kvp in _entries)
                yield return kvp.Value;
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
