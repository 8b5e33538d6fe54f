using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Commands;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter
{
    /// <summary>
    /// Presents the data tab: supply, environment, motor and load. Its results go into the shared
    /// calculation model; the motor as the tab shows it (the view motor) stays here for the
    /// visitors.
    /// </summary>
    public class DataTabPresenter : PresenterBase, IVisitablePresenter
    {
        private readonly IDataTabControl view;
        private readonly ICustomLoadRepository customLoadRepository;
        private readonly IApplicationController applicationController;
        /// <summary>
        /// Both are replaced when a project is opened, so they are not readonly.
        /// </summary>
        private CalculationModel calculationModel;
        private Motor viewMotor;
        private bool isAutoSelectionWrtRatedCurrent;
        /// <summary>
        /// Kept so that a motor looked up again for a new supply is reported the way it was chosen.
        /// </summary>
        private bool isManualMotorSelection;
        /// <summary>
        /// These flags record whether the user typed a value, so the summary clicks can resubmit it.
        /// </summary>
        private bool ratedCurrentValueEdited;
        private bool ratedPowerValueEdited;
        private bool torqueAtRatedSpeedValueEdited;
        private bool momentOfInertiaValueEdited;
        private bool startingTimeValueEdited;

        public DataTabPresenter(IDataTabControl view, CalculationModel model, ApplicationDefaults defaults, ICustomLoadRepository loadRepo, IApplicationController controller)
        {
            this.view = view;
            view.Presenter = this;
            calculationModel = model;
            customLoadRepository = loadRepo;
            applicationController = controller;
            // The empty motor carries "value is required" for rated power and current, so until a
            // motor is selected the visitors see a data tab motor with errors.
            viewMotor = Motor.EmptyMotor(model.Metric);

            EventAggregator.Instance.Subscribe<FrequencyDoubleQueried>(HandleFrequencyDoubleQueried);
            EventAggregator.Instance.Subscribe<ProjectOpened>(HandleProjectOpened);

            ApplyDefaults(defaults);
            InitView();
            RefreshView();
            EventAggregator.Instance.Publish(new SelectedLoadChanged(calculationModel.Load));
        }

        private bool IsMotorSelected => !string.IsNullOrEmpty(calculationModel.Motor.OrderNo);

        private Expression<Func<Motor, double>> ActiveSelector =>
            isAutoSelectionWrtRatedCurrent ? m => m.RatedCurrent : (Expression<Func<Motor, double>>)(m => m.RatedPower);

        /// <summary>
        /// Scaled values are copied so that UpdateProperty receives them in the unit system of the
        /// model, the same form the view edits use.
        /// </summary>
        private void ApplyDefaults(ApplicationDefaults defaults)
        {
            calculationModel.Supply.UpdateProperty(s => s.Frequency, defaults.Supply.GetScaledValue(s => s.Frequency));
            calculationModel.Supply.UpdateProperty(s => s.Voltage, defaults.Supply.GetScaledValue(s => s.Voltage));
            calculationModel.EnvironmentalCondition.UpdateProperty(e => e.Temperature, defaults.EnvironmentalCondition.GetScaledValue(e => e.Temperature));
            calculationModel.EnvironmentalCondition.UpdateProperty(e => e.Altitude, defaults.EnvironmentalCondition.GetScaledValue(e => e.Altitude));
            isAutoSelectionWrtRatedCurrent = defaults.MotorSelectionTypeIsRatedCurrent;

            var load = DefaultLoad(defaults.LoadId);
            EstimateMomentOfInertia(load);
            calculationModel.SetLoad(load);
        }

        /// <summary>
        /// The load id is a predefined load or, as in the defaults dialog, a custom load GUID. A
        /// custom load that no longer exists gives the predefined LoadType.None load.
        /// </summary>
        private Load DefaultLoad(string loadId)
        {
            var defaultLoad = Load.PredefinedLoadTypes.SingleOrDefault(l => l.Id.ToString() == loadId)
                              ?? customLoadRepository.GetById(new Guid(loadId))
                              ?? Load.PredefinedLoadTypes.Single(l => l.LoadType == LoadType.None);
            var load = new Load(defaultLoad);
            // Predefined loads are built in SI; the load takes the unit system of the simulation.
            load.ChangeMetric(calculationModel.Metric);
            return load;
        }

        /// <summary>
        /// Units and option lists follow the unit system of the calculation model, so this runs
        /// again when a project is opened.
        /// </summary>
        private void InitView()
        {
            var supply = calculationModel.Supply;
            var environment = calculationModel.EnvironmentalCondition;
            view.InitTemperature(environment.GetUnit(e => e.Temperature), environment.GetValueDictionary(e => e.Temperature));
            view.InitAltitude(environment.GetUnit(e => e.Altitude), environment.GetValueDictionary(e => e.Altitude));
            view.InitFrequency(supply.GetUnit(s => s.Frequency), supply.GetValueDictionary(s => s.Frequency));
            view.InitVoltage(supply.GetUnit(s => s.Voltage), supply.GetVoltageValueDictionaryAtAltitude(environment.Altitude));
            view.InitRelStartingCurrentLimitList(calculationModel.GetUnit(c => c.SOSTRelStartingCurrent),
                calculationModel.GetValueDictionary(c => c.SOSTRelStartingCurrent));

            view.InitRatedCurrent(viewMotor.GetUnit(m => m.RatedCurrent));
            view.InitRatedPower(viewMotor.GetUnit(m => m.RatedPower));
            view.InitRatedTorque(viewMotor.GetUnit(m => m.RatedTorque));
            view.InitNumberOfPoles(viewMotor.GetValueDictionary(m => m.NumberOfPoles));
            view.InitServiceFactor(viewMotor.GetValueDictionary(m => m.ServiceFactor));

            view.InitTorqueAtRatedSpeed(calculationModel.GetUnit(c => c.TorqueAtRatedSpeedPercentage));
            view.InitMomentOfInertiaLoadShaft(calculationModel.Load.GetUnit(l => l.MomentOfInertia));
            view.InitLoadClassList();

            SetTextBoxProperties();
        }

        /// <summary>
        /// Binds each text box to the sign, scale and change handler of its model property. The
        /// starting time is the real starting time in a load class simulation and the starting
        /// time of the inertia estimation otherwise, so this runs again when the simulation type
        /// changes.
        /// </summary>
        private void SetTextBoxProperties()
        {
            view.SetTextBoxProperties(v => v.RatedCurrent,
                viewMotor.GetSign(m => m.RatedCurrent),
                viewMotor.GetScale(m => m.RatedCurrent),
                RatedCurrentValueChanged,
                viewMotor.CalculateRatedCurrentDecimalScale);

            view.SetTextBoxProperties(v => v.RatedPower,
                viewMotor.GetSign(m => m.RatedPower),
                viewMotor.GetScale(m => m.RatedPower),
                RatedPowerValueChanged);

            var load = calculationModel.Load;
            view.SetTextBoxProperties(v => v.TorqueAtRatedSpeed,
                load.GetSign(l => l.TorqueAtRatedSpeed),
                load.GetScale(l => l.TorqueAtRatedSpeed),
                TorqueAtRatedSpeedValueChanged);

            view.SetTextBoxProperties(v => v.MomentOfInertia,
                load.GetSign(l => l.MomentOfInertia),
                load.GetScale(l => l.MomentOfInertia),
                MomentOfInertiaValueChanged);

            if (calculationModel.simulationType == SimulationType.BasedOnLoadClass)
            {
                view.SetTextBoxProperties(v => v.StartingTime,
                    calculationModel.GetSign(c => c.RealStartingTimeFromUser),
                    calculationModel.GetScale(c => c.RealStartingTimeFromUser),
                    StartingTimeValueChanged);
            }
            else
            {
                view.SetTextBoxProperties(v => v.StartingTime,
                    load.GetSign(l => l.StartingTime),
                    load.GetScale(l => l.StartingTime),
                    StartingTimeValueChanged);
            }
        }

        private void RefreshView()
        {
            var supply = calculationModel.Supply;
            var environment = calculationModel.EnvironmentalCondition;
            view.Temperature = environment.GetScaledValueAsString(e => e.Temperature);
            view.Altitude = environment.GetScaledValueAsString(e => e.Altitude);
            view.Frequency = supply.GetScaledValueAsString(s => s.Frequency);
            view.Voltage = supply.GetScaledValueAsString(s => s.Voltage);
            view.IsITNetwork = supply.ITNetwork;

            // The view motor holds what the tab shows: the typed rated value and the rest of the
            // selected motor.
            view.IsAutoSelectionWrtRatedCurrent = isAutoSelectionWrtRatedCurrent;
            view.RatedCurrent = viewMotor.GetScaledValueAsString(m => m.RatedCurrent) ?? "";
            view.RatedPower = viewMotor.GetScaledValueAsString(m => m.RatedPower) ?? "";
            view.NumberOfPoles = viewMotor.NumberOfPoles.ToStringCultureSpecific();
            view.ServiceFactor = viewMotor.ServiceFactor.ToStringCultureSpecific();

            RefreshMotor();
            RefreshLoad();
        }

        /// <summary>
        /// The Actual fields and curves show the motor in effect. Without one they stay empty; an
        /// empty motor would otherwise show its NaN ratios as "not applicable".
        /// </summary>
        private void RefreshMotor()
        {
            var motor = calculationModel.Motor;
            var isMotorSelected = IsMotorSelected;
            view.ActualRatedCurrent = isMotorSelected ? motor.GetScaledValueAsString(m => m.RatedCurrent) : "";
            view.ActualRatedPower = isMotorSelected ? motor.GetScaledValueAsString(m => m.RatedPower) : "";
            view.ActualRatedTorque = isMotorSelected ? motor.GetScaledValueAsString(m => m.RatedTorque) : "";
            view.ActualRelBreakDownTorque = isMotorSelected ? HandleNotApplicableStringLocalization(motor.GetScaledValueAsString(m => m.DOLRelBreakdownTorque)) : "";
            view.ActualRelPullupTorque = isMotorSelected ? HandleNotApplicableStringLocalization(motor.GetScaledValueAsString(m => m.DOLRelPullUpTorque)) : "";
            view.Manufacturer = isMotorSelected ? motor.Manufacturer : "";
            // A user-defined motor is marked after its order number, as in the report.
            view.MotorLabel = !isMotorSelected ? ""
                : motor.IsUserDefined ? motor.OrderNo + " (" + LocalizationHelper.GetString(motor.GetDescription(m => m.IsUserDefined)) + ")"
                : motor.OrderNo;

            // Each chart is cleared before its series is regenerated so points are not appended
            // to old data.
            view.ClearMotorTorqueCurve();
            motor.GenerateTorqueCurve(view.AddDataPointToMotorTorqueCurve);
            view.ClearMotorCurrentCurve();
            motor.GenerateCurrentCurve(view.AddDataPointToMotorCurrentCurve);
        }

        private void RefreshLoad()
        {
            var load = calculationModel.Load;
            var isLoadClassSimulation = calculationModel.simulationType == SimulationType.BasedOnLoadClass;
            // The load fields apply once a load type is chosen; a load class simulation has none.
            var hasLoadType = !isLoadClassSimulation && load.LoadType != LoadType.None;

            view.IsSimulationBasedOnLoadClass = isLoadClassSimulation;
            view.SelectedLoadClass = calculationModel.LoadClass.ToString();
            view.RelStartingCurrentLimit = calculationModel.GetScaledValueAsString(c => c.SOSTRelStartingCurrent) ?? "";

            view.UpdateLoadTypeOptions(LoadTypeOptions());
            view.LoadType = load.Id.ToString();

            // Limits are read again on every refresh because the upper one follows the motor.
            view.TorqueAtRatedSpeedLowerLimit = calculationModel.GetLowerLimit(c => c.TorqueAtRatedSpeedPercentage);
            view.TorqueAtRatedSpeedUpperLimit = calculationModel.GetUpperLimit(c => c.TorqueAtRatedSpeedPercentage);
            view.TorqueAtRatedSpeed = calculationModel.GetScaledValueAsString(c => c.TorqueAtRatedSpeedPercentage) ?? "";

            // The options depend on the motor power and the load type.
            var estimation = new MomentOfInertiaEstimationService(calculationModel.Motor, load);
            view.UpdateMomentOfInertiaEstimatorOptions(Options.Of<MomentOfInertiaEstimatorType>().Where(o => estimation.Options.Any(e => e.ToString() == o.Key)));
            view.EstimationMethod = load.MomentOfInertiaEstimatorType.ToString();
            view.MomentOfInertia = load.GetScaledValueAsString(l => l.MomentOfInertia) ?? "";

            view.StartingTime = (isLoadClassSimulation
                ? calculationModel.GetScaledValueAsString(c => c.RealStartingTimeFromUser)
                : load.GetScaledValueAsString(l => l.StartingTime)) ?? "";
            view.IsDOLStartingType = load.StartingTimeType == StartingTimeType.DOL;

            // The torque of a custom load comes from its own data, and an estimated inertia from
            // the estimator, so those fields are then read-only.
            view.TorqueAtRatedSpeedFieldEnabled = hasLoadType && !load.IsUserDefined;
            view.EstimationMethodFieldEnabled = hasLoadType;
            view.MomentOfInertiaFieldEnabled = hasLoadType && load.MomentOfInertiaEstimatorType == MomentOfInertiaEstimatorType.None;
            view.StartingTimeSectionVisible = isLoadClassSimulation
                                              || load.MomentOfInertiaEstimatorType == MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownStartingTime;
            // The real starting time of a load class simulation applies once a class is chosen.
            view.StartingTimeSectionEnabled = isLoadClassSimulation
                ? calculationModel.LoadClass != ReducedOverLoadClassType.Class_NotApplicable
                : hasLoadType;

            view.ClearLoadTorqueCurve();
            // The load curve is drawn in the motor's speed and torque, so it needs a motor.
            if (IsMotorSelected)
            {
                calculationModel.GenerateLoadTorqueCurve(view.AddDataPointToLoadTorqueCurve);
            }
        }

        /// <summary>
        /// Keys are load GUIDs, as in the defaults dialog. A custom load is listed only while it is
        /// the selected one; the load library is where custom loads are picked.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> LoadTypeOptions()
        {
            var options = Load.PredefinedLoadTypes
                .Select(l => new KeyValuePair<string, string>(l.Id.ToString(), LocalizationHelper.GetDescription(l.LoadType)));
            var load = calculationModel.Load;
            return load.IsUserDefined
                ? options.Union(new KeyValuePair<string, string>(load.Id.ToString(), load.LoadNameWithCurveType).GetSingleValueAsEnumerable())
                : options;
        }

        #region Supply and environment

        public void TemperatureValueChanged()
        {
            UpdateModel(calculationModel.EnvironmentalCondition, e => e.Temperature, view.Temperature, EnvironmentChanged, RefreshView);
        }

        public void AltitudeValueChanged()
        {
            UpdateModel(calculationModel.EnvironmentalCondition, e => e.Altitude, view.Altitude, UpdateVoltageValueDictionary, RefreshView);
        }

        /// <summary>
        /// A new altitude changes which voltages are allowed. A voltage that is no longer allowed
        /// falls back to the voltage limit, as in the defaults dialog.
        /// </summary>
        private void UpdateVoltageValueDictionary()
        {
            var supply = calculationModel.Supply;
            var environment = calculationModel.EnvironmentalCondition;
            Dictionary<string, string> valueDictionary = supply.GetVoltageValueDictionaryAtAltitude(environment.Altitude);
            view.InitVoltage(supply.GetUnit(s => s.Voltage), valueDictionary);

            // Keys are compared as culture-specific strings, so the current voltage must format
            // exactly like the option keys to count as allowed.
            if (valueDictionary.All(x => x.Key != supply.Voltage.ToStringCultureSpecific()))
            {
                supply.UpdateProperty(s => s.Voltage, supply.VoltageLimitAtAltitude.Item1);
                RaiseNotificationMessage(NotificationMessage.VoltageChangedAutomatically(
                    supply.VoltageLimitAtAltitude.Item1.ToStringCultureSpecific(),
                    supply.VoltageLimitAtAltitude.Item2.ToStringCultureSpecific(),
                    environment.GetUnit(e => e.Altitude)));
                SupplyChanged();
            }
            else
            {
                EnvironmentChanged();
            }
        }

        public void FrequencyValueChanged()
        {
            UpdateModel(calculationModel.Supply, s => s.Frequency, view.Frequency, SupplyChanged, RefreshView);
        }

        public void VoltageValueChanged()
        {
            UpdateModel(calculationModel.Supply, s => s.Voltage, view.Voltage, SupplyChanged, RefreshView);
        }

        public void ITNetworkChecked()
        {
            calculationModel.Supply.ITNetwork = view.IsITNetwork;
            // The IT network narrows only the starters, so the listeners are told without a
            // calculation.
            calculationModel.InvokeCalculationHappenedHandlers();
        }

        /// <summary>
        /// The list holds the starting current limits of a load class simulation; the value is the
        /// relative starting current of the calculation.
        /// </summary>
        public void RelStartingCurrentLimitValueChanged()
        {
            // Marks the relative current as set by hand, so the filter does not adjust it.
            calculationModel.relStartingCurrentIsAdjustedManualy = true;
            UpdateModel(calculationModel, c => c.SOSTRelStartingCurrent, view.RelStartingCurrentLimit, RefreshView, RefreshView);
        }

        private void EnvironmentChanged()
        {
            calculationModel.InvokeCalculationHappenedHandlers();
            RefreshView();
        }

        /// <summary>
        /// The motors on offer depend on the supply, so the motor is looked up again: a selected
        /// catalogue motor by its order number (the frequency double), otherwise by a new selection
        /// from the rated value.
        /// </summary>
        private void SupplyChanged()
        {
            // Nothing recalculates on a supply change, so the listeners (the starter filter among
            // them) are told here.
            calculationModel.InvokeCalculationHappenedHandlers();
            if (IsMotorSelected && !calculationModel.Motor.IsUserDefined)
            {
                applicationController.Execute(new FindFrequencyDoubleCommandData(calculationModel.Motor, calculationModel.Supply));
            }
            else
            {
                SelectMotorAgain();
            }
        }

        /// <summary>
        /// Without a motor of the same order number for the new supply, a motor is selected again
        /// from the rated value.
        /// </summary>
        public void HandleFrequencyDoubleQueried(FrequencyDoubleQueried eventData)
        {
            if (eventData.FrequencyDouble == null)
            {
                SelectMotorAgain();
            }
            else
            {
                UpdateMotor(eventData.FrequencyDouble, isManualMotorSelection, ActiveSelector);
            }
        }

        #endregion

        #region Motor

        public void MotorSelectionTypeChanged()
        {
            isAutoSelectionWrtRatedCurrent = view.IsAutoSelectionWrtRatedCurrent;
            RefreshView();
        }

        public void RatedCurrentValueChanged()
        {
            ratedCurrentValueEdited = true;
            UpdateModel(viewMotor, m => m.RatedCurrent, view.RatedCurrent,
                () => SelectMotorAutomatic(m => m.RatedCurrent), () => DeselectMotor(m => m.RatedCurrent));
        }

        public void RatedPowerValueChanged()
        {
            ratedPowerValueEdited = true;
            UpdateModel(viewMotor, m => m.RatedPower, view.RatedPower,
                () => SelectMotorAutomatic(m => m.RatedPower), () => DeselectMotor(m => m.RatedPower));
        }

        /// <summary>
        /// The pole count narrows the catalogue, so the motor is selected again.
        /// </summary>
        public void NumberOfPolesValueChanged()
        {
            UpdateModel(viewMotor, m => m.NumberOfPoles, view.NumberOfPoles, SelectMotorAgain, RefreshView);
        }

        public void ServiceFactorValueChanged()
        {
            UpdateModel(viewMotor, m => m.ServiceFactor, view.ServiceFactor, () =>
            {
                calculationModel.SetServiceFactor(viewMotor.ServiceFactor);
                RaiseNotifyEvent(calculationModel);
                RefreshView();
            }, RefreshView);
        }

        /// <summary>
        /// Opens the motor catalogue for a manual pick.
        /// </summary>
        public void SelectMotorClicked()
        {
            view.ClearFocus();
            var selector = ActiveSelector;
            applicationController.Execute(new SelectMotorManualCommandData(calculationModel.Supply, viewMotor, selector, RaiseNotificationMessage, motor =>
            {
                // The picked motor replaces the typed rated value, so the summary click has no
                // value of the user's to resubmit.
                ratedCurrentValueEdited = false;
                ratedPowerValueEdited = false;
                UpdateMotor(motor, true, selector);
            }));
        }

        private void SelectMotorAutomatic(Expression<Func<Motor, double>> selector)
        {
            applicationController.Execute(new SelectMotorAutomaticCommandData(viewMotor, calculationModel.Supply, selector,
                RaiseNotificationMessage, motor => UpdateMotor(motor, false, selector)));
        }

        /// <summary>
        /// Resubmits the rated value shown in the view, unless nothing was entered or selected yet.
        /// </summary>
        private void SelectMotorAgain()
        {
            if (!IsMotorSelected && !ratedCurrentValueEdited && !ratedPowerValueEdited)
            {
                RefreshView();
                return;
            }

            if (isAutoSelectionWrtRatedCurrent)
            {
                RatedCurrentValueChanged();
            }
            else
            {
                RatedPowerValueChanged();
            }
        }

        /// <summary>
        /// The view motor becomes the selected motor with the user's service factor; an automatic
        /// selection keeps the rated value the user typed, which the data quality compares with
        /// the selected one.
        /// </summary>
        private void UpdateMotor(Motor selectedMotor, bool isManual, Expression<Func<Motor, double>> selector)
        {
            if (selectedMotor == null)
            {
                // The automatic selection found nothing. The view motor keeps the error, so the
                // report and a saved project tell that no motor is selected.
                viewMotor.AddNotification(NotificationMessage.NoSuitableMotorFound);
                DeselectMotor(selector);
                return;
            }

            var enteredValue = viewMotor.GetValueInMetric(selector);
            var serviceFactor = viewMotor.ServiceFactor;
            viewMotor.CopyFrom(selectedMotor);
            viewMotor.ServiceFactor = serviceFactor;
            if (!isManual)
            {
                viewMotor.UpdateProperty(selector, enteredValue);
            }

            isManualMotorSelection = isManual;
            calculationModel.SetMotor(selectedMotor);
            calculationModel.SetServiceFactor(serviceFactor);
            EventAggregator.Instance.Publish(new MotorSelected(selectedMotor, viewMotor, isManual, selector));
            MotorChanged();
        }

        /// <summary>
        /// The calculation goes back to the empty motor it starts with, so no tab goes on showing
        /// results of a motor that no longer matches the entries.
        /// </summary>
        private void DeselectMotor(Expression<Func<Motor, double>> selector)
        {
            calculationModel.SetMotor(new Motor(calculationModel.Metric));
            EventAggregator.Instance.Publish(new MotorSelected(null, viewMotor, false, selector));
            MotorChanged();
        }

        /// <summary>
        /// The estimated inertia of the load follows the motor power, so the load is estimated and
        /// applied again.
        /// </summary>
        private void MotorChanged()
        {
            ApplyLoad(new Load(calculationModel.Load));
        }

        /// <summary>
        /// Resubmits the edited rated value of the active selection mode.
        /// </summary>
        public void MotorSummaryClicked()
        {
            view.ClearFocus();
            if (isAutoSelectionWrtRatedCurrent)
            {
                if (ratedCurrentValueEdited)
                {
                    RatedCurrentValueChanged();
                }
            }
            else
            {
                if (ratedPowerValueEdited)
                {
                    RatedPowerValueChanged();
                }
            }
        }

        #endregion

        #region Load

        public void SimulationBasedOnLoadClassChecked()
        {
            calculationModel.SetSimulationType(view.IsSimulationBasedOnLoadClass ? SimulationType.BasedOnLoadClass : SimulationType.BasedOnLoadType);
            SetTextBoxProperties();
            // Changing the simulation type puts the None load in place.
            EventAggregator.Instance.Publish(new SelectedLoadChanged(calculationModel.Load));
            RaiseNotifyEvent(calculationModel);
            RefreshView();
        }

        public void LoadClassValueChanged()
        {
            calculationModel.SetLoadClass((ReducedOverLoadClassType)Enum.Parse(typeof(ReducedOverLoadClassType), view.SelectedLoadClass));
            RaiseNotifyEvent(calculationModel);
            RefreshView();
        }

        /// <summary>
        /// A predefined load starts with its own defaults. Choosing the custom load already shown
        /// changes nothing.
        /// </summary>
        public void LoadTypeValueChanged()
        {
            var predefinedLoad = Load.PredefinedLoadTypes.SingleOrDefault(l => l.Id.ToString() == view.LoadType);
            if (predefinedLoad == null || predefinedLoad.Id == calculationModel.Load.Id)
            {
                return;
            }

            var load = new Load(predefinedLoad);
            load.ChangeMetric(calculationModel.Metric);
            ApplyLoad(load);
        }

        /// <summary>
        /// Edits go into a copy of the load, which is applied through the calculation model even
        /// when invalid, so the model carries the error as it does for the other fields.
        /// </summary>
        public void TorqueAtRatedSpeedValueChanged()
        {
            torqueAtRatedSpeedValueEdited = true;
            var load = new Load(calculationModel.Load);
            UpdateModel(load, l => l.TorqueAtRatedSpeed, view.TorqueAtRatedSpeed);
            ApplyLoad(load);
        }

        public void MomentOfInertiaValueChanged()
        {
            momentOfInertiaValueEdited = true;
            var load = new Load(calculationModel.Load);
            UpdateModel(load, l => l.MomentOfInertia, view.MomentOfInertia);
            ApplyLoad(load);
        }

        public void EstimationMethodValueChanged()
        {
            var load = new Load(calculationModel.Load);
            load.MomentOfInertiaEstimatorType = (MomentOfInertiaEstimatorType)Enum.Parse(typeof(MomentOfInertiaEstimatorType), view.EstimationMethod);
            ApplyLoad(load);
        }

        public void StartingTimeValueChanged()
        {
            startingTimeValueEdited = true;
            if (calculationModel.simulationType == SimulationType.BasedOnLoadClass)
            {
                UpdateModel(calculationModel, c => c.RealStartingTimeFromUser, view.StartingTime, RefreshView, RefreshView);
                return;
            }

            var load = new Load(calculationModel.Load);
            UpdateModel(load, l => l.StartingTime, view.StartingTime);
            ApplyLoad(load);
        }

        public void DOLStartingTypeChecked()
        {
            var load = new Load(calculationModel.Load);
            load.StartingTimeType = view.IsDOLStartingType ? StartingTimeType.DOL : StartingTimeType.SD;
            ApplyLoad(load);
        }

        /// <summary>
        /// Opens the load library; the chosen custom load replaces the current load.
        /// </summary>
        public void SelectLoadClicked()
        {
            view.ClearFocus();
            applicationController.Execute(new SelectLoadCommandData(calculationModel.Load, calculationModel.Motor.RatedSpeed, ApplyLoad));
        }

        private void ApplyLoad(Load load)
        {
            EstimateMomentOfInertia(load);
            calculationModel.SetLoad(load);
            EventAggregator.Instance.Publish(new SelectedLoadChanged(calculationModel.Load));
            RaiseNotifyEvent(calculationModel);
            RefreshView();
        }

        /// <summary>
        /// With an estimator chosen, the inertia is the estimate (NaN when it cannot be made). A
        /// new estimate is written back through UpdateProperty in the load's unit system so that
        /// its required and range notifications follow it; an unchanged one is left alone, because
        /// any change makes SetLoad treat the load as new and reset the starting current.
        /// </summary>
        private void EstimateMomentOfInertia(Load load)
        {
            if (load.MomentOfInertiaEstimatorType == MomentOfInertiaEstimatorType.None)
            {
                return;
            }

            var estimation = new MomentOfInertiaEstimationService(calculationModel.Motor, load);
            if (!load.MomentOfInertia.Equals(estimation.EstimationResult))
            {
                load.MomentOfInertia = estimation.EstimationResult;
                load.UpdateProperty(l => l.MomentOfInertia, load.GetValueInMetric(l => l.MomentOfInertia));
            }
            if (estimation.HasNotifications)
            {
                RaiseNotifyEvent(estimation);
            }
        }

        /// <summary>
        /// Resubmits the edited values of the load fields that are in use.
        /// </summary>
        public void LoadSummaryClicked()
        {
            view.ClearFocus();
            if (calculationModel.simulationType == SimulationType.BasedOnLoadClass)
            {
                if (startingTimeValueEdited)
                {
                    StartingTimeValueChanged();
                }
                return;
            }

            var estimatorType = calculationModel.Load.MomentOfInertiaEstimatorType;
            if (torqueAtRatedSpeedValueEdited && !calculationModel.Load.IsUserDefined)
            {
                TorqueAtRatedSpeedValueChanged();
            }
            if (momentOfInertiaValueEdited && estimatorType == MomentOfInertiaEstimatorType.None)
            {
                MomentOfInertiaValueChanged();
            }
            if (startingTimeValueEdited && estimatorType == MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownStartingTime)
            {
                StartingTimeValueChanged();
            }
        }

        #endregion

        #region Project

        /// <summary>
        /// The opened project brings its own calculation model and view motor. The other tabs are
        /// rebuilt on the same SaveModel by whoever opened it.
        /// </summary>
        public void HandleProjectOpened(ProjectOpened eventData)
        {
            var save = eventData.SaveModel;
            calculationModel = save.CalculationModel;
            viewMotor = save.ViewMotor;
            isAutoSelectionWrtRatedCurrent = save.IsAutoSelectionWrtRatedCurrent;
            isManualMotorSelection = save.QualityModel.MotorSelectionState == MotorSelectionState.ManualSelectionSiemens
                                     || save.QualityModel.MotorSelectionState == MotorSelectionState.ManualSelectionCustom
                                     || save.QualityModel.MotorSelectionState == MotorSelectionState.ManualSelectionGarvotor;
            ratedCurrentValueEdited = false;
            ratedPowerValueEdited = false;
            torqueAtRatedSpeedValueEdited = false;
            momentOfInertiaValueEdited = false;
            startingTimeValueEdited = false;

            InitView();
            RefreshView();
            // Listeners of the simulation type learn the opened one without showing notices.
            calculationModel.InvokeSimulationTypeChangedHandlers(false);

            var openingNotification = new Notification();
            foreach (var message in eventData.NotificationMessages)
            {
                openingNotification.AddNotification(message);
            }
            RaiseNotifyEvent(openingNotification);
        }

        #endregion

        /// <summary>
        /// One-off messages go out in a Notification of their own, so they are shown once and do
        /// not stay with the presenter's notifications.
        /// </summary>
        private void RaiseNotificationMessage(NotificationMessage message)
        {
            var messageNotification = new Notification();
            messageNotification.AddNotification(message);
            RaiseNotifyEvent(messageNotification);
        }

        public void AcceptVisitor(IPresenterVisitor visitor)
        {
            if (visitor == null)
                return;

            visitor.VisitDataTab(viewMotor, isAutoSelectionWrtRatedCurrent);
        }

        /// <summary>
        /// isStarterSelectionDone is not read; this visits the same way as AcceptVisitor.
        /// </summary>
        public void AcceptVisitorForReportModel(IPresenterVisitor visitor, bool isStarterSelectionDone)
        {
            if (visitor == null)
                return;

            visitor.VisitDataTab(viewMotor, isAutoSelectionWrtRatedCurrent);
        }
    }
}
