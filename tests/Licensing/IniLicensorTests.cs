using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using garlenex.Ini.Models;
using IxnoLio.GovCracker.Licensing;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// The tests act as the licensor's caller, with a key and salt of their own.
    /// </summary>
    public class IniLicensorTests
    {
        private const string Key = "the tests' own key";
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("the tests' own salt");

        /// <summary>
        /// Invariant two-digit year, month and day: 14 Dec 2026 becomes "261214".
        /// </summary>
        private static string Day(DateTime date) => date.ToString("yyMMdd", CultureInfo.InvariantCulture);

        /// <summary>
        /// The raw licence is since_until_name. Yesterday to a year ahead is valid now.
        /// </summary>
        private static string ValidRaw(string name = "ACME")
            => $"{Day(DateTime.Now.AddDays(-1))}_{Day(DateTime.Now.AddYears(1))}_{name}";

        [Fact]
        public async Task Activate_AcceptsAValidHash_AndWritesTheEncryptedFile()
        {
            using var folder = new TempFolder();
            var path = folder.File("license.ini");
            var licensor = new IniLicensor(Key, Salt, path);
            var activated = 0;
            licensor.LicenseActivated += (_, _) => activated++;
            var hash = licensor.Encrypt(ValidRaw());

            Assert.True(await licensor.TryActivateLicenseAsync(hash));

            Assert.Equal(1, activated);
            Assert.Equal("ACME", licensor.LicenseName);
            Assert.Equal(DateTime.Now.AddDays(-1).Date, licensor.LicenseValidSince);
            // Valid-until runs to the end of that day: midnight plus 86399 s is 23:59:59.
            Assert.Equal(DateTime.Now.AddYears(1).Date.AddSeconds(86399), licensor.LicenseValidUntil);
            Assert.True(licensor.IsLicenseAvailable);
            Assert.False(licensor.IsLiteVersion);
            // The licence file holds the encrypted INI text, whose License/Hash is the activation
            // hash.
            var stored = Ini.FromString(licensor.Decrypt(File.ReadAllText(path)));
            Assert.Equal(hash, stored.GetString("License", "Hash"));
        }

        [Fact]
        public async Task Activate_AcceptsDatesWithTime()
        {
            using var folder = new TempFolder();
            var licensor = new IniLicensor(Key, Salt, folder.File("license.ini"));
            // The stamps are made from UtcNow but checked against local Now. The range holds only
            // if the stamp is read back as local time.
            var since = DateTime.UtcNow.AddHours(-1).ToString("yyMMdd HHmmss", CultureInfo.InvariantCulture);
            var until = DateTime.UtcNow.AddHours(1).ToString("yyMMdd HHmmss", CultureInfo.InvariantCulture);

            Assert.True(await licensor.TryActivateLicenseAsync(licensor.Encrypt($"{since}_{until}_ACME")));

            Assert.InRange(licensor.LicenseValidUntil.Value, DateTime.Now.AddMinutes(59), DateTime.Now.AddHours(1));
        }

        [Fact]
        public async Task Activate_RefusesEmptyUndecryptableMalformedNotYetValidAndExpiredHashes()
        {
            using var folder = new TempFolder();
            var path = folder.File("license.ini");
            var licensor = new IniLicensor(Key, Salt, path);
            var failed = 0;
            var activated = 0;
            licensor.LicenseActivationFailed += (_, _) => failed++;
            licensor.LicenseActivated += (_, _) => activated++;
            // Each entry fails for one reason. In order: empty, not base64, wrong key, too few
            // parts, impossible date, short date, empty name, not yet valid, expired.
            var hashes = new List<string>
            {
                "",
                "not base64!",
                new IniLicensor("another key", Salt).Encrypt(ValidRaw()),
                licensor.Encrypt("just_two"),
                licensor.Encrypt($"{Day(DateTime.Now)}_991340_ACME"),
                licensor.Encrypt($"{Day(DateTime.Now)}_2612_ACME"),
                licensor.Encrypt(ValidRaw(name: "")),
                licensor.Encrypt($"{Day(DateTime.Now.AddDays(1))}_{Day(DateTime.Now.AddYears(1))}_ACME"),
                licensor.Encrypt($"{Day(DateTime.Now.AddYears(-1))}_{Day(DateTime.Now.AddDays(-1))}_ACME"),
            };

            foreach (var hash in hashes)
                Assert.False(await licensor.TryActivateLicenseAsync(hash), hash);

            // Every refusal raises LicenseActivationFailed once, and nothing is written to disk.
            Assert.Equal(hashes.Count, failed);
            Assert.Equal(0, activated);
            Assert.True(licensor.IsLiteVersion);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public async Task Load_ReadsTheActivatedLicenceBack_AndJudgesItByTheClock()
        {
            using var folder = new TempFolder();
            var path = folder.File("license.ini");
            var activator = new IniLicensor(Key, Salt, path);
            await activator.TryActivateLicenseAsync(activator.Encrypt(ValidRaw()));

            var loaded = new IniLicensor(Key, Salt, path);
            Assert.True(await loaded.TryLoadLicenseFileAsync());
            Assert.Equal("ACME", loaded.LicenseName);
            Assert.Equal(activator.LicenseValidSince, loaded.LicenseValidSince);
            Assert.Equal(activator.LicenseValidUntil, loaded.LicenseValidUntil);
            Assert.True(loaded.IsLicenseAvailable);
            Assert.False(loaded.IsLiteVersion);

            // getNow replaces the clock. The file still loads (true), but the licence is judged
            // expired or not yet valid and gives the lite version.
            var later = new IniLicensor(Key, Salt, path, getNow: () => DateTime.Now.AddYears(2));
            Assert.True(await later.TryLoadLicenseFileAsync());
            Assert.True(later.IsLicenseExpired);
            Assert.True(later.IsLiteVersion);

            var earlier = new IniLicensor(Key, Salt, path, getNow: () => DateTime.Now.AddDays(-2));
            Assert.True(await earlier.TryLoadLicenseFileAsync());
            Assert.True(earlier.IsLicenseNotValidYet);
            Assert.True(earlier.IsLiteVersion);
        }

        [Fact]
        public async Task Load_GivesTheLiteVersion_ForAMissingOrCorruptFile()
        {
            using var folder = new TempFolder();
            var path = folder.File("license.ini");
            var licensor = new IniLicensor(Key, Salt, path);
            // The cases are: unencrypted text, the wrong key, an empty hash, and a hash that
            // decrypts to a malformed licence.
            var contents = new[]
            {
                "garbage",
                new IniLicensor("another key", Salt).Encrypt("[License]\nHash=x"),
                licensor.Encrypt("[License]\nHash="),
                licensor.Encrypt("[License]\nHash=" + licensor.Encrypt("just_two")),
            };

            // A missing file is checked first.
            Assert.False(await licensor.TryLoadLicenseFileAsync());
            foreach (var text in contents)
            {
                File.WriteAllText(path, text);
                Assert.False(await licensor.TryLoadLicenseFileAsync(), text);
                Assert.True(licensor.IsLiteVersion);
            }
        }

        [Fact]
        public async Task Reset_ClearsTheLicenceAndDeletesItsFile()
        {
            using var folder = new TempFolder();
            var path = folder.File("license.ini");
            var licensor = new IniLicensor(Key, Salt, path);
            await licensor.TryActivateLicenseAsync(licensor.Encrypt(ValidRaw()));

            licensor.Reset();

            Assert.False(licensor.IsLicenseAvailable);
            Assert.Equal("", licensor.LicenseName);
            Assert.True(licensor.IsLiteVersion);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void EncryptDecrypt_RoundTripUnderTheKey_AndAnotherKeyCannotDecrypt()
        {
            var licensor = new IniLicensor(Key, Salt);
            var cipher = licensor.Encrypt("clear text äö");

            Assert.NotEqual("clear text äö", cipher);
            Assert.Equal("clear text äö", licensor.Decrypt(cipher));
            // An empty input encrypts to an empty string.
            Assert.Equal("", licensor.Encrypt(""));

            // Decrypting under another key may throw or return other text. Either way it must not
            // yield the clear text.
            string other;
            try
            {
                other = new IniLicensor("another key", Salt).Decrypt(cipher);
            }
            catch (CryptographicException)
            {
                other = null;
            }
            Assert.NotEqual("clear text äö", other);
        }
    }
}
