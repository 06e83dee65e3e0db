/*
 * Declares a licensing contract: license state properties, string encryption and decryption, async
 * loading or activation of a license, a reset, and events for activation success or failure.
 */
using System;
using System.Threading.Tasks;

namespace IxnoLio.GovCracker.Licensing
{
    public interface ILicensor
    {
        bool IsLicenseAvailable { get; }

        /// <summary>
        /// Nullable, so a license with no end date can be represented.
        /// </summary>
        DateTime? LicenseValidUntil { get; }

        string LicenseName { get; }

        bool IsLicenseExpired { get; }

        bool IsLiteVersion { get; }

        string Encrypt(string clearText);

        string Decrypt(string cipherText);

        Task<bool> TryLoadLicenseFileAsync();

        Task<bool> TryActivateLicenseAsync(string licenseHash);

        void Reset();
      
        // Events

        event EventHandler LicenseActivationFailed;

        event EventHandler LicenseActivated;
    }
}
