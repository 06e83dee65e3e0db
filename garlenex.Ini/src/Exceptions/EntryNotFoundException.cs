/*
 * Raised when an entry is looked up or removed by a key that the section does not hold, and it
 * keeps that key in Key. Constructors without a message build one quoting the key, while the
 * others use the given text.
 */
using System;
using System.Runtime.Serialization;
using garlenex.Ini.Contracts;

namespace garlenex.Ini.Exceptions
{
    public class EntryNotFoundException : Exception
    {
        public string Key { get; }

        public EntryNotFoundException(string key)
            : base($"The entry with key `{key}` has not been found")
        {
            Key = key;
        }
        public EntryNotFoundException(string key, string message) : base(message)
        {
            Key = key;
        }
        public EntryNotFoundException(string key, Exception innerException)
            : base($"The entry with key `{key}` has not been found", innerException)
        {
            Key = key;
        }
        public EntryNotFoundException(string key, string message, Exception innerException) : base(message, innerException)
        {
            Key = key;
        }
        /// <summary>
        /// Key is not read back from SerializationInfo, so an instance restored this way reports an
        /// empty key.
        /// </summary>
        protected EntryNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Key = "";
        }
    }
}
