/*
 * Holds a fixed key with a settable language and value, raises change notifications and can be
 * cloned.
 */
using System.ComponentModel;

namespace garlenex.I18n.Contracts {
    public interface ITranslation: INotifyPropertyChanged, System.ICloneable {
        ILanguage Language { get; set; }
        string Key { get; }
        string Value { get; set; }
    }
}
