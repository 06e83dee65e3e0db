/*
 * Exposes a read-only language object and raises property-change notifications.
 */
using System.ComponentModel;

namespace garlenex.I18n.Contracts {
    public interface ILanguageItemViewModel<TLanguage> : INotifyPropertyChanged where TLanguage : class, ILanguage {
        TLanguage Language { get; }
    }
}
