/*
 * Chooses a motor automatically so that the property named by the selector expression matches the
 * view motor, for the same supply voltage, frequency, pole count and metric system. The first
 * repository is queried first, and the custom repository only when that finds nothing. The result,
 * or null, goes back through UpdateMotor. When a motor is found, a notification first tells
 * whether the match is exact, bigger or smaller and whether the motor is user-defined. The command
 * data sits in a field during Execute so the helpers can read it.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Data;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class SelectMotorAutomaticCommand : ICommand<SelectMotorAutomaticCommandData>
    {
        #region fields
        /// <summary>
        /// Queried before the custom repository; a null repository is skipped by
        /// GetSuitableMotorFrom.
        /// </summary>
        private readonly IMotorRepository siemensRepository;
        private readonly IMotorRepository customRepository;
        /// <summary>
        /// The motor property to match, e.g. m =&gt; m.RatedCurrent; it is passed to the repository
        /// and used for the size comparison.
        /// </summary>
        private Expression<Func<Motor, double>> selector;
        private SelectMotorAutomaticCommandData data;

        #endregion

        #region constructor
        public SelectMotorAutomaticCommand(IMotorRepository siemensRepo, IMotorRepository customRepo)
        {
            siemensRepository = siemensRepo;
            customRepository = customRepo;
        }
        #endregion

        #region methodes
        public void Execute(SelectMotorAutomaticCommandData commandData)
        {
            this.data = commandData;
            this.selector = commandData.Selector;
            // The custom repository is asked only when the first returns null.
            var motor = GetSuitableMotorFrom(siemensRepository) ?? GetSuitableMotorFrom(customRepository);
            if (motor == null)
            {
                data.ShowNotification(NotificationMessage.NoSuitableMotorFound);
                // UpdateMotor(null) still runs, so the caller receives a null motor.
                data.UpdateMotor(null);
            }
            else
            {
                WarnAboutAutomaticMotorSelection(motor);
                data.UpdateMotor(motor);
            }
            // Clearing data keeps later calls from reading this call's inputs.
            this.data = null;
        }

        private Motor GetSuitableMotorFrom(IMotorRepository repo)
        {
            if(repo == null) { return null; }
            // The target value is the view motor's selected property converted by
            // GetValueInMetric.
            return repo.GetSuitableMotor(data.ViewMotor.Metric, data.SupplyData.Voltage, data.SupplyData.Frequency,
                                         data.ViewMotor.NumberOfPoles, data.ViewMotor.GetValueInMetric(selector), selector);
        }

        private void WarnAboutAutomaticMotorSelection(Motor selectedMotor)
        {
            // Expression text such as "m => m.RatedCurrent" splits on '.' into "m => m" and
            // "RatedCurrent"; only the last part is checked, so a selector for another property
            // gives false.
            var isRatedCurrentSelection = data.Selector.ToString().Split('.').Last() == "RatedCurrent";
            // An exact match takes precedence; otherwise the notice depends on whether the chosen
            // motor is bigger or smaller.
            data.ShowNotification(IsExactMatch(selectedMotor) ? ExactMatchNotification(selectedMotor.IsUserDefined, selectedMotor.Manufacturer, isRatedCurrentSelection) : NotExactMatchNotification(selectedMotor, isRatedCurrentSelection));
        }

        private NotificationMessage NotExactMatchNotification(Motor selectedMotor, bool isRatedCurrentSelection)
        {
            return IsSelectedBigger(selectedMotor) ? BiggerMatchNotification(selectedMotor, isRatedCurrentSelection) : SmallerMatchNotification(selectedMotor, isRatedCurrentSelection);
        }

        private NotificationMessage BiggerMatchNotification(Motor selectedMotor, bool isRatedCurrentSelection)
        {
            if (selectedMotor.IsUserDefined)
            {
                return NotificationMessage.AutomaticMotorSelectionBiggerMatchCustom(isRatedCurrentSelection);
            }
            // User-defined motors get the custom notice; otherwise the manufacturer is compared
            // exactly with a fixed name, and any other manufacturer gets the remaining variant.
            return selectedMotor.Manufacturer == "Siemens" ? NotificationMessage.AutomaticMotorSelectionBiggerMatchSiemens(isRatedCurrentSelection) : NotificationMessage.AutomaticMotorSelectionBiggerMatchGarvotor(isRatedCurrentSelection);
        }

        private NotificationMessage SmallerMatchNotification(Motor selectedMotor, bool isRatedCurrentSelection)
        {
            if (selectedMotor.IsUserDefined)
            {
                return NotificationMessage.AutomaticMotorSelectionSmallerMatchCustom(isRatedCurrentSelection);
            }
            return selectedMotor.Manufacturer == "Siemens" ? NotificationMessage.AutomaticMotorSelectionSmallerMatchSiemens(isRatedCurrentSelection) : NotificationMessage.AutomaticMotorSelectionSmallerMatchGarvotor(isRatedCurrentSelection);
        }

        private static NotificationMessage ExactMatchNotification(bool isUserDefined, string manufacturer, bool isRatedCurrentSelection)
        {
            if (isUserDefined)
            {
                return NotificationMessage.AutomaticMotorSelectionExactMatchCustom(isRatedCurrentSelection);
            }
            return manufacturer == "Siemens" ? NotificationMessage.AutomaticMotorSelectionExactMatchSiemens(isRatedCurrentSelection) : NotificationMessage.AutomaticMotorSelectionExactMatchGarvotor(isRatedCurrentSelection);
        }

        private bool IsExactMatch(Motor selectedMotor)
        {
            // Compared after GetScaledValue with a tolerance of 0.0001: 11.00005 against 11 is
            // exact, 11.001 is not.
            return Math.Abs(selectedMotor.GetScaledValue(data.Selector) - data.ViewMotor.GetScaledValue(data.Selector)) <= 0.0001;
        }

        private bool IsSelectedBigger(Motor selectedMotor)
        {
            // Strictly greater; only reached when the values differ by more than the tolerance.
            return selectedMotor.GetScaledValue(data.Selector) > data.ViewMotor.GetScaledValue(data.Selector);
        }
        #endregion
    }

    /// <summary>
    /// Caller inputs and callbacks; ShowNotification and UpdateMotor are invoked synchronously
    /// inside Execute.
    /// </summary>
    public class SelectMotorAutomaticCommandData
    {
        #region properties
        public Supply SupplyData { get; private set; }
        public Motor ViewMotor { get; private set; }
        public Expression<Func<Motor, double>> Selector { get; private set; }
        public Action<NotificationMessage> ShowNotification { get; private set; }
        public Action<Motor> UpdateMotor { get; private set; }
        #endregion

        #region constructor
        public SelectMotorAutomaticCommandData(Motor vMotor, Supply vSupply, Expression<Func<Motor, double>> selector,
                                               Action<NotificationMessage> showNotificationAction, Action<Motor> updateMotorAction)
        {
            SupplyData = vSupply;
            ViewMotor = vMotor;
            Selector = selector;
            ShowNotification = showNotificationAction;
            UpdateMotor = updateMotorAction;
        }
        #endregion
    }
}
