/*
 * Exposes a settable encryptor along with a flag saying whether one is present.
 */
using garlenex.Encryption;

namespace garlenex.Ini.Contracts
{
    public interface IOptionallyEncryptorAware
    {
        IEncryptor Encryptor { get; set; }
        bool HasEncryptor { get; }
    }
}
