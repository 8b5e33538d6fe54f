/*
 * Maps loads from saves of versions 01.01 to 01.05 onto the current load types. A load whose
 * Designation names a removed type is replaced by the predefined None load. Its torque,
 * starting-time, inertia-estimator and inertia values are carried over, the data quality is
 * recalculated, and a not-supported notice is returned. A load whose LoadType is in the renamed
 * list only yields a renamed notice.
 */
using System.Linq;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public static class LoadNames
    {
        /// <summary>
        /// These are matched against Load.Designation strings, not against LoadType values.
        /// </summary>
        public static readonly string[] RemovedLoadTypes = new [] { "Quadratic", "Linear", "Constant", "InverseProportional" };

        public static readonly LoadType[] UpdatedLoadTypes = new[]
        {
            LoadType.Pump, LoadType.HydraulicPump, LoadType.SmallVentilatorFanBlower, LoadType.LargeVentilatorFanBlower,
            LoadType.MillEmpty, LoadType.MillFull, LoadType.CrusherEmpty, LoadType.CrusherFull, LoadType.Lathe, LoadType.CircularSaw,
            LoadType.Bandsaw, LoadType.PressHydraulic, LoadType.AgitatorEmpty, LoadType.AgitatorFull, LoadType.DrillingMachine,
            LoadType.CentrifugeEmpty, LoadType.CentrifugeFull
        };
    }

    public class LoadTypeUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            var savedVersionsWithOldLoadTypes = new[] { "01.01", "01.02", "01.03", "01.04", "01.05" };
            return savedVersionsWithOldLoadTypes.Any(s => s == modelVersion);
        }

        /// <summary>
        /// The selection state is reset before the data quality is recalculated, so the new quality
        /// reflects that nothing is selected.
        /// </summary>
        private void UpdateDataQualityModel(DataQualityModel qualityModel)
        {
            qualityModel.LoadSelectionState = LoadSelectionState.NoSelection;
            qualityModel.CalculateDataQuality();
        }

        private void PreservePreviousLoadParameters(Load newLoad, Load prevLoad)
        {
            newLoad.TorqueAtRatedSpeed = prevLoad.TorqueAtRatedSpeed;
            newLoad.StartingTimeType = prevLoad.StartingTimeType;
            newLoad.MomentOfInertiaEstimatorType = prevLoad.MomentOfInertiaEstimatorType;

            // Moment of inertia is read in metric units from the old load and passed to
            // UpdateProperty.
            newLoad.UpdateProperty(l => l.MomentOfInertia, prevLoad.GetValueInMetric(l => l.MomentOfInertia));

            // Starting time is copied only when inertia is estimated from a known starting time.
            if (newLoad.MomentOfInertiaEstimatorType == MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownStartingTime)
                newLoad.UpdateProperty(l => l.StartingTime, prevLoad.StartingTime);
        }

        private void SetLoadTypeToNone(CalculationModel calculationModel)
        {
            // Single throws unless exactly one predefined load has LoadType.None.
            var defaultOrNoneLoad = new Load(Load.PredefinedLoadTypes.Single(x => x.LoadType == LoadType.None), false);

            // The new load's metric is set before the old values are copied into it.
            defaultOrNoneLoad.ChangeMetric(calculationModel.Metric);

            PreservePreviousLoadParameters(defaultOrNoneLoad, calculationModel.Load);

            calculationModel.SetLoad(defaultOrNoneLoad);
        }

        protected override UpdateRule OperateRule(SaveModel model)
        {
            return
                () =>
                {
                    bool shouldSetLoadTypeToNone = LoadNames.RemovedLoadTypes.Contains(model.CalculationModel.Load.Designation);
                    bool shouldUpdateNameInNotificationMessages = LoadNames.UpdatedLoadTypes.Contains(model.CalculationModel.Load.LoadType);

                    // The removed-type check wins: such a load returns the not-supported notice
                    // even if its LoadType is also in the renamed list.
                    if (shouldSetLoadTypeToNone)
                    {
                        SetLoadTypeToNone(model.CalculationModel);
                        UpdateDataQualityModel(model.QualityModel);

                        return NotificationMessage.NotSupportedLoadTypeUpdateRuleNotice;
                    }

                    if (shouldUpdateNameInNotificationMessages)
                    {
                        return NotificationMessage.UpdatedLoadTypeUpdateRuleNotice;
                    }

                    return NotificationMessage.Empty;
                };
        }
    }
}
