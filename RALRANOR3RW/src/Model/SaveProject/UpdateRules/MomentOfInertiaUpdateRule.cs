/*
 * For saves of versions 01.01 and 01.02, re-estimates the load's moment of inertia and reports the
 * old and new values when their displayed text differs.
 */
using RALRANOR_3RW.Helpers;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class MomentOfInertiaUpdateRule : SaveModelUpdateRule
    {
        protected override bool AppliesTo(string modelVersion)
        {
            if (modelVersion == SaveModelVersions.Version_01_01 || modelVersion == SaveModelVersions.Version_01_02)
                return true;

            return false;
        }

        protected override UpdateRule OperateRule(SaveModel model)
        {
            var load = model.CalculationModel.Load;

            // The old value is captured as rounded, culture-formatted text when OperateRule runs,
            // before the delegate changes anything.
            var oldMomentOfInertia = load.MomentOfInertia.RoundAwayFromZero(load.GetScale(s => s.MomentOfInertia)).ToStringCultureSpecific();

            return
                () =>
                {
                    var momentOfInertiaEstimator = new MomentOfInertiaEstimationService(model.CalculationModel.Motor, load);
                    // The estimator is always constructed, but its result is applied only when the
                    // load has an estimator type other than None.
                    if (load.MomentOfInertiaEstimatorType != MomentOfInertiaEstimatorType.None)
                    {
                        load.MomentOfInertia = momentOfInertiaEstimator.EstimationResult;
                    }

                    var newMomentOfInertia = load.GetScaledValueAsString(s => s.MomentOfInertia);

                    // The comparison is on scaled text, so a change that disappears in rounding
                    // gives no notice. For example, 0.1234 and 0.1231 shown at three decimals both
                    // read 0.123.
                    if (oldMomentOfInertia != newMomentOfInertia)
                    {
                        return NotificationMessage.MomentOfInertiaUpdateRuleNotice(oldMomentOfInertia, newMomentOfInertia,
                            load.GetUnit(s => s.MomentOfInertia));
                    }

                    return NotificationMessage.Empty;
                };
        }
    }
}
