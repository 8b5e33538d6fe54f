/*
 * Aggregates everything one report shows: culture and application info, project, customer and
 * author details, supply and environment values, and one nested DTO per report section. Because
 * the model and every nested DTO are structs, reading a section property returns a copy, so a
 * section must be built or edited in a local and then assigned back whole.
 */
using System;
using System.Globalization;
using RALRANOR_3RW.Model.Application;

namespace RALRANOR_3RW.View.ViewModel
{
    /// <summary>Report model that stores application and project data</summary>
    [Serializable]
    public struct ReportModel
    {
        /// <summary>
        /// CultureInfo is a class, so copying the model shares the same culture instance rather
        /// than duplicating it.
        /// </summary>
        public CultureInfo Culture { get; set; }
        public string ApplicationVersion { get; set; }
        public RalranorApplicationPlatform ApplicationPlatform { get; set; }
        public bool HasError { get; set; }
        public string ProjectName { get; set; }
        public string ProjectDate { get; set; }

        public string CustomerName { get; set; }
        public string CustomerCompany { get; set; }
        public string CustomerDepartment { get; set; }
        public string CustomerCityPostCode { get; set; }
        public string CustomerCountry { get; set; }
        public string CustomerStreet { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerEmail { get; set; }
        public string CustomerReferenceNo { get; set; }

        public string AuthorName { get; set; }
        public string AuthorCompany { get; set; }
        public string AuthorDepartment { get; set; }
        public string AuthorCityPostCode { get; set; }
        public string AuthorCountry { get; set; }
        public string AuthorStreet { get; set; }
        public string AuthorPhone { get; set; }
        public string AuthorEmail { get; set; }
        public string AuthorReferenceNo { get; set; }

        public string SupplyVoltage { get; set; }
        public string SupplyFrequency { get; set; }
        public string SupplyVoltageUnit { get; set; }
        public string SupplyFrequencyUnit { get; set; }
        /// <summary>
        /// IsITNetworkEnabled is a bool, while the supply values next to it are strings with
        /// separate unit strings.
        /// </summary>
        public bool IsITNetworkEnabled { get; set; }

        public string EnvironmentTemperature { get; set; }
        public string EnvironmentTemperatureUnit { get; set; }
        public string EnvironmentSiteAltitude { get; set; }
        public string EnvironmentSiteAltitudeUnit { get; set; }

        /// <summary>
        /// Assigning through a chain such as report.MotorData.IsVisible = true does not compile,
        /// since MotorData returns a temporary copy; set a local MotorDto, then assign it to
        /// MotorData.
        /// </summary>
        public MotorDto MotorData { get; set; }
        public LoadDto LoadData { get; set; }
        public CalculationDataDto CalculationData { get; set; }
        public SoftStarterReportDto SoftStarterReportData { get; set; }
        public AccessoryMLFBDto AccessoryArticleNumbers { get; set; }
        public FeederIECComponentDto FeederIECComponentArticleNumbers { get; set; }
        public FeederULComponentDto FeederULComponentOptions { get; set; }
        public RecommendedSettingsDto SoftStarterRecommendedSettings { get; set; }
        public DataQualityMessageDto QualityMessages { get; set; }
    }
}
