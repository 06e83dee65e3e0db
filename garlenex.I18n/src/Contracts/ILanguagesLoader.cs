/*
 * Loads the list of languages asynchronously and creates a new language.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace garlenex.I18n.Contracts
{
    public interface ILanguagesLoader
    {
        Task<List<ILanguage>> LoadLanguagesAsync();
        Task CreateLanguageAsync(ILanguage language);
    }
}
