/*
 * Raised when an entry is added under a key that the section already holds, and it keeps the
 * offending key in Key. Constructors without a message build one that quotes the key, while those
 * given a message use it unchanged.
 */
using System;
using System.Runtime.Serialization;
using garlenex.Ini.Contracts;

namespace garlenex.Ini.Exceptions
{
    public class DuplicateEntryException : Exception
    {
        public string Key { get; }

        public DuplicateEntryException(string key)
            : base($"An Entry with the key `{key}` already exists")
        {
            Key = key;
        }
        public DuplicateEntryException(string key, string message) : base(message)
        {
            Key = key;
        }
        public DuplicateEntryException(string key, Exception innerException)
            : base($"An Entry with the key `{key}` already exists", innerException)
        {
            Key = key;
        }
        public DuplicateEntryException(string key, string message, Exception innerException) : base(message, innerException)
        {
            Key = key;
        }
        /// <summary>
        /// Key is not read back from SerializationInfo, so an instance restored this way reports an
        /// empty key.
        /// </summary>
        protected DuplicateEntryException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Key = "";
        }
    }
}
