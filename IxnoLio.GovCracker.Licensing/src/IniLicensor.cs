namespace IxnoLio.GovCracker.Licensing
{
    using garlenex.Ini.Utils;

    using garlenex.Ini.Models;

    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading.Tasks;

    public class IniLicensor
        : ILicensor
    {
        private string _decryptionKey;
        private byte[] _decryptionSalt;

        private string _licenseHash;
        private string _licenseHashRaw;

        private Func<DateTime> _getNow;

        private Func<Task> _getPersistFileTask;

        public string FilePath { get; set; }

        public bool IsLicenseAvailable
        {
            get
            {
                return (this.LicenseValidUntil != null) && (!string.IsNullOrWhiteSpace(this.LicenseName));
            }
        }

        public DateTime? LicenseValidSince { get; protected set; }

        public DateTime? LicenseValidUntil { get; protected set; }

        public string LicenseName { get; protected set; }

        public bool IsLicenseNotValidYet
        {
            get
            {
                var now = _getNow();
                return this.LicenseValidSince != null && now < this.LicenseValidSince;
            }
        }

        public bool IsLicenseExpired
        {
            get
            {
                var utcNow = _getNow();
                return this.LicenseValidUntil != null && utcNow > this.LicenseValidUntil;
            }
        }

        public bool IsLiteVersion
        {
            get
            {
                return !IsLicenseAvailable || IsLicenseNotValidYet || IsLicenseExpired;
            }
        }

        public IniLicensor(string decryptionKey, byte[] decryptionSalt, string filePath = null, Func<DateTime> getNow = null, Func<Task> getPersistFileTask = null)
        {
            _decryptionKey = decryptionKey;
            _decryptionSalt = decryptionSalt;

            this.FilePath = filePath ?? Path.Combine(AppContext.BaseDirectory, "settings2.ini");

            _licenseHash = "";
            _licenseHashRaw = "";

            this.LicenseValidSince = null;
            this.LicenseValidUntil = null;
            this.LicenseName = "";

            _getNow = getNow ?? (() => DateTime.Now);

            _getPersistFileTask = getPersistFileTask ?? (async () =>
            {
                var licenseFile = new Ini();
                licenseFile.SetString("License", "Hash", _licenseHash);
                await FileUtils.WriteAllTextAsync(this.FilePath, Encrypt(licenseFile.ToString()));
            });
        }

        public string Encrypt(string clearText)
        {
            if (string.IsNullOrWhiteSpace(clearText))
            {
                return "";
            }

            using (var aes = Aes.Create())
            {
                var pdb = new Rfc2898DeriveBytes(_decryptionKey, _decryptionSalt, 10000);
                aes.Key = pdb.GetBytes(aes.KeySize / 8);
                aes.IV = pdb.GetBytes(aes.BlockSize / 8);

                using (var ms = new MemoryStream())
                {
                    using (var encryptor = aes.CreateEncryptor())
                    {
                        using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                        {
                            using (var sw = new StreamWriter(cs))
                            {
                                sw.Write(clearText);
                            }
                        }
                    }

                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public string Decrypt(string cipherText)
        {
            if (string.IsNullOrWhiteSpace(cipherText))
            {
                return "";
            }

            var cipherBytes = Convert.FromBase64String(cipherText);

            using (var aes = Aes.Create())
            {
                var pdb = new Rfc2898DeriveBytes(_decryptionKey, _decryptionSalt, 10000);
                aes.Key = pdb.GetBytes(aes.KeySize / 8);
                aes.IV = pdb.GetBytes(aes.BlockSize / 8);

                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                    }
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
            }
        }

        public async Task<bool> TryLoadLicenseFileAsync()
        {
            Ini licenseFile;

            try
            {
                var encryptedText = await FileUtils.ReadAllTextAsync(this.FilePath).ConfigureAwait(false);
                licenseFile = Ini.FromString<Ini>(Decrypt(encryptedText));
            }
            catch (Exception)
            {
                this.LicenseValidSince = null;
                this.LicenseValidUntil = null;
                this.LicenseName = "";
                return false;
            }

            _licenseHash = licenseFile.GetString("License", "Hash", "");
            if (string.IsNullOrWhiteSpace(_licenseHash))
            {
                this.LicenseValidSince = null;
                this.LicenseValidUntil = null;
                this.LicenseName = "";
                return false;
            }

            try
            {
                _licenseHashRaw = Decrypt(_licenseHash);
            }
            catch (Exception)
            {
                this.LicenseValidSince = null;
                this.LicenseValidUntil = null;
                this.LicenseName = "";
                return false;
            }

            var rawSplitted = _licenseHashRaw.Split(new char[] { '_' });
            if (rawSplitted.Length != 3)
            {
                this.LicenseValidSince = null;
                this.LicenseValidUntil = null;
                this.LicenseName = "";
                return false;
            }

            var dateTimeValidSince = rawSplitted[0];
            var dateTimeValidUntil = rawSplitted[1];
            if (string.IsNullOrWhiteSpace(dateTimeValidSince) || string.IsNullOrWhiteSpace(dateTimeValidUntil))
            {
                this.LicenseValidSince = null;
                this.LicenseValidUntil = null;
                this.LicenseName = "";
                return false;
            }

            const string dateTimeValidSinceFormat = "yyMMdd";
            const string dateTimeValidUntilFormat = "yyMMdd HHmmss";
            bool isDateTimeValidSinceUtcTicks = dateTimeValidSince.Length == dateTimeValidUntilFormat.Length;
            bool isDateTimeValidSinceFormat = (!isDateTimeValidSinceUtcTicks) && (dateTimeValidSince.Length == dateTimeValidSinceFormat.Length);
            if (isDateTimeValidSinceUtcTicks)
            {
                if (!DateTime.TryParseExact(dateTimeValidSince, dateTimeValidUntilFormat, provider: null, style: DateTimeStyles.AssumeUniversal, result: out var newDateTimeValidSince))
                {
                    this.LicenseValidSince = null;
                    this.LicenseValidUntil = null;
                    this.LicenseName = "";
                    return false;
                }

                this.LicenseValidSince = newDateTimeValidSince;
            }
            else if (isDateTimeValidSinceFormat)
            {
                if (!DateTime.TryParseExact(dateTimeValidSince, dateTimeValidSinceFormat, provider: null, style: DateTimeStyles.AssumeUniversal, result: out var newDateTimeValidSince))
                {
                    this.LicenseValidSince = null;
                    this.LicenseValidUntil = null;
                    this.LicenseName = "";
                    return false;
                }

                newDateTimeValidSince = new DateTime(newDateTimeValidSince.Year, newDateTimeValidSince.Month, newDateTimeValidSince.Day, 0, 0, 0);
                this.LicenseValidSince = newDateTimeValidSince;
            }
            else
            {
                this.LicenseValidSince = null;
                this.LicenseValidUntil = null;
                this.LicenseName = "";
                return false;
            }

            isDateTimeValidSinceUtcTicks = dateTimeValidUntil.Length == dateTimeValidUntilFormat.Length;
            isDateTimeValidSinceFormat = (!isDateTimeValidSinceUtcTicks) && (dateTimeValidUntil.Length == dateTimeValidSinceFormat.Length);
            if (isDateTimeValidSinceUtcTicks)
            {
                if (!DateTime.TryParseExact(dateTimeValidUntil, dateTimeValidUntilFormat, provider: null, style: DateTimeStyles.AssumeUniversal, result: out var newDateTimeValidUntil))
                {
                    this.LicenseValidSince = null;
                    this.LicenseValidUntil = null;
                    this.LicenseName = "";
                    return false;
                }

                this.LicenseValidUntil = newDateTimeValidUntil;
            }
            else if (isDateTimeValidSinceFormat)
            {
                if (!DateTime.TryParseExact(dateTimeValidUntil, dateTimeValidSinceFormat, provider: null, style: DateTimeStyles.AssumeUniversal, result: out var newDateTimeValidUntil))
                {
                    this.LicenseValidSince = null;
                    this.LicenseValidUntil = null;
                    this.LicenseName = "";
                    return false;
                }

                newDateTimeValidUntil = new DateTime(newDateTimeValidUntil.Year, newDateTimeValidUntil.Month, newDateTimeValidUntil.Day, 23, 59, 59);
                this.LicenseValidUntil = newDateTimeValidUntil;
            }
            else
            {
                this.LicenseValidSince = null;
                this.LicenseValidUntil = null;
                this.LicenseName = "";
                return false;
            }

            this.LicenseName = rawSplitted.LastOrDefault();
            if (string.IsNullOrEmpty(this.LicenseName))
            {
                this.LicenseValidSince = null;
                this.LicenseValidUntil = null;
                this.LicenseName = "";
                return false;
            }

            return true;
        }

        public async Task<bool> TryActivateLicenseAsync(string licenseHash)
        {
            if (string.IsNullOrWhiteSpace(licenseHash))
            {
                OnLicenseActivationFailed(EventArgs.Empty);
                return false;
            }

            string raw;
            try
            {
                raw = Decrypt(licenseHash);
            }
            catch (Exception)
            {
                OnLicenseActivationFailed(EventArgs.Empty);
                return false;
            }

            var rawSplitted = raw.Split(new char[] { '_' });
            if (rawSplitted.Length != 3)
            {
                OnLicenseActivationFailed(EventArgs.Empty);
                return false;
            }

            var dateTimeValidSince = rawSplitted[0];
            var dateTimeValidUntil = rawSplitted[1];
            if (string.IsNullOrWhiteSpace(dateTimeValidSince) || string.IsNullOrWhiteSpace(dateTimeValidUntil))
            {
                OnLicenseActivationFailed(EventArgs.Empty);
                return false;
            }

            const string dateTimeValidSinceFormat = "yyMMdd";
            const string dateTimeValidUntilFormat = "yyMMdd HHmmss";
            var isDateTimeValidSinceUtcTicks = dateTimeValidSince.Length == dateTimeValidUntilFormat.Length;
            var isDateTimeValidSinceFormat = (!isDateTimeValidSinceUtcTicks) && (dateTimeValidSince.Length == dateTimeValidSinceFormat.Length);
            DateTime newDateTimeValidSince;
            if (isDateTimeValidSinceUtcTicks)
            {
                if (!DateTime.TryParseExact(dateTimeValidSince, dateTimeValidUntilFormat, provider: null, style: DateTimeStyles.AssumeUniversal, result: out newDateTimeValidSince))
                {
                    OnLicenseActivationFailed(EventArgs.Empty);
                    return false;
                }
            }
            else if (isDateTimeValidSinceFormat)
            {
                if (!DateTime.TryParseExact(dateTimeValidSince, dateTimeValidSinceFormat, provider: null, style: DateTimeStyles.AssumeUniversal, result: out newDateTimeValidSince))
                {
                    OnLicenseActivationFailed(EventArgs.Empty);
                    return false;
                }

                newDateTimeValidSince = new DateTime(newDateTimeValidSince.Year, newDateTimeValidSince.Month, newDateTimeValidSince.Day, 0, 0, 0);
            }
            else
            {
                OnLicenseActivationFailed(EventArgs.Empty);
                return false;
            }

            isDateTimeValidSinceUtcTicks = dateTimeValidUntil.Length == dateTimeValidUntilFormat.Length;
            isDateTimeValidSinceFormat = (!isDateTimeValidSinceUtcTicks) && (dateTimeValidUntil.Length == dateTimeValidSinceFormat.Length);
            DateTime newDateTimeValidUntil;
            if (isDateTimeValidSinceUtcTicks)
            {
                if (!DateTime.TryParseExact(dateTimeValidUntil, dateTimeValidUntilFormat, provider: null, style: DateTimeStyles.AssumeUniversal, result: out newDateTimeValidUntil))
                {
                    OnLicenseActivationFailed(EventArgs.Empty);
                    return false;
                }
            }
            else if (isDateTimeValidSinceFormat)
            {
                if (!DateTime.TryParseExact(dateTimeValidUntil, dateTimeValidSinceFormat, provider: null, style: DateTimeStyles.AssumeUniversal, result: out newDateTimeValidUntil))
                {
                    OnLicenseActivationFailed(EventArgs.Empty);
                    return false;
                }

                newDateTimeValidUntil = new DateTime(newDateTimeValidUntil.Year, newDateTimeValidUntil.Month, newDateTimeValidUntil.Day, 23, 59, 59);
            }
            else
            {
                OnLicenseActivationFailed(EventArgs.Empty);
                return false;
            }

            if (_getNow() < newDateTimeValidSince)
            {
                OnLicenseActivationFailed(EventArgs.Empty);
                return false;
            }

            if (_getNow() > newDateTimeValidUntil)
            {
                OnLicenseActivationFailed(EventArgs.Empty);
                return false;
            }

            var newLicenseName = rawSplitted.LastOrDefault();
            if (string.IsNullOrEmpty(newLicenseName))
            {
                OnLicenseActivationFailed(EventArgs.Empty);
                return false;
            }

            _licenseHash = licenseHash;
            _licenseHashRaw = raw;
            this.LicenseValidSince = newDateTimeValidSince;
            this.LicenseValidUntil = newDateTimeValidUntil;
            this.LicenseName = newLicenseName;

            await _getPersistFileTask();

            OnLicenseActivated(EventArgs.Empty);

            return true;
        }

        public event EventHandler LicenseActivationFailed;

        protected virtual void OnLicenseActivationFailed(EventArgs e)
        {
            LicenseActivationFailed?.Invoke(this, e);
        }

        public event EventHandler LicenseActivated;

        protected virtual void OnLicenseActivated(EventArgs e)
        {
            LicenseActivated?.Invoke(this, e);
        }

        public void Reset()
        {
            _licenseHash = "";
            _licenseHashRaw = "";
            this.LicenseValidUntil = null;
            this.LicenseName = "";

            File.Delete(this.FilePath);
        }
    }
}
