// The libraries used together as a caller would, each step printing what came back.
using System;
using System.IO;
using System.Text;
using garlenex.I18n.Json;
using garlenex.I18n.Models;
using garlenex.Ini.Models;
using IxnoLio.GovCracker.Licensing;

var temp = Directory.CreateTempSubdirectory("libraries-example-").FullName;
// The table loader creates its default folder i18n/json under the working directory; keep it in temp.
Directory.SetCurrentDirectory(temp);

// ini: a file with a typed mail section and a value of its own, saved and loaded back.
var iniPath = Path.Combine(temp, "settings.ini");
var settings = IniFile.New.WithFilePath(iniPath).WithMailSection();
var mail = (MailSection)settings["Mail"];
mail.Host = "smtp.example.org";
mail.Port = 2525;
settings.SetInt("App", "Runs", 1);
await settings.SaveAsync();
Console.WriteLine($"ini: {iniPath}{Environment.NewLine}{await IniFile.LoadAsync(iniPath, strict: true)}");

// i18n: the JSON loaders on the folder this example ships, switching language with updates.
var folder = new DirectoryInfo(Path.Combine(AppContext.BaseDirectory, "i18n", "json"));
var translator = Translator.Builder
    .WithLanguagesLoader(new JsonLanguagesLoader { Directory = folder })
    .WithTranslationTableLoader(new JsonTranslationTableLoader { Directory = folder })
    .WithLanguage("en-US")
    .WithUpdates()
    .Build();
await translator.LoadLanguagesAsync();
var hello = translator.Translate("greeting.hello");
Console.WriteLine($"i18n: languages {string.Join(", ", translator.Languages)}");
Console.WriteLine($"i18n: {translator.Language.Iso} greeting.hello = {hello.Value}");
await translator.ChangeLanguageAsync("de-DE");
Console.WriteLine($"i18n: {translator.Language.Iso} greeting.hello = {hello.Value}");

// licensing: the example's own key and salt; a licence from yesterday to next year, then an expired one.
const string key = "the example's own key";
var salt = Encoding.UTF8.GetBytes("the example's own salt");
var licensePath = Path.Combine(temp, "license.ini");
var licensor = new IniLicensor(key, salt, licensePath);
licensor.LicenseActivationFailed += (_, _) => Console.WriteLine("licence: LicenseActivationFailed");
var valid = licensor.Encrypt($"{DateTime.Now.AddDays(-1):yyMMdd}_{DateTime.Now.AddYears(1):yyMMdd}_Example Ltd");
Console.WriteLine($"licence: activated {await licensor.TryActivateLicenseAsync(valid)}");
var reloaded = new IniLicensor(key, salt, licensePath);
Console.WriteLine($"licence: loaded {await reloaded.TryLoadLicenseFileAsync()}, name {reloaded.LicenseName}, "
    + $"valid until {reloaded.LicenseValidUntil:yyyy-MM-dd HH:mm:ss}, lite version {reloaded.IsLiteVersion}");
var expired = licensor.Encrypt($"{DateTime.Now.AddYears(-1):yyMMdd}_{DateTime.Now.AddDays(-1):yyMMdd}_Example Ltd");
Console.WriteLine($"licence: expired one activated {await licensor.TryActivateLicenseAsync(expired)}");

Directory.Delete(temp, true);
