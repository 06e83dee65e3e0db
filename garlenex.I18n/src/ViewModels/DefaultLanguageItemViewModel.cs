/*
 * Binds the general language item view model to the concrete Language type, adding no behaviour of
 * its own.
 */
using garlenex.I18n.Contracts;
using garlenex.I18n.Models;

namespace garlenex.I18n.ViewModels
{
    public class DefaultLanguageItemViewModel : LanguageItemViewModel<Language>
    {
        public DefaultLanguageItemViewModel(Language language) : base(language)
        {
        }
    }
}
