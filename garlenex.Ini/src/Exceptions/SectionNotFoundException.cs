/*
 * Raised when a section is looked up or removed by a name that the Ini does not hold, and it keeps
 * that name in Name. Constructors without a message build one quoting the name, while the others
 * use the given text.
 */
using System;
using System.Runtime.Serialization;
using garlenex.Ini.Contracts;

namespace garlenex.Ini.Exceptions
{
    public class SectionNotFoundException : Exception
    {
        public string Name { get; }

        public SectionNotFoundException(string name)
            : base($"A section named `{name}` has not been found")
        {
            Name = name;
        }
        public SectionNotFoundException(string name, string message) : base(message)
        {
            Name = name;
        }
        public SectionNotFoundException(string name, Exception innerException)
            : base($"A section named `{name}` has not been found", innerException)
        {
            Name = name;
        }
        public SectionNotFoundException(string name, string message, Exception innerException) : base(message, innerException)
        {
            Name = name;
        }
        /// <summary>
        /// Name is not read back from SerializationInfo, so an instance restored this way reports
        /// an empty name.
        /// </summary>
        protected SectionNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Name = "";
        }
    }
}
