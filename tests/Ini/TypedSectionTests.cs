using System.Collections.Generic;
using garlenex.Ini.Models;
using Xunit;

namespace Libraries.Tests
{
    public class TypedSectionTests
    {
        [Fact]
        public void WithSections_SeedDefaultsAndPropertiesWriteThroughTheirKeys()
        {
            // hostKey changes the key Mail.Host is stored under; it is read back as "Server"
            // below.
            using var folder = new TempFolder();
            var file = IniFile.New.WithFilePath(folder.File("typed.ini"))
                .WithLoginSection()
                .WithDatabaseSection()
                .WithFtpSection()
                .WithMailSection(hostKey: "Server");
            var login = (LoginSection)file["Login"];
            var database = (DatabaseSection)file["Database"];
            var ftp = (FtpSection)file["Ftp"];
            var mail = (MailSection)file["Mail"];

            Assert.Equal(("", ""), (login.User, login.Password));
            // Each With...Section call seeds these defaults when it creates the section.
            Assert.Equal(("127.0.0.1", 3306, "", "root", ""), (database.Host, database.Port, database.Database, database.User, database.Password));
            Assert.Equal(("127.0.0.1", 21, "", "", ""), (ftp.Host, ftp.Port, ftp.Path, ftp.User, ftp.Password));
            Assert.Equal(("127.0.0.1", 587, "", "", "", true), (mail.Host, mail.Port, mail.User, mail.Password, mail.Sender, mail.UseSsl));

            var changed = new List<string>();
            // PropertyChanged fires only on an actual change, so the second "shop" raises nothing.
            // The Database property is stored under the key "Name".
            database.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
            database.Database = "shop";
            database.Database = "shop";
            database.Port = 5432;
            mail.Host = "smtp.example.org";
            ftp.Path = "/in";
            login.User = "me";

            Assert.Equal(new[] { "Database", "Port" }, changed);
            Assert.Equal("shop", file.GetString("Database", "Name"));
            Assert.Equal(5432, file.GetInt("Database", "Port"));
            Assert.Equal("smtp.example.org", file.GetString("Mail", "Server"));
            Assert.Equal("/in", file.GetString("Ftp", "Path"));
            Assert.Equal("me", file.GetString("Login", "User"));
        }

        [Fact]
        public void PasswordEncryptor_EncodesOnlyThePasswordEntry()
        {
            // The encryptor is applied to the Password entry alone. User stays plain, and the
            // property reads back decrypted.
            var ini = Ini.New.WithLineTerminator("\n").WithLoginSection(passwordEncryptor: new TagEncryptor("enc"));
            var login = (LoginSection)ini["Login"];
            login.User = "me";
            login.Password = "secret";

            Assert.Equal("[Login]\nUser=me\nPassword=enc(secret)", ini.ToString());
            Assert.Equal("secret", login.Password);

            // Calling it again without an encryptor updates the section already held in `login`
            // and drops the Password encryptor.
            ini.WithLoginSection();
            Assert.False(login["Password"].HasEncryptor);
        }

        [Fact]
        public void Load_RefreshesATypedSectionThatIsAlreadyThere()
        {
            var ini = Ini.New.WithLineTerminator("\n").WithMailSection();
            var mail = (MailSection)ini["Mail"];
            // Port is removed so that Load has to re-seed it. Only Port raises PropertyChanged,
            // although Host and UseSsl also change.
            mail.RemoveEntry("Port");
            var changed = new List<string>();
            mail.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

            ini.Load("[Mail]\nHost=smtp.example.org\nSsl=False");

            Assert.Same(mail, ini["Mail"]);
            Assert.Equal(new[] { "Port" }, changed);
            Assert.Equal(587, mail.Port);
            Assert.Equal("smtp.example.org", mail.Host);
            Assert.False(mail.UseSsl);
        }
    }
}
