namespace garlenex.Encryption
{
    /// <summary>
    /// Encodes a value as it is written out. The library's caller hands in the implementation.
    /// </summary>
    public interface IEncryptor
    {
        string Encode(string value);
    }
}
