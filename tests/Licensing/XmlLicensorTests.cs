using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using IxnoLio.GovCracker.Licensing;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// XmlLicensor keeps settings.xml in the application folder; these tests remove it when done.
    /// </summary>
    public sealed class XmlLicensorTests : IDisposable
    {
        private const string Key = "the tests' own key";
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("the tests' own salt");
        /// <summary>
        /// settings.xml has a fixed location, so it is deleted before each test (in the
        /// constructor) and after it (in Dispose).
        /// </summary>
        private static readonly string SettingsFile = Path.Combine(AppContext.BaseDirectory, "settings.xml");

        private readonly XmlLicensor _licensor = new XmlLicensor(Key, Salt);

        public XmlLicensorTests() => File.Delete(SettingsFile);

        public void Dispose() => File.Delete(SettingsFile);

        private static string Until(DateTime date, string format) => date.ToString(format, CultureInfo.InvariantCulture);

        [Fact]
        public async Task ActivateLoadAndReset_ThroughSettingsXml()
        {
            var activated = 0;
            _licensor.LicenseActivated += (_, _) => activated++;

            // This format has no since part: it is until_name with a yyyy-MM-dd date.
            Assert.True(await _licensor.TryActivateLicenseAsync(_licensor.Encrypt($"{Until(DateTime.Now.AddYears(1), "yyyy-MM-dd")}_ACME")));

            Assert.Equal(1, activated);
            Assert.Equal(DateTime.Now.AddYears(1).Date.AddSeconds(86399), _licensor.LicenseValidUntil);
            Assert.False(_licensor.IsLiteVersion);
            var loaded = new XmlLicensor(Key, Salt);
            Assert.True(await loaded.TryLoadLicenseFileAsync());
            Assert.Equal(("ACME", _licensor.LicenseValidUntil), (loaded.LicenseName, loaded.LicenseValidUntil));
            Assert.False(loaded.IsLiteVersion);

            _licensor.Reset();
            Assert.False(File.Exists(SettingsFile));
            Assert.True(_licensor.IsLiteVersion);
            Assert.False(await new XmlLicensor(Key, Salt).TryLoadLicenseFileAsync());
        }

        [Fact]
        public async Task Activate_AcceptsADateWithTime()
        {
            var until = DateTime.UtcNow.AddHours(1);

            // A time part "HH:mm:ss" after the date is also accepted.
            Assert.True(await _licensor.TryActivateLicenseAsync(_licensor.Encrypt($"{Until(until, "yyyy-MM-dd HH:mm:ss")}_ACME")));

            Assert.InRange(_licensor.LicenseValidUntil.Value, DateTime.Now.AddMinutes(59), DateTime.Now.AddHours(1));
        }

        [Fact]
        public async Task Activate_RefusesExpiredAndMalformedHashes()
        {
            var failed = 0;
            _licensor.LicenseActivationFailed += (_, _) => failed++;
            // The cases are: empty, wrong key, expired, an extra part, a two-digit year, month 13,
            // and an empty name.
            var hashes = new[]
            {
                "",
                new XmlLicensor("another key", Salt).Encrypt($"{Until(DateTime.Now.AddYears(1), "yyyy-MM-dd")}_ACME"),
                _licensor.Encrypt($"{Until(DateTime.Now.AddDays(-1), "yyyy-MM-dd")}_ACME"),
                _licensor.Encrypt($"{Until(DateTime.Now.AddYears(1), "yyyy-MM-dd")}_ACME_extra"),
                _licensor.Encrypt($"{Until(DateTime.Now.AddYears(1), "yy-MM-dd")}_ACME"),
                _licensor.Encrypt("2099-13-01_ACME"),
                _licensor.Encrypt($"{Until(DateTime.Now.AddYears(1), "yyyy-MM-dd")}_"),
            };

            foreach (var hash in hashes)
                Assert.False(await _licensor.TryActivateLicenseAsync(hash), hash);

            Assert.Equal(hashes.Length, failed);
            Assert.True(_licensor.IsLiteVersion);
            Assert.False(File.Exists(SettingsFile));
        }
    }
}
