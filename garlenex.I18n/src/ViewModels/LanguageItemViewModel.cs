/*
 * Wraps one language for a selectable list, raising PropertyChanged only when IsSelected really
 * changes, so a view can track the chosen item. The wrapped language is fixed at construction.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using garlenex.I18n.Contracts;

namespace garlenex.I18n.ViewModels
{
    public abstract class LanguageItemViewModel<TLanguage> : ILanguageItemViewModel<TLanguage>, INotifyPropertyChanged
        where TLanguage : class, ILanguage
    {
        public TLanguage Language { get; }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Skipping equal values keeps repeated selection of the same item from raising
                // redundant notifications.
                if (_isSelected == value)
                    return;
                _isSelected = value;
                NotifyOfPropertyChange(nameof(IsSelected));
            }
        }

        public LanguageItemViewModel(TLanguage language)
        {
            Language = language;
        }

        /// <summary>
        /// Shows the language's Name as the item text; the constructor does not check for null, so
        /// a null language makes this throw.
        /// </summary>
        public override string ToString() => Language.Name;

        #region Change Notification

        protected void NotifyOfPropertyChange([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Change Notification
    }
}
