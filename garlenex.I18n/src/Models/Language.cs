using garlenex.I18n.Contracts;

namespace garlenex.I18n.Models
{
    /// <inheritdoc />
    /// <summary>
    /// Describes a language.
    /// </summary>
    public class Language : ILanguage
    {
        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public string Iso { get; set; }

        /// <summary>
        /// Constructs an empty language.
        /// </summary>
        public Language()
        {
            // Empty strings rather than null give ToString and the Iso comparison in Equals
            // defined values on a default instance.
            Name = "";
            Iso = "";
        }

        /// <summary>
        /// Constructs a new language instance with the given values.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="iso"></param>
        public Language(string name, string iso)
        {
            Name = name;
            Iso = iso;
        }

        public override string ToString()
        {
            // For example Name "English" and Iso "en" give "English (en)".
            return Name + " (" + Iso + ")";
        }

        public override int GetHashCode()
        {
            return Iso?.GetHashCode() ?? 0;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (!(obj is Language l)) return false;
            if (ReferenceEquals(this, l)) return true;
            // Equality rests on Iso alone. Name is ignored, and only Language instances can
            // compare equal.
            return Iso == l.Iso;
        }

        /// <inheritdoc />
        public object Clone() => MemberwiseClone();
    }
}
