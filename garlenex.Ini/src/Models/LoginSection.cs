/*
 * A section that holds a user name and a password under configurable keys, both starting as empty
 * strings. User and Password read and write through the section's string helpers using the stored
 * key names. They raise PropertyChanged only when the value actually changes.
 */
using garlenex.Ini.Contracts;
using garlenex.Encryption;

namespace garlenex.Ini.Models
{
    public class LoginSection : Section, ILoginSection
    {
        public const string DefaultSectionName = "Login";
        public const string DefaultUser = "";
        public const string DefaultUserKey = "User";
        public const string DefaultPassword = "";
        public const string DefaultPasswordKey = "Password";

        public string UserKey { get; set; }
        public string PasswordKey { get; set; }
        
        public string User
        {
            get => GetString(UserKey, DefaultUser);
            set 
            {
                // Reading first means that assigning the same text again neither rewrites the
                // entry nor raises a notification.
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
        
        public LoginSection(
            string name = DefaultSectionName,
            string userKey = DefaultUserKey,
            string passwordKey = DefaultPasswordKey,
            IEncryptor passwordEncryptor = null
        )
            : base(name)
        {
            PasswordKey = passwordKey;
            UserKey = userKey;
            
            SetString(userKey,DefaultUser);
            SetString(passwordKey, DefaultPassword);
            // Indexing _entries by passwordKey relies on the SetString call above having created
            // that entry. Only the password entry gets the encryptor, and null is assigned as
            // given.
            _entries[passwordKey].Encryptor = passwordEncryptor;
        }
    }
}
