/*
 * Declares the application's settings. Versions, platform, file filters, database paths and the
 * order URL are read-only values. Metric system, UI language and per-metric user defaults can be
 * read and saved through dedicated Save methods.
 */
using System.Collections.Generic;

namespace RALRANOR_3RW.Model.Application
{
    public interface IApplicationSettings
    {
        string SaveVersion { get; }

        string RepositoryVersion { get; }

        string ApplicationVersion { get; }

        RalranorApplicationPlatform ApplicationPlatform { get; }

        string SupportedImportTemplateVersion { get; }

        string RalranorFilesFilter { get; }

        string ExcelFilesFilter { get; }

        string MotorDbPath { get; }

        string CustomLoadDbPath { get; }

        string CustomMotorDbPath { get; }

        string SoftStarterDbPath { get; }

        string FeederComponentsDbPath { get; }

        string LineContactorsDbPath { get; }

        /// <summary>
        /// ProjectFileFolder is the only property with a setter; every other value changes only
        /// through the Save methods.
        /// </summary>
        string ProjectFileFolder { get; set; }

        string OrderUrl { get; }

        IEnumerable<KeyValuePair<MetricSystem, string>> AvailableMetricSystems { get; }

        /// <summary>
        /// The active metric system is exposed as an enum-and-string pair, matching the pairs in
        /// AvailableMetricSystems.
        /// </summary>
        KeyValuePair<MetricSystem, string> ActiveMetricSystem { get; }

        /// <summary>
        /// Saving the metric system accepts either a string value or the enum key through the
        /// overload below.
        /// </summary>
        void SaveMetricSystem(string value);

        void SaveMetricSystem(MetricSystem key);

        IEnumerable<KeyValuePair<string, string>> AvailableLanguages { get; }

        string UILocale { get; }

        KeyValuePair<string, string> ActiveUILanguage { get; }

        void SaveUILanguage(string value);

        bool IsLanguageInstalledInSystem(string culture);

        bool IsLanguageChinese();

        /// <summary>
        /// User defaults are fetched per metric system, while saving them takes only the defaults
        /// object.
        /// </summary>
        ApplicationDefaults GetUserDefaults(MetricSystem metric);

        void SaveUserDefaults(ApplicationDefaults defaults);
    }

    /// <summary>
    /// Integer values follow declaration order, from Win = 0 to Web = 4, so inserting a member
    /// would shift the later ones.
    /// </summary>
    public enum RalranorApplicationPlatform
    {
        Win,
        Android,
        iOS,
        Console,
        Web
    }
}
