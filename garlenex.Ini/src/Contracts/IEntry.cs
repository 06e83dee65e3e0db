/*
 * Describes a key and value pair that can carry an optional encryptor, raises property-change
 * notifications and can be cloned.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using garlenex.Encryption;

namespace garlenex.Ini.Contracts
{
    public interface IEntry : IOptionallyEncryptorAware, INotifyPropertyChanged, ICloneable
    {
        string Key { get; set; }
        string Value { get; set; }
    }
}
