using System.IO;
using System.Text;
using System.Threading.Tasks;
using garlenex.Ini.Models;
using Xunit;

namespace Libraries.Tests
{
    public class IniFileTests
    {
        [Fact]
        public async Task SaveAndLoad_RoundTripThroughTheFile()
        {
            using var folder = new TempFolder();
            var path = folder.File("app.ini");
            var file = IniFile.New.WithFilePath(path).WithEncoding(Encoding.UTF8).WithLineTerminator("\n");
            file.SetInt("App", "Runs", 3);

            file.Save();
            var loaded = await IniFile.LoadAsync(path, strict: true, lineTerminator: "\n");
            Assert.Equal(3, loaded.GetInt("App", "Runs"));
            Assert.Equal(path, loaded.FilePath);

            file.SetInt("App", "Runs", 4);
            await file.SaveAsync();
            Assert.Equal(4, (await IniFile.FromFileAsync(path, lineTerminator: "\n")).GetInt("App", "Runs"));
            Assert.Equal(4, new IniFile(path, lineTerminator: "\n").Load(strict: true).GetInt("App", "Runs"));
            Assert.Equal(4, (await new IniFile(path, lineTerminator: "\n").LoadAsync(strict: true)).GetInt("App", "Runs"));
        }

        [Fact]
        public async Task MissingFile_KeepsTheInstanceUnlessStrict()
        {
            using var folder = new TempFolder();
            var path = folder.File("missing.ini");
            var file = new IniFile(path);
            file.SetString("A", "k", "v");

            Assert.Same(file, file.Load(strict: false));
            Assert.Same(file, await file.LoadAsync(strict: false));
            Assert.Equal("v", file.GetString("A", "k"));
            var empty = await IniFile.LoadAsync(path);
            Assert.Empty(empty.Sections);
            Assert.Equal(path, empty.FilePath);

            Assert.Throws<FileNotFoundException>(() => file.Load(strict: true));
            await Assert.ThrowsAsync<FileNotFoundException>(() => file.LoadAsync(strict: true));
            await Assert.ThrowsAsync<FileNotFoundException>(() => IniFile.LoadAsync(path, strict: true));
        }

        [Fact]
        public void ToFile_CopiesTheSections()
        {
            var ini = Ini.FromString("[A]\nk=v", "\n").WithLoginSection();

            var file = ini.ToFile("other.ini");
            file.SetString("A", "k", "changed");

            Assert.Equal("other.ini", file.FilePath);
            Assert.Equal("v", ini.GetString("A", "k"));
            Assert.IsType<LoginSection>(file["Login"]);
            Assert.NotSame(ini["Login"], file["Login"]);
        }

        [Fact]
        public void Current_IsSharedWhileNewIsFresh_AndBothDefaultToSettingsIni()
        {
            IniFile.Current = null;
            var current = IniFile.Current;

            Assert.Same(current, IniFile.Current);
            Assert.Equal("settings.ini", current.FilePath);
            Assert.Equal("settings.ini", Ini.New.ToFile().FilePath);
            Assert.NotSame(IniFile.New, IniFile.New);
        }
    }
}
