/*
 * Holds one key/value pair of an INI section and raises change notifications only when the key,
 * value or encryptor really changes. ToString renders the entry as a key=value line. When an
 * encryptor is attached, the value is passed through its Encode, while Value itself keeps what was
 * set. The constructors assign the fields directly, so building an entry raises no notifications.
 */
using System;
using garlenex.Encryption;
using garlenex.Ini.Contracts;
using garlenex.Ini.Utils;

namespace garlenex.Ini.Models {
    public class Entry : PropertyChangedBase, IEntry {
        private string _key;
        private string _value;
        private IEncryptor _encryptor;

        public string Key {
            get => _key;
            set {
                if (_key == value)
                    return;
                _key = value;
                NotifyOfPropertyChange(nameof(Key));
            }
        }

        public string Value {
            get => _value;
            set {
                if (_value == value)
                    return;
                _value = value;
                NotifyOfPropertyChange(nameof(Value));
            }
        }

        public IEncryptor Encryptor {
            get => _encryptor;
            set {
                if (_encryptor == value)
                    return;
                _encryptor = value;
                NotifyOfPropertyChange(nameof(Encryptor));
                // HasEncryptor is derived from Encryptor, so swapping the encryptor (including to
                // or from null) must also announce HasEncryptor for bound listeners to refresh.
                NotifyOfPropertyChange(nameof(HasEncryptor));
            }
        }

        public bool HasEncryptor => Encryptor != null;

        public Entry() {
            _key = String.Empty;
            _value = String.Empty;
        }
        public Entry(string key) {
            _key = key;
            _value = String.Empty;
        }
        public Entry(string key, string value) {
            _key = key;
            _value = value;
        }

        /// <summary>
        /// Shallow copy: the clone shares the same encryptor instance as the original.
        /// </summary>
        public object Clone() {
            var clone = (Entry) MemberwiseClone();
            clone.Encryptor = Encryptor;
            return clone;
        }

        public override string ToString() => HasEncryptor ? $"{Key}={Encryptor.Encode(Value)}" : $"{Key}={Value}";
    }
}
