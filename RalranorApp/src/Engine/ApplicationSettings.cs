using System.Globalization;
using System.Text.Json;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;

namespace Ralranor.Engine
{
    /// <summary>
    /// The engine's settings over the platform's storage. "UILanguage", "UILocale" and
    /// "saveProjectFilename" are the keys the app itself writes; the unit system, the user defaults
    /// and the project folder are kept under keys of their own, all as text ("" is missing). The
    /// catalogues are written out of the core's resources into the app's data folder, where the
    /// user's own motors and loads are kept too.
    /// </summary>
    public sealed class ApplicationSettings : IApplicationSettings
    {
        private const string UILanguageKey = "UILanguage";
        private const string UILocaleKey = "UILocale";
        private const string MetricSystemKey = "MetricSystem";
        private const string UserDefaultsKey = "UserDefaults.";
        private const string ProjectFileFolderKey = "ProjectFileFolder";

        /// <summary>
        /// The language of Language.resx, the neutral texts every other language falls back to.
        /// </summary>
        private const string TextsLanguage = "en";

        /// <summary>
        /// The program's languages, those its shop pages come in (OrderSoftStarterCommand).
        /// </summary>
        private static readonly string[] ProgramLanguages = { "de", "en", "fr", "es", "it", "zh" };

        private readonly IApplicationSettingStorage storage;
        private readonly string dataFolder;

        public ApplicationSettings(RalranorEngineDependencies dependencies)
        {
            storage = dependencies.SettingStorage;
            ApplicationVersion = dependencies.ApplicationVersion;
            ApplicationPlatform = dependencies.ApplicationPlatform;

            // On Android this is the app's private files folder.
            dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            SoftStarterDbPath = WriteCatalogue("RALRANOR_3RW.DBFiles.SoftStarters.xml", "SoftStarters.xml");
            MotorDbPath = WriteCatalogue("RALRANOR_3RW.DBFiles.Motors.xml", "Motors.xml");
            CustomMotorDbPath = Path.Combine(dataFolder, "CustomMotors.xml");
            CustomLoadDbPath = Path.Combine(dataFolder, "CustomLoads.xml");

            // The texts the program carries don't change while it runs.
            AvailableLanguages = ProgramLanguages.Where(HasTexts)
                .Select(code => new CultureInfo(code))
                .Select(c => new KeyValuePair<string, string>(c.Name, "&" + c.TextInfo.ToTitleCase(c.NativeName)))
                .ToArray();
        }

        /// <summary>
        /// Newer than every version the save model update rules know.
        /// </summary>
        public string SaveVersion => "01.22";

        /// <summary>
        /// Custom motor files of versions 1.0 and 2.0 are repaired on reading, so this is newer.
        /// </summary>
        public string RepositoryVersion => "3.0";

        public string ApplicationVersion { get; }

        public RalranorApplicationPlatform ApplicationPlatform { get; }

        public string SupportedImportTemplateVersion => "2.0";

        public string RalranorFilesFilter => "Ralranor (*.ralranor)|*.ralranor";

        public string ExcelFilesFilter => "Excel (*.xls;*.xlsx)|*.xls;*.xlsx";

        public string MotorDbPath { get; }

        public string CustomLoadDbPath { get; }

        public string CustomMotorDbPath { get; }

        public string SoftStarterDbPath { get; }

        /// <summary>
        /// The two ';' tables are read by resource name from the core.
        /// </summary>
        public string FeederComponentsDbPath => "RALRANOR_3RW.DBFiles.FeederComponents.csv";

        public string LineContactorsDbPath => "RALRANOR_3RW.DBFiles.LineContactors.csv";

        /// <summary>
        /// The folder of the last saved project; the data folder until one is saved.
        /// </summary>
        public string ProjectFileFolder
        {
            get => Read(ProjectFileFolderKey) ?? dataFolder;
            set => storage.SaveKey(ProjectFileFolderKey, value ?? "");
        }

        /// <summary>
        /// {0} is the article number, {1} the two-letter language of the shop.
        /// </summary>
        public string OrderUrl => "https://mall.industry.siemens.com/mall/{1}/WW/Catalog/Product/{0}";

        public IEnumerable<KeyValuePair<MetricSystem, string>> AvailableMetricSystems =>
            Enum.GetValues<MetricSystem>().Select(m => new KeyValuePair<MetricSystem, string>(m, LocalizationHelper.GetDescription(m) ?? m.ToString()));

        /// <summary>
        /// SI until another system is saved.
        /// </summary>
        public KeyValuePair<MetricSystem, string> ActiveMetricSystem
        {
            get
            {
                var metric = Enum.TryParse(Read(MetricSystemKey), out MetricSystem saved) ? saved : MetricSystem.SI;
                return AvailableMetricSystems.Single(m => m.Key == metric);
            }
        }

        public void SaveMetricSystem(string value)
        {
            SaveMetricSystem(Enum.Parse<MetricSystem>(value));
        }

        public void SaveMetricSystem(MetricSystem key)
        {
            storage.SaveKey(MetricSystemKey, key.ToString());
        }

        /// <summary>
        /// The languages that have texts, by two-letter code; the names carry the '&amp;' of a menu
        /// accelerator, which the report tab strips.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> AvailableLanguages { get; }

        /// <summary>
        /// The culture numbers are shown and typed in, as the app saved it from the device.
        /// </summary>
        public string UILocale => Read(UILocaleKey) ?? "";

        /// <summary>
        /// The saved language when it has texts, English otherwise.
        /// </summary>
        public KeyValuePair<string, string> ActiveUILanguage
        {
            get
            {
                var saved = Read(UILanguageKey);
                return AvailableLanguages.SingleOrDefault(l => l.Key == saved, AvailableLanguages.Single(l => l.Key == TextsLanguage));
            }
        }

        public void SaveUILanguage(string value)
        {
            storage.SaveKey(UILanguageKey, value);
        }

        public bool IsLanguageInstalledInSystem(string culture)
        {
            return CultureInfo.GetCultures(CultureTypes.AllCultures).Any(c => c.Name == culture);
        }

        public bool IsLanguageChinese()
        {
            return ActiveUILanguage.Key == "zh";
        }

        /// <summary>
        /// The saved defaults of the unit system, or the models' own defaults when none are saved.
        /// </summary>
        public ApplicationDefaults GetUserDefaults(MetricSystem metric)
        {
            var json = Read(UserDefaultsKey + metric);
            return json == null ? new ApplicationDefaults(metric) : JsonSerializer.Deserialize<ApplicationDefaultsDto>(json);
        }

        public void SaveUserDefaults(ApplicationDefaults defaults)
        {
            storage.SaveKey(UserDefaultsKey + defaults.Metric, JsonSerializer.Serialize(new ApplicationDefaultsDto(defaults)));
        }

        private string Read(string key)
        {
            var value = storage.GetKey<string>(key);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>
        /// English is the neutral texts; another language has texts when the core carries a
        /// satellite assembly for it.
        /// </summary>
        private static bool HasTexts(string language)
        {
            if (language == TextsLanguage)
            {
                return true;
            }
            try
            {
                typeof(Repository).Assembly.GetSatelliteAssembly(new CultureInfo(language));
                return true;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Written at each start, so the app always reads the catalogues it ships with.
        /// </summary>
        private string WriteCatalogue(string resource, string fileName)
        {
            var path = Path.Combine(dataFolder, fileName);
            using (var stream = typeof(Repository).Assembly.GetManifestResourceStream(resource))
            using (var file = File.Create(path))
            {
                stream.CopyTo(file);
            }
            return path;
        }
    }
}
