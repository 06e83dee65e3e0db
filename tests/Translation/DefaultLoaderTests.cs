using System.Threading.Tasks;
using garlenex.I18n;
using garlenex.I18n.Models;
using Xunit;

namespace Libraries.Tests
{
    [Collection("Reads the output folder's i18n/json")]
    public class DefaultLoaderTests
    {
        /// <summary>
        /// With no loaders set, Build finds the JSON loaders, which read i18n/json under the
        /// working directory: the tests' output folder, where the csproj copies that data.
        /// </summary>
        [Fact]
        public async Task Build_WithNoLoaders_UsesTheJsonLoadersOnTheDefaultFolder()
        {
            var translator = Translator.Builder.WithLanguage("de-DE").Build();

            await translator.LoadLanguagesAsync();

            Assert.Equal("Hallo", translator.Translate("greeting").Value);
            Assert.Equal("Öffnen", translator.Translate("menu.file.open").Value);
        }

        public interface IFoundLoader { }
        public abstract class FoundLoaderBase : IFoundLoader { }
        public sealed class FoundLoader : FoundLoaderBase { }

        [Fact]
        public void Discovery_CreatesTheConcreteClass_BesideAnAbstractBase()
        {
            Assert.IsType<FoundLoader>(Utils.TryFindAndGetImplementingInstance<IFoundLoader>(new[] { "Libraries.Tests" }));
        }
    }
}
