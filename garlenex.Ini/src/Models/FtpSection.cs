/*
 * Exposes FTP connection settings (host, port, path, user, password) as typed properties over
 * entries of an INI section. Each property reads and writes the entry named by its matching *Key
 * property, through the base section's GetString/SetString and GetInt/SetInt. The constructor
 * records the key names, seeds each entry with its default, and then attaches the optional
 * encryptor to the password entry. As a result, only the password value is encoded when the entry
 * is written out.
 */
using garlenex.Encryption;
using garlenex.Ini.Contracts;

namespace garlenex.Ini.Models {
    public class FtpSection : Section, IFtpSection {
        public const string DefaultSectionName = "Ftp";

        public const string DefaultHost = "127.0.0.1";
        public const string DefaultHostKey = "Host";

        public const int DefaultPort = 21;
        public const string DefaultPortKey = "Port";

        public const string DefaultPath = "";
        public const string DefaultPathKey = "Path";

        public const string DefaultUser = "";
        public const string DefaultUserKey = "User";

        public const string DefaultPassword = "";
        public const string DefaultPasswordKey = "Password";


        /// <summary>
        /// These names are looked up on every property access, so changing one after construction
        /// points its property at a different entry. Only the names given to the constructor were
        /// seeded with defaults.
        /// </summary>
        public string HostKey { get; set; }
        public string PortKey { get; set; }
        public string PathKey { get; set; }
        public string UserKey { get; set; }
        public string PasswordKey { get; set; }

        public string Host {
            get => GetString(HostKey, "");
            set {
                // The stored value is compared first so an unchanged assignment neither rewrites
                // the entry nor raises a notification.
                var currentValue = GetString(HostKey, "");
                if (currentValue == value)
                    return;
                SetString(HostKey, value);
                // The notification uses the constant "Host", which matches the property name, even
                // when HostKey names a different entry such as "Server".
                NotifyOfPropertyChange(DefaultHostKey);
            }
        }

        /// <summary>
        /// Stored through SetInt and read back through GetInt, so callers work with an int while
        /// the section holds the entry under PortKey.
        /// </summary>
        public int Port {
            get => GetInt(PortKey, 0);
            set {
                var currentValue = GetInt(PortKey, 0);
                if (currentValue == value)
                    return;
                SetInt(PortKey, value);
                NotifyOfPropertyChange(DefaultPortKey);
            }

        }

        public string Path {
            get => GetString(PathKey, DefaultPath);
            set {
                var currentValue = GetString(PathKey, DefaultPath);
                if (currentValue == value)
                    return;
                SetString(PathKey, value);
                NotifyOfPropertyChange(DefaultPathKey);
            }
        }

        public string User {
            get => GetString(UserKey, DefaultUser);
            set {
                var currentValue = GetString(UserKey, DefaultUser);
                if (currentValue == value)
                    return;
                SetString(UserKey, value);
                NotifyOfPropertyChange(DefaultUserKey);
            }
        }

        public string Password {
            get => GetString(PasswordKey, DefaultPassword);
            set {
                var currentValue = GetString(PasswordKey, DefaultPassword);
                if (currentValue == value)
                    return;
                SetString(PasswordKey, value);
                NotifyOfPropertyChange(DefaultPasswordKey);
            }
        }

        public FtpSection(
            string name = DefaultSectionName, 
            string hostKey = DefaultHostKey,
            string portKey = DefaultPortKey,
            string pathKey = DefaultPathKey,
            string userKey = DefaultUserKey,
            string passwordKey = DefaultPasswordKey,
            IEncryptor passwordEncryptor = null
        ) : base(name) {
            HostKey = hostKey;
            PortKey = portKey;
            PathKey = pathKey;
            PasswordKey = passwordKey;
            UserKey = userKey;
            // Seeding uses the parameter values, which equal the key properties just assigned, so
            // each named entry exists before any property is read.
            SetString(hostKey, DefaultHost);
            SetInt(portKey, DefaultPort);
            SetString(pathKey, DefaultPath);
            SetString(userKey, DefaultUser);
            SetString(passwordKey, DefaultPassword);
            // This runs after the password entry is seeded above, so the indexer finds it. A null
            // encryptor leaves the password written in plain form.
            _entries[passwordKey].Encryptor = passwordEncryptor;
        }
    }
}
