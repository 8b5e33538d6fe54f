/*
 * Imports motors from a spreadsheet template that the user picks. It first checks that Excel is
 * available, then reads the rows, rejects a workbook whose first row carries a different template
 * version, and drops that row. Every remaining row is validated cell by cell, with each problem
 * both shown and recorded in the error container. Only when all rows pass and the service accepts
 * the whole batch are the rows imported one by one, each mapped by fixed column positions to an SI
 * MotorInput whose pole count is estimated from frequency and rated speed. The user-interaction
 * service comes from the command data and is stored in a field that the helpers read, so it is set
 * before any reading starts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class ImportMotorTemplateCommand : ICommand<ImportMotorTemplateCommandData>
    {
        private readonly IApplicationSettings applicationSettings;
        private readonly IImportMotorTemplateService service;
        private readonly IMotorTemplateReadingService readingService;
        private readonly IMotorImportErrorContainer importErrorContainer;
        /// <summary>
        /// Not readonly because it is replaced on each execution with the service carried by that
        /// call's command data.
        /// </summary>
        private IUserInteractionService userInteractionService;

        public ImportMotorTemplateCommand(
            IApplicationSettings settings,
            IImportMotorTemplateService createService,
            IMotorTemplateReadingService motorTemplateReadingService,
            IMotorImportErrorContainer motorImportErrorContainer)
        {
            this.service = createService;
            this.applicationSettings = settings;
            this.readingService = motorTemplateReadingService;
            this.importErrorContainer = motorImportErrorContainer;
        }

        /// <summary>
        /// Executes the ImportMotorTemplateCommand.
        /// </summary>
        public void Execute(ImportMotorTemplateCommandData commandData)
        {
            // ExecuteAsync contains no await, so it runs to completion synchronously before
            // Execute returns.
            this.ExecuteAsync(commandData);
        }

        private async void ExecuteAsync(ImportMotorTemplateCommandData commandData)
        {
            // Must come first: GetData, IsDataValid and the notification helpers all use this
            // field.
            this.userInteractionService = commandData.UserInteractionService;
            var data = this.GetData()?.ToList();
            var result = true;
            if (data?.Count > 0)
            {
                // Rows that are not object sequences are filtered out by OfType and never
                // validated or imported.
                foreach (var list in data.OfType<IEnumerable<object>>().Select(list => list?.ToList()))
                {
                    // A null or empty row ends the whole command at once, so no row is imported
                    // and later rows are not checked.
                    if (list is null || !list.Any())
                    {
                        return;
                    }

                    // The loop keeps going after a failure so that errors from every row are
                    // reported before the import is abandoned.
                    if (!this.IsDataValid(list))
                    {
                        result = false;
                    }
                }

                if (!result)
                {
                    return;
                }

                // The rows are mapped again here because validation works on raw cells; the batch
                // check needs the converted inputs together with the initial item.
                var motorInput = data.OfType<IEnumerable<object>>().Select(list => list.ToList())
                    .Select(this.CreateMotorInputFromTemplateData).ToList();
                result = this.service.ValidateMotorsData(motorInput, commandData.InitialItem);
            }

            if (!result)
            {
                return;
            }

            result = true;
            FormResult<Motor> importResult = null;
            // With no data this loop does not run, importResult stays null and nothing is
            // published.
            foreach (var list in data.OfType<IEnumerable<object>>().Select(list => list.ToList()))
            {
                var input = this.CreateMotorInputFromTemplateData(list);
                importResult = this.service.ImportMotorWithoutForm(input, commandData.InitialItem);
                // A failed row clears the flag, but the remaining rows are still imported.
                if (importResult is null || importResult.State != ResultState.Ok || importResult?.Data is null)
                {
                    result = false;
                }
            }

            // Only the last row's result is published, and only when every row imported
            // successfully.
            if (result && importResult != null && importResult.State == ResultState.Ok && importResult?.Data != null)
            {
                EventAggregator.Instance.Publish(new ItemCreated<Motor>(importResult.Data));
            }
        }

        private IEnumerable<object> GetData()
        {
            // Without a suitable Excel the user is told and an empty sequence is returned, which
            // ExecuteAsync treats as nothing to import.
            if (!this.readingService.IsMinimumRequiredExcelInstalled)
            {
                this.userInteractionService.ShowNotification(NotificationMessage.NoValidExcelVersionInstalled);
                return Enumerable.Empty<object>();
            }

            var filePath = this.userInteractionService.GetOpenFilePath(
                this.applicationSettings.ProjectFileFolder,
                this.applicationSettings.ExcelFilesFilter);
            // An empty path means the file dialog was cancelled; this returns quietly, with no
            // notification.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return Enumerable.Empty<object>();
            }

            try
            {
                var dataList = this.readingService.GetMotorData(filePath).ToList();
                var list = dataList.First() as IEnumerable<object>;
                // The first row holds the template version; integer cells in it are replaced by
                // null before the check.
                var versionRow = list?.Select(
                    l => l is int ? null : l);
                // If the first row is not an object sequence, versionRow is null and this throws,
                // as First does on an empty workbook; both land in the catch below.
                if (!this.IsVersionValid(versionRow.First()))
                {
                    var fileDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    // The message gets the first two version-row cells and the directory of the
                    // running assembly.
                    this.userInteractionService.ShowNotification(NotificationMessage.ImportTemplateFileVersionIsWrong(
                        Convert.ToString(versionRow.FirstOrDefault()),
                        Convert.ToString(versionRow.ElementAtOrDefault(1)), fileDirectory));
                    return Enumerable.Empty<object>();
                }

                // The version row is removed so callers receive only motor rows.
                dataList.RemoveAt(0);
                return dataList;
            }
            catch (Exception)
            {
                this.userInteractionService.ShowNotification(NotificationMessage.FailedToOpenImportTemplate);
                return Enumerable.Empty<object>();
            }
        }

        private bool IsVersionValid(object templateVersion)
        {
            // A numeric cell is formatted with one decimal and the invariant culture, so 2 becomes
            // "2.0" and 1.0 stays "1.0" before it is compared with the supported version string.
            if (templateVersion is double)
            {
                return ((double)templateVersion).ToString("F1", CultureInfo.InvariantCulture) ==
                       this.applicationSettings.SupportedImportTemplateVersion;
            }

            return Convert.ToString(templateVersion) == this.applicationSettings.SupportedImportTemplateVersion;
        }

        private MotorInput CreateMotorInputFromTemplateData(List<object> dataList)
        {
            var motor = new MotorInput(MetricSystem.SI);
            motor.IsUserDefined = true;
            // Fixed column layout: 2 name, 3 manufacturer, 4 order number, 5 curve type, 6 to 14
            // torque, breakdown, pull-up, current and power values, 15 frequency, 16 voltage, 17
            // rated speed, 18 inertia, 19 efficiency class.
            motor.UpdateProperty(m => m.Manufacturer, Convert.ToString(dataList[3]));
            motor.UpdateProperty(m => m.OrderNo, Convert.ToString(dataList[4]));
            this.UpdateProperty<Motor>(motor, m => m.RatedTorque, dataList[6]);
            this.UpdateProperty<Motor>(motor, m => m.DOLRelStartingTorque, dataList[7]);
            // Spaces and slashes are stripped before parsing, so a cell such as "Design B/C/E" is
            // parsed as "DesignBCE".
            motor.CurveDesign = dataList[5].ToString()!.Replace(" ", string.Empty).Replace("/", string.Empty)
                .AsEnum<CurveDesignType>();
            // Runs after CurveDesign is assigned from the row, so the switch sees the row's curve type.
            SetCurveTypeDependentProperties(motor, dataList);
            this.UpdateProperty<Motor>(motor, m => m.RatedCurrent, dataList[12]);
            this.UpdateProperty<Motor>(motor, m => m.DOLStartingCurrentFactor, dataList[13]);
            this.UpdateProperty<Motor>(motor, m => m.RatedPower, dataList[14]);
            // Frequency is converted directly rather than through the scaled helper used for most
            // other values.
            motor.UpdateProperty(m => m.Frequency, Convert.ToDouble(dataList[15]));
            this.SetVoltageProperty(motor, Convert.ToDouble(dataList[16]));
            this.UpdateProperty<Motor>(motor, m => m.RatedSpeed, dataList[17]);
            this.UpdateProperty<Motor>(motor, m => m.MomentOfInertia, dataList[18]);
            motor.EfficiencyType = dataList[19].ToString()!.Replace(" ", string.Empty).AsEnum<EfficiencyClassType>();
            // Uses the frequency and the scaled rated speed that were set above, so it must run
            // after both.
            motor.NumberOfPoles = EstimateNumberOfPoles(motor.Frequency, motor.RatedSpeed);
            // Setting the design again re-evaluates the fields, the rated speed among them, against
            // the estimated poles and rebuilds the curves.
            motor.CurveDesign = motor.CurveDesign;
            motor.MotorName = dataList[2].ToString();
            return motor;
        }

        private void SetCurveTypeDependentProperties(MotorInput motor, List<object> dataList)
        {
            // Only DesignA and DesignBCE read columns 8 to 11; any value outside the three handled
            // designs throws.
            switch (motor.CurveDesign)
            {
                case CurveDesignType.DesignA:
                {
                    this.UpdateProperty<Motor>(motor, m => m.DOLRelBreakdownTorque, dataList[8]);
                    this.UpdateProperty<Motor>(motor, m => m.DOLRelBreakdownSpeed, dataList[9]);
                    break;
                }

                case CurveDesignType.DesignBCE:
                {
                    this.UpdateProperty<Motor>(motor, m => m.DOLRelBreakdownTorque, dataList[8]);
                    this.UpdateProperty<Motor>(motor, m => m.DOLRelBreakdownSpeed, dataList[9]);
                    this.UpdateProperty<Motor>(motor, m => m.DOLRelPullUpTorque, dataList[10]);
                    this.UpdateProperty<Motor>(motor, m => m.DOLRelPullUpSpeed, dataList[11]);
                    break;
                }

                case CurveDesignType.DesignD:
                {
                    break;
                }

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void SetVoltageProperty(MotorInput motor, double value)
        {
            // The voltage range becomes a one-element collection holding the row's value, and the
            // supply voltage is then set to that same value.
            motor.VoltageRange = new Collection<double>(new[] { value });
            motor.UpdateProperty(m => m.SupplyVoltage, value);
        }

        /// <summary>
        /// Checks one row, showing a notification and logging an error for each failed check; all
        /// checks run so every problem in the row is reported. The rated speed is checked only
        /// against a valid frequency.
        /// </summary>
        private bool IsDataValid(List<object> dataList)
        {
            var result = true;
            var motorReference = new MotorInput(MetricSystem.SI);

            // Column 2 is the motor name; Trim makes a whitespace-only name count as missing.
            if (string.IsNullOrEmpty(dataList.ElementAtOrDefault(2)?.ToString()?.Trim()))
            {
                this.userInteractionService.ShowNotification(NotificationMessage.ValueIsRequired("Name"));
                this.AddNotification(
                    dataList.ElementAtOrDefault(2)?.ToString() ?? string.Empty,
                    NotificationMessage.ValueIsRequired("Name").Message);
                result = false;
            }

            if (!dataList[5].IsEnumeration<CurveDesignType>())
            {
                this.ShowNotification(
                    dataList.ElementAtOrDefault(2)?.ToString() ?? string.Empty,
                    "CurveType_Description");
                this.AddNotification(
                    dataList.ElementAtOrDefault(2)?.ToString() ?? string.Empty,
                    NotificationMessage.ValueIsInvalidOrEmpty("CurveType_Description").Message);
                result = false;
            }

            // Frequency and voltage must be among the options offered by a fresh SI reference
            // motor.
            var isFrequencyValid = dataList[15].IsOptionOf<Motor>(motorReference, m => m.Frequency);
            if (!isFrequencyValid)
            {
                this.ShowNotification(
                    dataList.ElementAtOrDefault(2)?.ToString() ?? string.Empty,
                    motorReference.GetDescription(m => m.Frequency));
                this.AddNotification(
                    dataList.ElementAtOrDefault(2)?.ToString() ?? string.Empty,
                    NotificationMessage.ValueIsInvalidOrEmpty(
                            motorReference.GetDescription(m => m.Frequency)).Message);
                result = false;
            }

            if (!dataList[16].IsOptionOf<Motor>(motorReference, m => m.SupplyVoltage))
            {
                this.ShowNotification(
                    dataList.ElementAtOrDefault(2)?.ToString() ?? string.Empty,
                    motorReference.GetDescription(m => m.SupplyVoltage));
                this.AddNotification(
                    dataList.ElementAtOrDefault(2)?.ToString() ?? string.Empty,
                    NotificationMessage.ValueIsInvalidOrEmpty(
                            motorReference.GetDescription(m => m.SupplyVoltage)).Message);
                result = false;
            }

            if (isFrequencyValid &&
                !this.IsRatedSpeedValid(
                    dataList[2]?.ToString() ?? string.Empty,
                    dataList[17],
                    dataList[15].AsDouble()))
            {
                result = false;
            }

            if (!dataList[19].IsEnumeration<EfficiencyClassType>())
            {
                this.ShowNotification(
                    dataList.ElementAtOrDefault(2)?.ToString() ?? string.Empty,
                    "EfficiencyClassColumn_Description");
                this.AddNotification(
                    dataList.ElementAtOrDefault(2)?.ToString() ?? string.Empty,
                    NotificationMessage.ValueIsInvalidOrEmpty("EfficiencyClassColumn_Description").Message);
                result = false;
            }

            // The container is not cleared here, so its count includes errors from earlier rows
            // and this notice can repeat for later rows.
            if (this.importErrorContainer.ErrorCount > 1)
            {
                this.userInteractionService.ShowNotification(NotificationMessage.MultipleErrorsWhileMotorImport());
            }

            return result;
        }

        private void ShowNotification(string motorId, string valueDescriptionId)
        {
            // Wraps the generic invalid-or-empty text together with the column description and
            // motor name into a single import error message.
            var invalidMessage = NotificationMessage.ValueIsInvalidOrEmpty(valueDescriptionId);
            this.userInteractionService.ShowNotification(NotificationMessage.ErrorOnMotorImport(
                valueDescriptionId,
                motorId,
                invalidMessage.Message));
        }

        private void AddNotification(string motorId, string message)
        {
            // Records the error under the motor's name so that it can be listed after the import.
            this.importErrorContainer.AddError(new MotorImportError(
                motorId,
                message));
        }

        private void UpdateProperty<T>(T instance, Expression<Func<T, double>> expression, object value)
            where T : ModelBase<T>
        {
            // The raw cell is converted through AsScaledDouble for the target property before it
            // is stored.
            instance.UpdateProperty(expression, value.AsScaledDouble(instance, expression));
        }

        private bool IsRatedSpeedValid(string motorId, object value, double frequency)
        {
            var motor = new MotorInput(MetricSystem.SI) { Frequency = frequency };
            // The pole numbers allowed at this frequency are the keys of the NumberOfPoles value
            // dictionary.
            var allowedPoleNumbers = motor.GetValueDictionary(m => m.NumberOfPoles).Select(d =>
            {
                return Convert.ToDouble(d.Key);
            }).ToList();

            //// The Ratedspeed has to be within the range imposed by the minimum and maximum number of poles
            motor.NumberOfPoles = allowedPoleNumbers.Max();
            // More poles give a lower speed, so the lower limit is taken at the largest pole count
            // and the upper limit at the smallest.
            var minLimit = motor.GetLowerLimit(m => m.RatedSpeed);
            motor.NumberOfPoles = allowedPoleNumbers.Min();
            var maxLimit = motor.GetUpperLimit(m => m.RatedSpeed);

            var accepted = value.AsScaledDouble<Motor>(motor, m => m.RatedSpeed);

            // Both bounds are inclusive.
            var isValid = accepted <= maxLimit && accepted >= minLimit;
            if (!isValid)
            {
                var invalidMessage = NotificationMessage.ValueEmptyOrOutOfRange(
                    motor.GetDescription(m => m.RatedSpeed),
                    minLimit.ToStringCultureSpecific(),
                    motor.GetUnit(m => m.RatedSpeed),
                    maxLimit.ToStringCultureSpecific(),
                    motor.GetUnit(m => m.RatedSpeed));
                this.userInteractionService.ShowNotification(NotificationMessage.ErrorOnMotorImport(
                    motor.GetDescription(m => m.RatedSpeed),
                    motorId,
                    invalidMessage.Message));
                // A null name is replaced with an empty string before the error is recorded.
                this.AddNotification(motorId ?? string.Empty, invalidMessage.Message);
            }

            return isValid;
        }

        private static double EstimateNumberOfPoles(double userFrequency, double userRatedSpeed)
        {
            // Rearranges speed = 120 × frequency / poles. For example, 50 Hz at 1450 rpm gives
            // 6000 / 1450 ≈ 4.138.
            var roughEstimate = 120 * userFrequency / userRatedSpeed;

            // Estimates below 12 are raised by 1 %, larger ones by 0.1 %. For example, 50 Hz at
            // 3020 rpm gives about 1.987, which becomes about 2.007 and so no longer falls below
            // 2.
            var increaseFactor = roughEstimate < 12 ? 1.010 : 1.001;

            var poleCountEstimate = roughEstimate * increaseFactor;
            // The result of FloorToEvenNumber is capped at 16.
            return Math.Min(16, poleCountEstimate.FloorToEvenNumber());
        }
    }
}
