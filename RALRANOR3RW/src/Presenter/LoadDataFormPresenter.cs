/*
 * Runs a modal dialog that creates, copies, edits or imports a load. CreateItem records the mode,
 * the motor speed and the caller's load, builds a working copy in inputLoad, fills the view from
 * it and then awaits view.Run. Each view handler writes the typed text into the copy, checks the
 * torque or power field paired with it for notifications, and redraws through RefreshView, which
 * also redraws the curve and recomputes the gear ratio. Curves chosen elsewhere arrive through the
 * CurveSelected subscription made in the constructor. OK validates the copy, stores it in the
 * custom load repository and sets the result that CreateItem returns.
 */
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Commands;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RALRANOR_3RW.Presenter
{
    public class LoadDataFormPresenter : FormPresenterBase<ILoadDataForm, LoadDataFormPresenter>, IItemCreationService<Load>
    {
        /// <summary>
        /// Answers name availability checks and receives the load on a successful OK, through Add
        /// or Update depending on the mode.
        /// </summary>
        readonly ICustomLoadRepository customLoadRepository;

        /// <summary>
        /// Set by CreateItem. It decides how the copy is built in InitLoadInput and which
        /// repository call OK makes.
        /// </summary>
        FormType formType;
        /// <summary>
        /// The working copy that every handler edits. ResetInputLoad replaces it with a blank load.
        /// </summary>
        Load inputLoad;
        /// <summary>
        /// The caller's load, which the form does not edit. Its Designation is the key for Update
        /// in edit mode, and its Metric is compared in MetricChanged.
        /// </summary>
        Load initialLoad;
        /// <summary>
        /// Returned by CreateItem. Only a successful OK replaces the Cancel result.
        /// </summary>
        FormResult<Load> result;
        /// <summary>
        /// Motor speed supplied by the caller, NaN by default. NaN blanks both the motor speed text
        /// and the gear ratio text.
        /// </summary>
        double motorRatedSpeed;

        /// <summary>
        /// Text box scales come from a fresh SI load, so they are set once, whatever metric the
        /// load edited later uses.
        /// </summary>
        public LoadDataFormPresenter(ILoadDataForm view, ICustomLoadRepository repository, IApplicationController appController) : base(view, appController)
        {
            this.view.Presenter = this;
            this.customLoadRepository = repository;

            EventAggregator.Instance.Subscribe<CurveSelected>(HandleCurveSelect);
            SetTextBoxes();
        }

        /// <summary>
        /// Puts the event's curve into the working copy and redraws the view, so the curve type
        /// list and the plot follow the new curve.
        /// </summary>
        public void HandleCurveSelect(CurveSelected eventData)
        {
            inputLoad.DOLTorqueOverSpeedCurve = eventData.SelectedCurve;
            RefreshView();
        }

        /// <summary>
        /// The order of these steps matters: InitLoadInput must create inputLoad before
        /// InitializeForm and RefreshView read it. The result is reset to Cancel before awaiting,
        /// so closing the form without a successful OK returns Cancel.
        /// </summary>
        public async Task<FormResult<Load>> CreateItem(FormType type, Load currentLoad, double speedOfMotor = double.NaN, bool isSelected = false)
        {
            formType = type;
            motorRatedSpeed = speedOfMotor;
            initialLoad = currentLoad;

            InitLoadInput();

            InitializeForm();
            RefreshView();

            result = new FormResult<Load>(ResultState.Cancel);
            await view.Run();
            return result;
        }

        /// <summary>
        /// Gear ratio is motor speed divided by the load's rated speed, rounded to 2 decimals; for
        /// example 1480 / 740 gives 2. A rated speed of zero or less gives NaN and an empty string,
        /// and so does a NaN motor speed.
        /// </summary>
        string GearRatioAsText
        {
            get
            {
                int gearRatioPrecision = 2;
                var rawValue = inputLoad.RatedSpeed <= 0 ? double.NaN : (motorRatedSpeed) / inputLoad.RatedSpeed;
                if (!double.IsNaN(rawValue))
                    return rawValue.RoundAwayFromZero(gearRatioPrecision).ToStringCultureSpecific();
                return "";
            }
        }

        string MotorSpeedAsText
        {
            get
            {
                // The motor speed is rounded to the same scale the load uses for its own rated
                // speed.
                int motorSpeedRoundCount = inputLoad.GetScale<double>(v => v.RatedSpeed);
                if (!double.IsNaN(motorRatedSpeed))
                    return motorRatedSpeed.RoundAwayFromZero(motorSpeedRoundCount).ToStringCultureSpecific();
                return "";
            }
        }

        /// <summary>
        /// The view's checkbox maps to SI when checked and to ASMS otherwise.
        /// </summary>
        MetricSystem ViewMetricSystem => view.IsMetricSystemSI ? MetricSystem.SI : MetricSystem.ASMS;

        private void InitLoadInput()
        {
            var isInEditMode = formType == FormType.Edit;
            var isInImportMode = formType == FormType.Import;
            var isInCreateNewMode = formType == FormType.CreateNew;

            // Work on a copy so cancelling leaves the caller's load untouched; an imported load
            // starts without the source's notifications. A new load or a copy gets an id of its
            // own, which the repository requires; an edited or imported load keeps its id.
            inputLoad = new Load(initialLoad, generateNewGuid: !isInEditMode && !isInImportMode, keepNotifications: !isInImportMode);

            if (isInCreateNewMode)
                NewLoadInitialConfiguration();

            // A non-empty name that is already taken is replaced by a free suggestion. Edit mode
            // is excluded so that an edited load keeps its own name, which the repository already
            // holds.
            if (initialLoad.Designation != "" && !customLoadRepository.DesignationAvailable(initialLoad.Designation) && !isInEditMode)
                inputLoad.UpdateProperty(l => l.Designation, SuggestNewLoadName(initialLoad.Designation));
        }

        /// <summary>
        /// Passes the current benchmark value (power or torque, chosen by the flag) and the rated
        /// speed back through UpdateProperty without changing them.
        /// </summary>
        private void NewLoadInitialConfiguration()
        {
            if (inputLoad.IsRatedPowerBenchmarkForLoadCreation)
                inputLoad.UpdateProperty(s => s.RatedPower, inputLoad.RatedPower);
            else
                inputLoad.UpdateProperty(s => s.AbsTorqueAtRatedSpeed, inputLoad.AbsTorqueAtRatedSpeed);

            inputLoad.UpdateProperty(s => s.RatedSpeed, inputLoad.RatedSpeed);
        }

        private void InitializeForm()
        {
            view.MotorRatedSpeed = MotorSpeedAsText;
            view.IsMetricSystemSI = inputLoad.Metric == MetricSystem.SI;
            // Only edit mode shows the edit header; create, copy and import all use the create
            // header.
            if (formType == FormType.Edit)
                view.ChangeFormHeaderTextToEdit();
            else
                view.ChangeFormHeaderTextToCreate();

            if (inputLoad != null)
                view.InsertUnitsIntoLabels(
                    inputLoad.GetUnit<double>(l => l.AbsTorqueAtRatedSpeed),
                    inputLoad.GetUnit<double>(l => l.RatedSpeed),
                    inputLoad.GetUnit<double>(l => l.RatedPower),
                    inputLoad.GetUnit<double>(l => l.MomentOfInertia),
                    inputLoad.GetUnit<double>(l => l.RatedSpeed)
                );

            // In import mode only the name can be changed. In both branches the torque/power
            // toggle mirrors the load's benchmark flag.
            if (formType == FormType.Import)
            {
                view.IsRatedPowerValueBeingTyped = inputLoad.IsRatedPowerBenchmarkForLoadCreation;
                view.DisableAllFieldsButLoadName();
            }
            else
            {
                view.EnableAllFields();
                view.IsRatedPowerValueBeingTyped = inputLoad.IsRatedPowerBenchmarkForLoadCreation;
            }
        }

        /// <summary>
        /// The list starts from every CurveType option and drops five of them. Custom is offered
        /// only while the current curve is Custom. Single throws unless exactly one option matches,
        /// so each removed type must appear once in Options.Of&lt;CurveType&gt;().
        /// </summary>
        private void UpdateCurveTypeOptions(CurveType curveType)
        {
            List<KeyValuePair<string, string>> curveOptions = Options.Of<CurveType>().ToList();
            curveOptions.Remove(curveOptions.Single(s => s.Key == CurveType.None.ToString()));
            curveOptions.Remove(curveOptions.Single(s => s.Key == CurveType.Mill.ToString()));
            curveOptions.Remove(curveOptions.Single(s => s.Key == CurveType.Pump.ToString()));
            curveOptions.Remove(curveOptions.Single(s => s.Key == CurveType.Crusher.ToString()));
            curveOptions.Remove(curveOptions.Single(s => s.Key == CurveType.CompressorOpenValve.ToString()));

            if (curveType != CurveType.Custom)
                curveOptions.Remove(curveOptions.Single(s => s.Key == CurveType.Custom.ToString()));

            view.UpdateCurveTypeOptions(curveOptions);
        }

        private void SetTextBoxes()
        {
            Load metricSystemAwareLoad = new Load(MetricSystem.SI);
            view.SetTextBoxProperties(v => v.AbsLoadTorqueAtRatedSpeed, metricSystemAwareLoad.GetScale<double>(v => v.AbsTorqueAtRatedSpeed));
            view.SetTextBoxProperties(v => v.RatedSpeed, metricSystemAwareLoad.GetScale<double>(v => v.RatedSpeed));
            view.SetTextBoxProperties(v => v.RatedPower, metricSystemAwareLoad.GetScale<double>(v => v.RatedPower));
            view.SetTextBoxProperties(v => v.MomentOfInertia, metricSystemAwareLoad.GetScale<double>(l => l.MomentOfInertia));
        }

        private void RefreshView()
        {
            // The option list is rebuilt before the type is assigned, so the type being shown is
            // always one of the choices. Empty values display as empty strings.
            UpdateCurveTypeOptions(inputLoad.DOLTorqueOverSpeedCurve.CurveType);
            view.LoadCurveType = inputLoad.DOLTorqueOverSpeedCurve.CurveType.ToString();
            view.LoadName = inputLoad.Designation ?? "";
            view.AbsLoadTorqueAtRatedSpeed = inputLoad.GetScaledValueAsString(l => l.AbsTorqueAtRatedSpeed) ?? "";
            view.RatedSpeed = inputLoad.GetScaledValueAsString(l => l.RatedSpeed) ?? "";
            view.RatedPower = inputLoad.GetScaledValueAsString(l => l.RatedPower) ?? "";
            view.MomentOfInertia = inputLoad.GetScaledValueAsString(l => l.MomentOfInertia) ?? "";
            DrawCurve(inputLoad.DOLTorqueOverSpeedCurve);

            view.GearRatio = GearRatioAsText;
        }

        /// <summary>
        /// Each point's Y value is a percentage of torque at rated speed. For example, Y 50 with a
        /// torque of 200 plots 100 at the point's X.
        /// </summary>
        private void DrawCurve(Curve curve)
        {
            view.ClearCurve();

            foreach (var point in curve.Points)
            {
                double actualTorqueValue = point.YValue * inputLoad.TorqueAtRatedSpeed / 100;
                view.AddDataPointToLoadTorqueCurve(point.XValue, actualTorqueValue, false, false, "");
            }
        }

        /// <summary>
        /// After torque changes, rated power is checked, and any notification on it is raised at
        /// once.
        /// </summary>
        public void LoadTorqueAtRatedSpeedNominalChanged()
        {
            UpdateModel(inputLoad, l => l.AbsTorqueAtRatedSpeed, view.AbsLoadTorqueAtRatedSpeed);
            PropertyValid(m => m.RatedPower);
            RefreshView();
        }

        public void RatedSpeedValueChanged()
        {
            UpdateModel(inputLoad, l => l.RatedSpeed, view.RatedSpeed);
            // Checks whichever field is not being typed: power typed checks torque, torque typed
            // checks power.
            PropertyValid(view.IsRatedPowerValueBeingTyped ? (System.Linq.Expressions.Expression<Func<Load, double>>)(e => e.AbsTorqueAtRatedSpeed) : (System.Linq.Expressions.Expression<Func<Load, double>>)(e => e.RatedPower));
            RefreshView();
        }

        public void RatedPowerValueChanged()
        {
            UpdateModel(inputLoad, l => l.RatedPower, view.RatedPower);
            PropertyValid(m => m.AbsTorqueAtRatedSpeed);
            RefreshView();
        }

        public void LoadMomentOfInertiaValueChanged()
        {
            UpdateModel(inputLoad, x => x.MomentOfInertia, view.MomentOfInertia);
            RefreshView();
        }

        /// <summary>
        /// Only a non-null curve from GetCurve replaces the current curve and redraws the view.
        /// Notifications are raised either way.
        /// </summary>
        public void SelectedLoadCurveTypeChanged()
        {
            Enum.TryParse(view.LoadCurveType, out CurveType curveType);
            Curve curve = Curve.GetCurve(curveType);
            if (curve != null)
            {
                inputLoad.DOLTorqueOverSpeedCurve = curve;
                RefreshView();
            }
            RaiseNotifyEvent();
        }

        public void LoadNameValueChanged()
        {
            UpdateModel(inputLoad, l => l.Designation, view.LoadName, RefreshView, RefreshView);
        }

        /// <summary>
        /// The name is trimmed first so that validation and the repository see the trimmed value.
        /// When validation fails the form stays open and the result stays Cancel.
        /// </summary>
        public void OkButtonClicked()
        {
            TrimAndReassignLoadName();

            if (formType == FormType.CreateNew || formType == FormType.CreateCopy)
            {
                if (Validate())
                {
                    inputLoad.IsUserDefined = true;
                    customLoadRepository.Add(inputLoad);
                    result = new FormResult<Load>(ResultState.Ok, inputLoad);
                    view.CloseForm();
                }
            }

            // Edit passes the name the load had when the form opened together with the edited
            // copy. Import checks only the name, because its other fields are disabled.
            if (formType == FormType.Edit)
            {
                if (Validate())
                {
                    inputLoad.IsUserDefined = true;
                    customLoadRepository.Update(initialLoad.Designation, inputLoad);
                    result = new FormResult<Load>(ResultState.Ok, inputLoad);
                    view.CloseForm();
                }
            }
            else if (formType == FormType.Import && ValidateLoadName())
            {
                customLoadRepository.Add(inputLoad);
                result = new FormResult<Load>(ResultState.Ok, inputLoad);
                view.CloseForm();
            }
        }

        private bool ValidateLoadName()
        {
            return PropertyValid(m => m.Designation) && LoadNameAvailable();
        }

        /// <summary>
        /// Opens curve editing on the working copy's current curve.
        /// </summary>
        public void EditButtonClicked()
        {
            applicationController.Execute(new EditCurveCommandData(inputLoad.DOLTorqueOverSpeedCurve));
        }

        public void ClearFormButtonClicked()
        {
            ResetForm();
        }

        public void RatedPowerTypeChecked()
        {
            // Assigns the view flag to itself; the value stays as it is.
            view.IsRatedPowerValueBeingTyped = view.IsRatedPowerValueBeingTyped;
            // The flag is copied into the load. Required and out-of-range notifications are
            // cleared for the field that is no longer typed, and the typed field's handler reruns
            // from the view's text.
            inputLoad.IsRatedPowerBenchmarkForLoadCreation = view.IsRatedPowerValueBeingTyped;
            if (view.IsRatedPowerValueBeingTyped)
            {
                inputLoad.RemoveNotification(NotificationMessage.ValueIsRequiredNotificationId, inputLoad.GetDescription<double>(m => m.AbsTorqueAtRatedSpeed));
                inputLoad.RemoveNotification(NotificationMessage.ValueOutOfRangeNotificationId, inputLoad.GetDescription<double>(m => m.AbsTorqueAtRatedSpeed));
                RatedPowerValueChanged();
            }
            else
            {
                inputLoad.RemoveNotification(NotificationMessage.ValueIsRequiredNotificationId, inputLoad.GetDescription<double>(m => m.RatedPower));
                inputLoad.RemoveNotification(NotificationMessage.ValueOutOfRangeNotificationId, inputLoad.GetDescription<double>(m => m.RatedPower));
                LoadTorqueAtRatedSpeedNominalChanged();
            }
        }

        public void MetricChanged()
        {
            // Converts the working copy to the chosen system and relabels units. Any field that is
            // out of range, or whose partner was pushed out of range by it, is blanked and its
            // handler rerun. This clears its value through UpdateModel.
            inputLoad.ChangeMetric(ViewMetricSystem);
            view.FormatMetricDependentLabels(inputLoad.GetUnit<double>(m => m.RatedPower),
                inputLoad.GetUnit<double>(m => m.MomentOfInertia), inputLoad.GetUnit<double>(m => m.AbsTorqueAtRatedSpeed));

            if (FieldHasOutOfRangeNotification(s => s.RatedPower) || IsLoadTorqueAtRatedSpeedSetOutOfRangeByRatedPower())
            {
                view.RatedPower = "";
                RatedPowerValueChanged();
            }

            if (FieldHasOutOfRangeNotification(s => s.MomentOfInertia))
            {
                view.MomentOfInertia = "";
                LoadMomentOfInertiaValueChanged();
            }

            if (FieldHasOutOfRangeNotification(s => s.AbsTorqueAtRatedSpeed) || IsRatedPowerSetOutOfRangeByLoadTorqueAtRatedSpeed())
            {
                view.AbsLoadTorqueAtRatedSpeed = "";
                LoadTorqueAtRatedSpeedNominalChanged();
            }

            RefreshView();

            // Warns when the chosen system differs from the system of the caller's load, as
            // opposed to the system of the working copy.
            if (ViewMetricSystem != initialLoad.Metric)
            {
                notification.AddNotification(NotificationMessage.DifferentMetricSystemsInLoadCreation);
                RaiseNotifyEvent();
            }
        }

        public void CancelButtonClicked()
        {
            result = new FormResult<Load>(ResultState.Cancel);
            view.CloseForm();
        }

        private void ResetForm()
        {
            ResetInputLoad(inputLoad.Metric);
            // The blank load keeps the current metric. The toggle switches to power when torque
            // has no value.
            view.IsRatedPowerValueBeingTyped = double.IsNaN(inputLoad.AbsTorqueAtRatedSpeed);
            RefreshView();
        }

        private void ResetInputLoad(MetricSystem metric)
        {
            var isInImportMode = formType == FormType.Import;
            // Wraps a blank load in the given metric into a copy with a new id. Notifications are
            // kept except in import mode, as in InitLoadInput.
            inputLoad = new Load(new Load(metric), generateNewGuid: true, keepNotifications: !isInImportMode);
            NewLoadInitialConfiguration();
        }

        private void TrimAndReassignLoadName()
        {
            // Writes the trimmed name to the view, then runs the name handler so the model
            // receives it too.
            view.LoadName = view.LoadName.Trim();
            LoadNameValueChanged();
        }

        private string SuggestNewLoadName(string oldLoadName)
        {
            // The first increment is marked, and later ones increment plainly until the repository
            // reports the name as free.
            oldLoadName = oldLoadName.IncrementName(shouldMarkIncrementFirst: true);
            while(!customLoadRepository.DesignationAvailable(oldLoadName))
                oldLoadName = oldLoadName.IncrementName();
                
            return oldLoadName;
        }

        /// <summary>
        /// Fields are checked in a fixed order, and the first one with a notification raises it and
        /// stops validation. If all six pass, any remaining notification throws. Name availability
        /// is checked last.
        /// </summary>
        private bool Validate()
        {
            bool isValid = PropertyValid(m => m.Designation);
            if (!isValid)
                return false;

            isValid = PropertyValid(m => m.MomentOfInertia);
            if (!isValid)
                return false;

            isValid = PropertyValid(m => m.RatedSpeed);
            if (!isValid)
                return false;

            isValid = PropertyValid(m => m.RatedPower);
            if (!isValid)
                return false;

            isValid = PropertyValid(m => m.AbsTorqueAtRatedSpeed);
            if (!isValid)
                return false;

            isValid = PropertyValid(m => m.StartingTime);
            if (!isValid)
                return false;

            if (inputLoad.HasNotifications)
                throw new ArgumentException("load has unhandled notification(s)");

            return LoadNameAvailable();
        }

        private bool PropertyValid<TValue>(System.Linq.Expressions.Expression<Func<Load, TValue>> selector)
        {
            // Raises only the most recent notification for the field, in a new Notification. That
            // local shadows the inherited notification field that LoadNameAvailable uses.
            if (inputLoad.NotificationMessages.Any(s => s.FieldId == inputLoad.GetDescription<TValue>(selector)))
            {
                var notification = new Notification();
                notification.AddNotification(inputLoad.NotificationMessages.Last(l => l.FieldId == inputLoad.GetDescription<TValue>(selector)));
                OnNotificationRaised(new NotificationRaisedEventArgs() { Notification = notification });
                return false;
            }
            return true;
        }

        private bool LoadNameAvailable()
        {
            // An edited load that keeps its original name passes, because the repository already
            // holds it under that name.
            if (initialLoad.Designation == view.LoadName && formType == FormType.Edit)
                return true;

            if (!customLoadRepository.DesignationAvailable(view.LoadName))
            {
                // The message is added, raised, then removed again, so it does not stay in the
                // shared notification for later events.
                notification.AddNotification(NotificationMessage.LoadNameAlreadyExists);
                RaiseNotifyEvent();
                notification.RemoveNotification(NotificationMessage.LoadNameAlreadyExistsNotificationId);
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only for a value-out-of-range notification on the selected field.
        /// </summary>
        private bool FieldHasOutOfRangeNotification(System.Linq.Expressions.Expression<Func<Load, double>> selectorExpression)
        {
            return inputLoad.NotificationMessages.Any(s => s.NotificationId == NotificationMessage.ValueOutOfRangeNotificationId && s.FieldId == inputLoad.GetDescription<double>(selectorExpression));
        }

        /// <summary>
        /// Detects the notification raised on rated power when the entered speed or torque puts it
        /// out of range.
        /// </summary>
        private bool IsRatedPowerSetOutOfRangeByLoadTorqueAtRatedSpeed()
        {
            return inputLoad.NotificationMessages.Any(m => m.NotificationId == NotificationMessage.ReviseEnteredSpeedOrLoadTorqueAtRatedSpeedNotificationId && m.FieldId == inputLoad.GetDescription<double>(l => l.RatedPower));
        }

        /// <summary>
        /// Detects the notification raised on torque when the entered speed or power puts it out of
        /// range.
        /// </summary>
        private bool IsLoadTorqueAtRatedSpeedSetOutOfRangeByRatedPower()
        {
            return inputLoad.NotificationMessages.Any(m =>
                m.NotificationId == NotificationMessage.ReviseEnteredSpeedOrPowerNotificationId &&
                m.FieldId == inputLoad.GetDescription<double>(l => l.AbsTorqueAtRatedSpeed));
        }
    }
}
