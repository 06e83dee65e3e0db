/*
 * Represents one key/value translation tied to a language. It raises PropertyChanged only when Key
 * or Value really changes, so bound views refresh without redundant events. Constructors go
 * through the setters and default a missing key or value to an empty string. Language is a plain
 * property that raises no notification. Clone copies the object and gives the copy its own cloned
 * language.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using garlenex.I18n.Contracts;

namespace garlenex.I18n.Models
{
    public class Translation : ITranslation, INotifyPropertyChanged, ICloneable
    {
        public ILanguage Language { get; set; }

        private string _key;
        public string Key
        {
            get => _key;
            set
            {
                // The equality check keeps repeated assignments of the same string from raising
                // PropertyChanged; for example, setting Value to "Hi" twice notifies once.
                if (_key == value)
                    return;
                _key = value;
                NotifyOfPropertyChange(nameof(Key));
            }
        }

        private string _value;
        public string Value
        {
            get => _value;
            set
            {
                if (_value == value)
                    return;
                _value = value;
                NotifyOfPropertyChange(nameof(Value));
            }
        }

        public Translation()
        {
            // These setter calls run before anyone can subscribe, so construction raises no
            // events.
            Key = "";
            Value = "";
        }

        public Translation(ILanguage language)
        {
            Language = language;
            Key = "";
            Value = "";
        }

        public Translation(ILanguage language, string key)
        {
            Language = language;
            Key = key;
            Value = "";
        }

        public Translation(ILanguage language, string key, string value)
        {
            Language = language;
            Key = key;
            Value = value;
        }
        
        public object Clone()
        {
            Translation clone = (Translation) MemberwiseClone();
            // Language is cloned separately so the copy does not share the original's language
            // object; a null Language stays null, and a clone that is not an ILanguage becomes
            // null through the as cast.
            clone.Language = Language?.Clone() as ILanguage;

            return clone;
        }

        /// <summary>
        /// Returning Value lets a translation be shown or concatenated directly as its translated
        /// text.
        /// </summary>
        public override string ToString() => Value;

        #region Change Notification

        /// <summary>
        /// The setters pass nameof explicitly; CallerMemberName only supplies the name when a
        /// caller omits the argument.
        /// </summary>
        protected void NotifyOfPropertyChange([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Change Notification
    }
}
