/*
 * Raised when a section is added under a name that the Ini already holds, and it keeps that name
 * in Name. Constructors without a message build one that quotes the name, while those given a
 * message use it unchanged.
 */
using System;
using System.Runtime.Serialization;
using garlenex.Ini.Contracts;

namespace garlenex.Ini.Exceptions
{
    public class DuplicateSectionException : Exception
    {
        public string Name { get; }

        public DuplicateSectionException(string name)
            : base($"A section named `{name}` already exists")
        {
            Name = name;
        }
        public DuplicateSectionException(string name, string message) : base(message)
        {
            Name = name;
        }
        public DuplicateSectionException(string name, Exception innerException)
            : base($"A section named `{name}` already exists", innerException)
        {
            Name = name;
        }
        public DuplicateSectionException(string name, string message, Exception innerException) : base(message, innerException)
        {
            Name = name;
        }
        /// <summary>
        /// Name is not read back from SerializationInfo, so an instance restored this way reports
        /// an empty name.
        /// </summary>
        protected DuplicateSectionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Name = "";
        }
    }
}
