namespace IxnoLio.GovCracker.Licensing
{
    using garlenex.Ini.Utils;

    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;
    using System.Globalization;
    using System.Threading.Tasks;

    public class XmlLicensor
        : ILicensor
    {
        private string _decryptionKey;
        private byte[] _decryptionSalt;

        private string _licenseHash;
        private string _licenseHashRaw;

        public bool IsLicenseAvailable
        {
            get
            {
                return (this.LicenseValidUntil != null) && (!string.IsNullOrWhiteSpace(this.LicenseName));
            }
        }

        public DateTime? LicenseValidUntil { get; protected set; }

        public string LicenseName { get; protected set; }

        public bool IsLicenseExpired
        {
            get
            {
                var utcNow = DateTime.Now;
                return this.LicenseValidUntil != null && utcNow > this.LicenseValidUntil;
            }
        }

        public bool IsLiteVersion
        {
            get
            {
                return !IsLicenseAvailable || IsLicenseExpired;
            }
        }

        public XmlLicensor(string decryptionKey, byte[] decryptionSalt)
        {
            _decryptionKey = decryptionKey;
            _decryptionSalt = decryptionSalt;

            _licenseHash = "";
            _licenseHashRaw = "";

            this.LicenseValidUntil = null;
            this.LicenseName = "";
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
            var settingsFile = Path.Combine(AppContext.BaseDirectory, "settings.xml");

            XmlDocument settingsDoc;
            try
            {
                var encryptedText = await FileUtils.ReadAllTextAsync(settingsFile).ConfigureAwait(false);
                var decryptedText = Decrypt(encryptedText);

                settingsDoc = new XmlDocument { XmlResolver = null };
                settingsDoc.LoadXml(decryptedText);
            }
            catch (Exception)
            {
                this.LicenseValidUntil = null;
                this.LicenseName = "";
                return false;
            }

            _licenseHash = settingsDoc.SelectSingleNode("//LicenseHash").InnerText;
            if (string.IsNullOrWhiteSpace(_licenseHash))
            {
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
                this.LicenseValidUntil = null;
                this.LicenseName = "";
                return false;
            }

            var rawSplitted = _licenseHashRaw.Split(new char[] { '_' });
            if (rawSplitted.Length != 2)
            {
                this.LicenseValidUntil = null;
                this.LicenseName = "";
                return false;
            }

            var dateTimeValidUntil = rawSplitted.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(dateTimeValidUntil))
            {
                this.LicenseValidUntil = null;
                this.LicenseName = "";
                return false;
            }

            var isDateTimeValidUntilUtcTicks = dateTimeValidUntil.Length == 19;
            var isDateTimeValidUntilFormat = (!isDateTimeValidUntilUtcTicks) && (dateTimeValidUntil.Length == 10);
            if (isDateTimeValidUntilUtcTicks)
            {
                if (!DateTime.TryParseExact(dateTimeValidUntil, "yyyy-MM-dd HH:mm:ss", provider: null, style: DateTimeStyles.AssumeUniversal, result: out var newDateTimeValidUntil))
                {
                    this.LicenseValidUntil = null;
                    this.LicenseName = "";
                    return false;
                }

                this.LicenseValidUntil = newDateTimeValidUntil;
            }
            else if (isDateTimeValidUntilFormat) 
            {
                if (!DateTime.TryParseExact(dateTimeValidUntil, "yyyy-MM-dd", provider: null, style: DateTimeStyles.AssumeUniversal, result: out var newDateTimeValidUntil))
                {
                    this.LicenseValidUntil = null;
                    this.LicenseName = "";
                    return false;
                }

                newDateTimeValidUntil = new DateTime(newDateTimeValidUntil.Year, newDateTimeValidUntil.Month, newDateTimeValidUntil.Day, 23,59,59);
                this.LicenseValidUntil = newDateTimeValidUntil;
            }
            else
            {
                this.LicenseValidUntil = null;
                this.LicenseName = "";
                return false;
            }

            this.LicenseName = rawSplitted.LastOrDefault();
            if (string.IsNullOrEmpty(this.LicenseName))
            {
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
            if (rawSplitted.Length != 2)
            {
                OnLicenseActivationFailed(EventArgs.Empty);
                return false;
            }

            var dateTimeValidUntil = rawSplitted.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(dateTimeValidUntil))
            {
                OnLicenseActivationFailed(EventArgs.Empty);
                return false;
            }

            var isDateTimeValidUntilUtcTicks = dateTimeValidUntil.Length == 19;
            var isDateTimeValidUntilFormat = (!isDateTimeValidUntilUtcTicks) && (dateTimeValidUntil.Length == 10);
            DateTime newDateTimeValidUntil;
            if (isDateTimeValidUntilUtcTicks)
            { 
                if (!DateTime.TryParseExact(dateTimeValidUntil, "yyyy-MM-dd HH:mm:ss", provider: null, style: DateTimeStyles.AssumeUniversal, result: out newDateTimeValidUntil))
                {
                    OnLicenseActivationFailed(EventArgs.Empty);
                    return false;
                }
            }
            else if (isDateTimeValidUntilFormat)
            {
                if (!DateTime.TryParseExact(dateTimeValidUntil, "yyyy-MM-dd", provider: null, style: DateTimeStyles.AssumeUniversal, result: out newDateTimeValidUntil))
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

            if (DateTime.Now > newDateTimeValidUntil)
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
            this.LicenseValidUntil = newDateTimeValidUntil;
            this.LicenseName = newLicenseName;

            var settingsFile = Path.Combine(AppContext.BaseDirectory, "settings.xml");

            var settingsDoc = new XmlDocument();
            settingsDoc.LoadXml("<?xml version=\"1.0\"?><Settings><LicenseHash></LicenseHash></Settings>");

            settingsDoc.SelectSingleNode("//LicenseHash").InnerText = _licenseHash;

            await FileUtils.WriteAllTextAsync(settingsFile, Encrypt(settingsDoc.OuterXml));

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

            File.Delete(Path.Combine(AppContext.BaseDirectory, "settings.xml"));
        }
    }
}
