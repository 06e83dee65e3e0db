/*
 * Loads translation tables for the given ISO codes asynchronously, and creates single
 * translations.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace garlenex.I18n.Contracts
{
    public interface ITranslationTableLoader
    {
        Task<List<ITranslationTable>> LoadTranslationTablesAsync(params string[] isoCodes);
        Task CreateTranslationAsync(ITranslation translation);
    }
}
