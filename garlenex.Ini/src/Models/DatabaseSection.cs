using garlenex.Encryption;
using garlenex.Ini.Contracts;

namespace garlenex.Ini.Models {
    /// <summary>
    /// Database settings over five configurable entry keys; each property reads and writes through
    /// whatever key is current.
    /// </summary>
    public class DatabaseSection : Section, IDatabaseSection {
        public const string DefaultSectionName = "Database";

        public const string DefaultHost = "127.0.0.1";
        public const string DefaultHostKey = "Host";

        public const int DefaultPort = 3306;
        public const string DefaultPortKey = "Port";

        public const string DefaultDatabase = "";
        public const string DefaultDatabaseKey = "Name";

        public const string DefaultUser = "root";
        public const string DefaultUserKey = "User";

        public const string DefaultPassword = "";
        public const string DefaultPasswordKey = "Password";


        public string HostKey { get; set; }
        public string PortKey { get; set; }
        public string DatabaseKey { get; set; }
        public string UserKey { get; set; }
        public string PasswordKey { get; set; }

        public string Host {
            get => GetString(HostKey, "");
            set {
                var currentValue = GetString(HostKey, "");
                if (currentValue == value)
                    return;
                SetString(HostKey, value);
                NotifyOfPropertyChange(nameof(Host));
            }
        }

        public int Port {
            get => GetInt(PortKey, 0);
            set {
                var currentValue = GetInt(PortKey, 0);
                if (currentValue == value)
                    return;
                SetInt(PortKey, value);
                NotifyOfPropertyChange(nameof(Port));
            }
        }

        public string Database {
            get => GetString(DatabaseKey, DefaultDatabase);
            set {
                var currentValue = GetString(DatabaseKey, DefaultDatabase);
                if (currentValue == value)
                    return;
                SetString(DatabaseKey, value);
                NotifyOfPropertyChange(nameof(Database));
            }
        }

        public string User {
            get => GetString(UserKey, DefaultUser);
            set {
                var currentValue = GetString(UserKey, DefaultUser);
                if (currentValue == value)
                    return;
                SetString(UserKey, value);
                NotifyOfPropertyChange(nameof(User));
            }
        }

        public string Password {
            get => GetString(PasswordKey, DefaultPassword);
            set {
                var currentValue = GetString(PasswordKey, DefaultPassword);
                if (currentValue == value)
                    return;
                SetString(PasswordKey, value);
                NotifyOfPropertyChange(nameof(Password));
            }
        }

        /// <summary>
        /// Seeds every entry with its default so each key exists right after construction.
        /// </summary>
        public DatabaseSection(
            string name = DefaultSectionName,
            string hostKey = DefaultHostKey,
            string portKey = DefaultPortKey,
            string databaseKey = DefaultDatabaseKey,
            string userKey = DefaultUserKey,
            string passwordKey = DefaultPasswordKey,
            IEncryptor passwordEncryptor = null
        ) : base(name) {
            HostKey = hostKey;
            PortKey = portKey;
            DatabaseKey = databaseKey;
            UserKey = userKey;
            PasswordKey = passwordKey;
            SetString(hostKey, DefaultHost);
            SetInt(portKey, DefaultPort);
            SetString(databaseKey, DefaultDatabase);
            SetString(userKey, DefaultUser);
            SetString(passwordKey, DefaultPassword);
            // Only the password entry gets the encryptor.
            _entries[passwordKey].Encryptor = passwordEncryptor;
        }
    }
}
