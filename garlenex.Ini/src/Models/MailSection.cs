/*
 * A section describing a mail server: host, port, credentials, sender address and an SSL flag,
 * each stored under a key name the caller can choose. The constructor records the key names and
 * seeds every entry with its default, so a new section starts with port 587 and SSL on. Each
 * property reads through the typed getters. On set, it writes and raises PropertyChanged only when
 * the value differs from the current one.
 */
using garlenex.Ini.Contracts;
using garlenex.Encryption;

namespace garlenex.Ini.Models
{
    public class MailSection : Section, IMailSection
    {
        public const string DefaultSectionName = "Mail";
        public const string DefaultHost = "127.0.0.1";
        public const string DefaultHostKey = "Host";
        public const int DefaultPort = 587;
        public const string DefaultPortKey = "Port";
        public const string DefaultUser = "";
        public const string DefaultUserKey = "User";
        public const string DefaultPassword = "";
        public const string DefaultPasswordKey = "Password";
        public const string DefaultSender = "";
        public const string DefaultSenderKey = "Sender";
        public const bool DefaultUseSsl = true;
        public const string DefaultUseSslKey = "Ssl";

        public string HostKey { get; set; }
        public string PortKey { get; set; }
        public string UserKey { get; set; }
        public string PasswordKey { get; set; }
        public string SenderKey { get; set; }
        public string UseSslKey { get; set; }

        public string Host
        {
            get => GetString(HostKey, "");
            set
            {
                var currentValue = GetString(HostKey, "");
                if (currentValue == value) return;
                SetString(HostKey, value);
                NotifyOfPropertyChange("Host");
            }
        }
        public int Port
        {
            // Port goes through the int helpers with a fallback of 0. The seeded value of 587
            // comes from DefaultPort in the constructor.
            get => GetInt(PortKey, 0);
            set
            {
                var currentValue = GetInt(PortKey, 0);
                if (currentValue == value) return;
                SetInt(PortKey, value);
                NotifyOfPropertyChange("Port");
            }
        }
        public string User
        {
            get => GetString(UserKey, DefaultUser);
            set
            {
                var currentValue = GetString(UserKey, DefaultUser);
                if (currentValue == value) return;
                SetString(UserKey, value);
                NotifyOfPropertyChange("User");
            }
        }
        public string Password
        {
            get => GetString(PasswordKey, DefaultPassword);
            set
            {
                var currentValue = GetString(PasswordKey, DefaultPassword);
                if (currentValue == value) return;
                SetString(PasswordKey, value);
                NotifyOfPropertyChange("Password");
            }
        }
        public string Sender
        {
            // Sender uses the same empty value for both the getter fallback and the seeded entry,
            // unlike Host, Port and UseSsl.
            get => GetString(SenderKey, DefaultSender);
            set
            {
                var currentValue = GetString(SenderKey, DefaultSender);
                if (currentValue == value) return;
                SetString(SenderKey, value);
                NotifyOfPropertyChange("Sender");
            }
        }
        public bool UseSsl
        {
            // The getter's fallback is false even though the seeded default is true, so the two
            // differ whenever GetBoolean has to fall back.
            get => GetBoolean(UseSslKey, false);
            set
            {
                var currentValue = GetBoolean(UseSslKey, false);
                if (currentValue == value) return;
                SetBoolean(UseSslKey, value);
                NotifyOfPropertyChange("UseSsl");
            }
        }

        public MailSection(
            string name = DefaultSectionName,
            string hostKey = DefaultHostKey,
            string portKey = DefaultPortKey,
            string userKey = DefaultUserKey,
            string passwordKey = DefaultPasswordKey,
            string senderKey = DefaultSenderKey,
            string useSslKey = DefaultUseSslKey,
            IEncryptor passwordEncryptor = null
        )
            : base(name)
        {
            // Key names are stored before seeding, so the properties above address the same
            // entries that the constructor creates.
            HostKey = hostKey;
            PortKey = portKey;
            UserKey = userKey;
            PasswordKey = passwordKey;
            SenderKey = senderKey;
            UseSslKey = useSslKey;
            
            SetString(hostKey, DefaultHost);
            SetInt(portKey, DefaultPort);
            SetString(userKey,DefaultUser);
            SetString(passwordKey, DefaultPassword);
            SetString(senderKey, DefaultSender);
            SetBoolean(useSslKey, DefaultUseSsl);
            // Only the password entry receives the encryptor. The lookup relies on the SetString
            // call above having added that entry under passwordKey.
            _entries[passwordKey].Encryptor = passwordEncryptor;
        }
    }
}
