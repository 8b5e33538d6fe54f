using System.Text;
using ExcelDataReader;
using RALRANOR_3RW.Presenter.Commands;
using RALRANOR_3RW.Presenter.Interface;

namespace Ralranor.Engine
{
    /// <summary>
    /// Reads the motor and load import templates (.xls and .xlsx) from the first worksheet with
    /// ExcelDataReader: numbers come as double, texts as string, empty cells as null. The motor
    /// template is a row per motor after the version row; the load template is one row, its
    /// columns those of LoadImportDataIndices.
    /// </summary>
    public sealed class ExcelTemplateReadingService : IMotorTemplateReadingService, ILoadTemplateReadingService
    {
        /// <summary>
        /// The columns the import commands read: a motor's up to its efficiency class (19), a
        /// load's up to the last of its 11 torque points.
        /// </summary>
        private const int MotorColumns = 20;
        private const int LoadColumns = (int)LoadImportDataIndices.TorqueSpeedCurveYAxisFirstPoint + 11;

        static ExcelTemplateReadingService()
        {
            // The .xls format keeps its texts in the old code pages.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// The reader is part of the app, so no spreadsheet program has to be installed.
        /// </summary>
        public bool IsMinimumRequiredExcelInstalled => true;

        /// <summary>
        /// The rows up to the first without any value, which ends the import (a formatted but
        /// empty row, or the gap before a note below the motors).
        /// </summary>
        public IEnumerable<object> GetMotorData(string filePath)
        {
            return ReadRows(filePath, MotorColumns).TakeWhile(row => row.Any(cell => cell != null)).ToList();
        }

        /// <summary>
        /// The first row.
        /// </summary>
        public IEnumerable<object> GetLoadData(string filePath)
        {
            return ReadRows(filePath, LoadColumns).First();
        }

        /// <summary>
        /// Each row at least as wide as the columns read: a column the sheet lacks is an empty
        /// cell, which the commands report (or, for the load curve, replace by the curve of the
        /// load type).
        /// </summary>
        private static List<List<object>> ReadRows(string filePath, int columns)
        {
            var rows = new List<List<object>>();
            using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                while (reader.Read())
                {
                    rows.Add(Enumerable.Range(0, Math.Max(reader.FieldCount, columns)).Select(i => i < reader.FieldCount ? reader.GetValue(i) : null).ToList());
                }
            }
            return rows;
        }
    }
}
