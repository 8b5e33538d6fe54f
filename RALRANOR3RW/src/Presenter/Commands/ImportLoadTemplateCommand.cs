/*
 * Imports a load from an Excel template chosen by the user and hands it to the item creation
 * service. ExecuteAsync reads the template row through GetData, which checks Excel, the file path
 * and the template version, and returns an empty list once it has notified the user of a failure.
 * CreateLoadFromTemplateData then fills a new SI load in a fixed order: curve, designation, rated
 * speed, power or torque, and moment of inertia last, which may be estimated from the
 * starting-time and motor cells. A successfully created load is announced through the event
 * aggregator. The dialog service comes from each call's command data and is kept in a field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class ImportLoadTemplateCommand : ICommand<ImportLoadTemplateCommandData>
    {
        private readonly IApplicationSettings applicationSettings;
        private readonly IItemCreationService<Load> creationService;
        private readonly ILoadTemplateReadingService readingService;
        /// <summary>
        /// Not readonly because it is set from the command data at the start of each ExecuteAsync,
        /// and GetData relies on it being set first.
        /// </summary>
        private IUserInteractionService userInteractionService;
        /// <summary>
        /// Template flag value meaning that rated power, rather than torque at rated speed, is the
        /// benchmark; compared with the RatedPowerOrTorqueAtRatedSpeed cell.
        /// </summary>
        private readonly double ratedPowerBenchmarkForLoadCreationConstant = 1;

        public ImportLoadTemplateCommand(IApplicationSettings settings, IItemCreationService<Load> createService, ILoadTemplateReadingService loadTemplateReadingService)
        {
            creationService = createService;
            applicationSettings = settings;
            readingService = loadTemplateReadingService;
        }

        public void Execute(ImportLoadTemplateCommandData commandData)
        {
            // Starts ExecuteAsync without awaiting it, so Execute can return while item creation
            // is still pending.
            ExecuteAsync(commandData);
        }

        public async Task ExecuteAsync(ImportLoadTemplateCommandData commandData)
        {
            userInteractionService = commandData.UserInteractionService;

            // An empty list means GetData has already shown a notification or the user cancelled,
            // so the import just stops.
            List<object> data = GetData().ToList();

            if(!data.Any())
            {
                return;
            }

            // Checked before the load is built, because PredefinedCurve throws when the type cell
            // is not a LoadType value.
            if(!data[(int)LoadImportDataIndices.LoadType].IsEnumeration<LoadType>())
            {
                userInteractionService.ShowNotification(NotificationMessage.LoadTypeIsInvalidForImport);
                return;
            }

            Load load = CreateLoadFromTemplateData(data.ToList());

            FormResult<Load> result = await creationService.CreateItem(FormType.CreateNew, load, commandData.MotorRatedSpeed, false);

            // Only an Ok result that carries data is published; any other result ends the import
            // silently.
            if(result.State == ResultState.Ok && result.Data != null)
            {
                EventAggregator.Instance.Publish(new ItemCreated<Load>(result.Data));
            }
        }

        private IEnumerable<object> GetData()
        {
            // Each early exit returns an empty sequence, which ExecuteAsync treats as a stop; only
            // the cancelled file dialog skips a notification.
            if(!readingService.IsMinimumRequiredExcelInstalled)
            {
                userInteractionService.ShowNotification(NotificationMessage.NoValidExcelVersionInstalled);
                return Enumerable.Empty<object>();
            }
            string filePath = userInteractionService.GetOpenFilePath(applicationSettings.ProjectFileFolder,
                                                                      applicationSettings.ExcelFilesFilter);
            if(string.IsNullOrWhiteSpace(filePath))
            {
                return Enumerable.Empty<object>();
            }
            try
            {
                // Integer cells are replaced by null before any index is read. The index reads sit
                // inside the try, so a row too short to reach TemplateVersion also ends in
                // FailedToOpenImportTemplate.
                object[] dataList = readingService.GetLoadData(filePath).Select(l => l is int ? null : l).ToArray();

                if(!IsVersionValid(dataList[(int)LoadImportDataIndices.TemplateVersion]))
                {
                    // The mismatch message shows the file's version, the value at index 1 of the
                    // row and the folder of the running assembly.
                    string fileDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                    userInteractionService.ShowNotification(NotificationMessage.ImportTemplateFileVersionIsWrong(
                                                            Convert.ToString(dataList[(int)LoadImportDataIndices.TemplateVersion]),
                                                            Convert.ToString(dataList[1]),
                                                            fileDirectory));
                    return Enumerable.Empty<object>();
                }

                return dataList;
            }
            catch(Exception)
            {
                userInteractionService.ShowNotification(NotificationMessage.FailedToOpenImportTemplate);
                return Enumerable.Empty<object>();
            }
        }

        private bool IsVersionValid(object templateVersion)
        {
            // A numeric version is formatted with one decimal in the invariant culture, so a cell
            // read as 2 becomes "2.0" and matches only a setting of "2.0"; any other value is
            // compared in its string form.
            if(templateVersion is double)
            {
                return ((double)templateVersion).ToString("F1", CultureInfo.InvariantCulture) == applicationSettings.SupportedImportTemplateVersion;
            }
            return Convert.ToString(templateVersion) == applicationSettings.SupportedImportTemplateVersion;
        }

        /// <summary>
        /// Rated speed must be set before UpdateMomentOfInertia runs, because Estimate returns NaN
        /// when the load's RatedSpeed has errors.
        /// </summary>
        private Load CreateLoadFromTemplateData(List<object> dataList)
        {
            var inputLoad = new Load(MetricSystem.SI)
            {
                IsUserDefined = true
            };

            UpdateCurve(inputLoad, dataList);
            
            inputLoad.UpdateProperty(l => l.Designation, Convert.ToString(dataList[(int)LoadImportDataIndices.Description]));
            
            UpdateProperty(inputLoad, l => l.RatedSpeed, dataList[(int)LoadImportDataIndices.RatedSpeed]);
            
            UpdateRatedPowerRatedSpeedTriple(inputLoad, dataList);
            UpdateMomentOfInertia(inputLoad, dataList);

            return inputLoad;
        }
        
        
        
        private void UpdateMomentOfInertia(Load inputLoad, List<object> dataList)
        {
            // A NaN from the cell triggers estimation from the starting-time and motor cells.
            double momentOfInertia = dataList[(int)LoadImportDataIndices.MomentOfInertia].AsScaledDouble(inputLoad, l => l.MomentOfInertia);

            if(double.IsNaN(momentOfInertia))
            {
                momentOfInertia = EstimateMomentOfInertia(dataList, inputLoad);
                // Runs after the estimate, so it replaces the KnownStartingTime type that
                // EstimateMomentOfInertia assigned.
                inputLoad.MomentOfInertiaEstimatorType = MomentOfInertiaEstimatorType.None;
            }
            
            // Writes either the cell value or the estimate, and the estimate itself is NaN when
            // estimation was not possible.
            UpdateProperty(inputLoad, l => l.MomentOfInertia, momentOfInertia);
        }

        private void UpdateRatedPowerRatedSpeedTriple(Load inputLoad, IEnumerable<object> dataList)
        {
            // A flag cell equal to 1 takes rated power from the Power cell; any other value, NaN
            // included, takes torque at rated speed from the AbsTorque cell.
            inputLoad.IsRatedPowerBenchmarkForLoadCreation = dataList.ElementAt((int)LoadImportDataIndices.RatedPowerOrTorqueAtRatedSpeed).AsDouble()
                .Equals(ratedPowerBenchmarkForLoadCreationConstant); 

            if(inputLoad.IsRatedPowerBenchmarkForLoadCreation)
            {
                UpdateProperty(inputLoad, l => l.RatedPower, dataList.ElementAt((int)LoadImportDataIndices.Power));
            }
            else
            {
                UpdateProperty(inputLoad, l => l.AbsTorqueAtRatedSpeed, dataList.ElementAt((int)LoadImportDataIndices.AbsTorque));
            }
        }

        private void UpdateCurve(Load inputLoad, List<object> dataList)
        {
            Curve dolCurve;
            // Exactly 11 speed values are taken, while the torque values run to the end of the
            // row.
            object[] speedValues = dataList.Skip((int)LoadImportDataIndices.TorqueSpeedCurveXAxisFirstPoint)
                .Take(11).ToArray();
            object[] torqueValues = dataList.Skip((int)LoadImportDataIndices.TorqueSpeedCurveYAxisFirstPoint).ToArray();

            // Both axes must pass the range check; otherwise the curve comes from the predefined
            // load of the template's type.
            if(AllPointsProvided(speedValues, torqueValues))
            {
                dolCurve = new Curve(speedValues.Select(o => o.AsDouble()), torqueValues.Select(o => o.AsDouble()));
            }
            else
            {
                dolCurve = PredefinedCurve(dataList[(int)LoadImportDataIndices.LoadType]);
            }

            inputLoad.DOLTorqueOverSpeedCurve = dolCurve;
        }

        private static Curve PredefinedCurve(object type)
        {
            if(!type.IsEnumeration<LoadType>())
            {
                throw new ArgumentOutOfRangeException(nameof(type),
                                                  @"type is not in the range of defined load types");
            }

            LoadType loadType = type.ToString().AsEnum<LoadType>();

            // Single throws unless exactly one predefined load has this type.
            Load defaultLoad = Load.PredefinedLoadTypes.Single(s => s.LoadType == loadType);

            CurveType curveType = defaultLoad.DOLTorqueOverSpeedCurve.CurveType;
            // Constant and linear curves are rebuilt from the curve type alone; any other curve
            // type copies the default load's points into a new curve.
            if(curveType == CurveType.Constant || curveType == CurveType.Linear)
            {
                return Curve.GetCurve(defaultLoad.DOLTorqueOverSpeedCurve.CurveType);
            }

            return new Curve(defaultLoad.DOLTorqueOverSpeedCurve.Points, 0);
        }

        private static bool AllPointsProvided(object[] torqueSpeedCurveXAxis, object[] torqueSpeedCurveYAxis)
        {
            // Each value is rounded to no decimals before the range check, so 99.6 is checked as
            // 100.
            return torqueSpeedCurveYAxis.All(IsBetween0And100) && torqueSpeedCurveXAxis.All(IsBetween0And100);
        }
        
        private static bool IsBetween0And100(object value) => value.AsDouble().RoundAwayFromZero(0).IsBetween(0, 100);

        private double EstimateMomentOfInertia(List<object> dataList, Load load)
        {
            // The estimator type is set before any early return, so it holds even when NaN comes
            // back.
            load.MomentOfInertiaEstimatorType = MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownStartingTime;

            // A starting-time type cell of exactly 2 selects DOL; every other value falls through
            // to SD.
            if(dataList[(int)LoadImportDataIndices.StartingTimeType].AsDouble().Equals(2))
            {
                load.StartingTimeType = StartingTimeType.DOL;

                // A missing starting time for the chosen type ends estimation with NaN before
                // StartingTime is touched.
                if(double.IsNaN(dataList[(int)LoadImportDataIndices.DOLStartingTime].AsDouble()))
                {
                    return double.NaN;
                }

                UpdateProperty(load, l => l.StartingTime, dataList[(int)LoadImportDataIndices.DOLStartingTime]);

                return Estimate(dataList, load);
            }

            load.StartingTimeType = StartingTimeType.SD;

            if(double.IsNaN(dataList[(int)LoadImportDataIndices.SDStartingTime].AsDouble()))
            {
                return double.NaN;
            }

            UpdateProperty(load, l => l.StartingTime, dataList[(int)LoadImportDataIndices.SDStartingTime]);

            return Estimate(dataList, load);
        }

        private double Estimate(List<object> dataList, Load load)
        {
            double motorRatedSpeed = dataList[(int)LoadImportDataIndices.MotorRatedSpeed].AsDouble();
            double motorRatedPower = dataList[(int)LoadImportDataIndices.MotorRatedPower].AsDouble();

            // A temporary SI motor carries the template's motor rated speed and power into the
            // estimation service, so both values pass through the model's validation.
            var motor = new Motor(MetricSystem.SI);

            UpdateProperty(motor, m => m.RatedSpeed, motorRatedSpeed);
            UpdateProperty(motor, m => m.RatedPower, motorRatedPower);

            // A validation error on the load's starting time or rated speed, or on the motor's
            // speed or power, yields NaN instead of an estimate.
            if(load.HasErrors(l => l.StartingTime))
            {
                return double.NaN;
            }
            
            if(load.HasErrors(l => l.RatedSpeed))
            {
                return double.NaN;
            }
            
            if(motor.HasErrors(m => m.RatedSpeed))
            {
                return double.NaN;
            }
            
            if(motor.HasErrors(m => m.RatedPower))
            {
                return double.NaN;
            }
            
            var estimationService = new MomentOfInertiaEstimationService(motor, load);

            return estimationService.EstimationResult;
        }
        
        private void UpdateProperty<T>(T instance, System.Linq.Expressions.Expression<Func<T, double>> expression, object value) where T : ModelBase<T>
        {
            // Converts the raw cell through AsScaledDouble for the given property, then stores it
            // through the model's own UpdateProperty; this serves both Load and Motor.
            instance.UpdateProperty(expression, value.AsScaledDouble(instance, expression));
        }
    }
}
