/*
 * Bundles everything one save holds: the save's version and the minimum application version
 * needed, the calculation model, the filterer, the report header, the displayed motor, the
 * data-quality model and an auto-selection flag.
 */
using System;

namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// The readonly fields are set only in the constructor, so a SaveModel can't be reassigned
    /// after it is built. The objects it refers to can still change.
    /// </summary>
    [Serializable]
    public struct SaveModel
    {
        public readonly string Version;
        public readonly string MinimumRequiredApplicationVersion;

        public readonly CalculationModel CalculationModel;
        public readonly SoftStarterFilterer Filterer;
        public readonly ReportHeaderData ReportHeaderData;
        public readonly Motor ViewMotor;
        public readonly DataQualityModel QualityModel;
        public readonly bool IsAutoSelectionWrtRatedCurrent;

        /// <summary>
        /// Parameter order differs from field order, with viewMotor coming before filterer, so
        /// positional callers must match it. No argument is checked for null.
        /// </summary>
        public SaveModel(string saveVersion, string minimumApplicationVersion, CalculationModel calculationModel, Motor viewMotor, SoftStarterFilterer filterer, ReportHeaderData reportHeaderData, DataQualityModel qualityModel, bool isAutoSelectionWrtRatedCurrent)
        {
            CalculationModel = calculationModel;
            Filterer = filterer;
            ReportHeaderData = reportHeaderData;
            ViewMotor = viewMotor;
            QualityModel = qualityModel;
            Version = saveVersion;
            MinimumRequiredApplicationVersion = minimumApplicationVersion;
            IsAutoSelectionWrtRatedCurrent = isAutoSelectionWrtRatedCurrent;
        }
    }
}
