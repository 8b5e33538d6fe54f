/*
 * Shows a calculation model's starting values and its current and torque curves on a graph tab.
 * The constructor gives the view a link back to this presenter. It binds each text box to a change
 * handler and sets units and initial limits, then fills the tab. Each change handler writes the
 * view's text into a model property through UpdateModel and then rebuilds the tab with UpdateView.
 * UpdateView recalibrates the model, raises and clears its notifications, resets enable flags,
 * copies values and limits, and redraws every curve. The isCurrentLimiting flag ties the view's
 * checkbox to the calculator the model holds.
 */
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;
using System.Linq.Expressions;

namespace RALRANOR_3RW.Presenter
{
    public class GraphTabPresenter : PresenterBase, Interface.IVisitablePresenter
    {
        private readonly CalculationModel calculationModel;
        private readonly IGraphTabControl view;
        /// <summary>
        /// Tracks which calculator is in use; CurrentLimitingChecked flips it only when the
        /// checkbox disagrees, and UpdateView forces it true for load-class simulations.
        /// </summary>
        private bool isCurrentLimiting;
        public bool IsCurrentLimiting { get { return isCurrentLimiting; } }
        /// <summary>
        /// Set once the matching field is edited and never reset here;
        /// ApplicationParametersSummaryClicked uses them to re-apply only the field that fits the
        /// current mode.
        /// </summary>
        private bool StartingTimeValueEdited;
        private bool AbsoluteStartingCurrentValueEdited;

        public GraphTabPresenter(IGraphTabControl view, CalculationModel model)
        {
            this.calculationModel = model;
            this.view = view;
            this.view.Presenter = this;
            StartingTimeValueEdited = false;
            AbsoluteStartingCurrentValueEdited = false;
            
            // InitView must run first because it binds the text boxes and sets units; RefreshView
            // then fills values, limits and curves from the model.
            InitView();
            RefreshView();
        }

        private void InitView()
        {
            SetTextBoxProperties();
            // Read from the model's calculator type only at start; later changes come from
            // CurrentLimitingChecked or from the load-class rule in UpdateView.
            isCurrentLimiting = calculationModel.CalculatorType == CalculatorType.CurrentLimiting;
            // Absolute starting current is disabled when the motor has no rated current (NaN) or
            // the simulation is based on load class.
            view.SetAbsStartingCurrentEnability
                (
                    double.IsNaN(calculationModel.Motor.RatedCurrent) 
                    || calculationModel.simulationType == SimulationType.BasedOnLoadClass
                );
            // These flags depend only on simulation type: real starting time goes with load-type
            // simulation, while the current-limiting switch and relative starting current go with
            // load-class simulation.
            view.SetRealStartingTimeEnability(calculationModel.simulationType == SimulationType.BasedOnLoadType);
            view.SetIsCurrentLimitingEnability(calculationModel.simulationType == SimulationType.BasedOnLoadClass);
            view.SetRelStartingCurrentEnability(calculationModel.simulationType == SimulationType.BasedOnLoadClass);            
            view.SetStartingTimeUnit(calculationModel.GetUnit(x => x.StartingTime));            
            view.SetStartingVoltageUnit(calculationModel.GetUnit(x => x.SOSTRelStartingVoltage));            
            view.SetAbsStartingCurrentUnit(calculationModel.GetUnit(x => x.SOSTAbsStartingCurrent));            
            view.SetAbsStartingTorqueUnit(calculationModel.GetUnit(x => x.SOSTAbsStartingTorque));            
            view.SetRealStartingTimeUnit(calculationModel.GetUnit(x => x.RealStartingTime));                

            // Fields are blanked here and filled by RefreshView right after; at this stage only
            // the starting time and relative starting current limits are set.
            view.StartingTime = "";
            view.StartingTimeLowerLimit = calculationModel.GetLowerLimit(s => s.StartingTime);
            view.StartingTimeUpperLimit = calculationModel.GetUpperLimit(s => s.StartingTime);
            view.StartingVoltage = "";

            view.AbsStartingCurrent = "";
            view.AbsStartingTorque = "";
            view.RealStartingTime = "";
            view.RelStartingCurrent = "";
            view.RelStartingCurrentLowerLimit = calculationModel.GetLowerLimit(s => s.SOSTRelStartingCurrent);
            view.RelStartingCurrentUpperLimit = calculationModel.GetUpperLimit(s => s.SOSTRelStartingCurrent);
            view.RelStartingTorque = "";
        }

        /// <summary>
        /// Rebuilds the whole tab from the model on every call, and every edit handler calls it, so
        /// each change is followed by a full recalibration and redraw.
        /// </summary>
        private void UpdateView()
        {
            // Recalibration comes first so that the values, limits and curves read below reflect
            // the latest input; notifications are raised and then removed, so a later UpdateView
            // does not raise the same ones again.
            calculationModel.CalibrateCalculationWith(null);
            RaiseNotifyEvent(calculationModel);
            calculationModel.RemoveNotifications();
            view.SetAbsStartingCurrentEnability
                (
                    double.IsNaN(calculationModel.Motor.RatedCurrent)
                    || calculationModel.simulationType == SimulationType.BasedOnLoadClass
                );
            view.SetRealStartingTimeEnability(calculationModel.simulationType == SimulationType.BasedOnLoadType);
            view.SetIsCurrentLimitingEnability(calculationModel.simulationType == SimulationType.BasedOnLoadClass);
            view.SetRelStartingCurrentEnability(calculationModel.simulationType == SimulationType.BasedOnLoadClass);

            // Load-class simulation always uses current limiting, so the flag is forced on and
            // pushed to the checkbox; it is never forced off here, and no calculator is swapped at
            // this point.
            if (calculationModel.simulationType == SimulationType.BasedOnLoadClass)
            {
                isCurrentLimiting = true;
            }

            view.IsCurrentLimiting = isCurrentLimiting;

            // A null scaled string means there is no value to show, and the field is blanked
            // instead.
            view.RelStartingTorque = calculationModel.GetScaledValueAsString(c => c.SOSTRelStartingTorque) ?? "";
            view.AbsStartingTorque = calculationModel.GetScaledValueAsString(c => c.SOSTAbsStartingTorque) ?? "";
            
            view.AbsStartingCurrent = calculationModel.GetScaledValueAsString(c => c.SOSTAbsStartingCurrent) ?? "";
            view.RelStartingCurrent = calculationModel.GetScaledValueAsString(c => c.SOSTRelStartingCurrent) ?? "";
            view.RelStartingCurrentLowerLimit = calculationModel.GetLowerLimit(s => s.SOSTRelStartingCurrent);
            view.RelStartingCurrentUpperLimit = calculationModel.GetUpperLimit(s => s.SOSTRelStartingCurrent);
            
            view.StartingVoltage = calculationModel.GetScaledValueAsString(c => c.SOSTRelStartingVoltage) ?? "";
            view.StartingVoltageLowerLimit = calculationModel.GetLowerLimit(c => c.SOSTRelStartingVoltage);
            view.StartingVoltageUpperLimit = calculationModel.GetUpperLimit(c => c.SOSTRelStartingVoltage);
            
            view.StartingTime = calculationModel.GetScaledValueAsString(c => c.StartingTime) ?? "";
            view.StartingTimeLowerLimit = calculationModel.GetLowerLimit(s => s.StartingTime);
            view.StartingTimeUpperLimit = calculationModel.GetUpperLimit(s => s.StartingTime);

            // Load-type simulation shows the computed real starting time; any other type shows the
            // value stored in RealStartingTimeFromUser.
            view.RealStartingTime = ( calculationModel.simulationType == SimulationType.BasedOnLoadType )
                ? calculationModel.GetScaledValueAsString(s => s.RealStartingTime) ?? ""
                : calculationModel.GetScaledValueAsString(s => s.RealStartingTimeFromUser) ?? "";

            // Each chart is cleared before its series are regenerated; the model and the motor
            // push points through the view's Add callbacks, pairing each SOST series with the
            // motor's DOL series, and adding a load torque series to the torque chart.
            view.ClearCurrentOverSpeedCurve();
            calculationModel.GenerateSOSTCurrentOverSpeedCurve(view.AddDataPointToSeriesSOSTCurrentOverSpeed);
            calculationModel.Motor.GenerateCurrentCurve(view.AddDataPointToSeriesDOLCurrentOverSpeed);

            view.ClearTorqueOverSpeedCurve();
            calculationModel.GenerateSOSTTorqueOverSpeedCurve(view.AddDataPointToSeriesSOSTTorqueOverSpeed);
            calculationModel.Motor.GenerateTorqueCurve(view.AddDataPointToSeriesDOLTorqueOverSpeed);
            calculationModel.GenerateLoadTorqueCurve(view.AddDataPointToSeriesLoadTorqueOverSpeed);
        }

        public void RefreshView()
        {            
            UpdateView();            
        }

        /// <summary>
        /// Acts only when the checkbox disagrees with the stored flag, so an event with no real
        /// change neither replaces the calculator nor redraws; a toggle installs a new
        /// CurrentLimitingCalculator or VoltageRampCalculator.
        /// </summary>
        public void CurrentLimitingChecked()
        {
            if (view.IsCurrentLimiting != isCurrentLimiting)
            {
                isCurrentLimiting = !isCurrentLimiting;
                if (isCurrentLimiting)
                {
                    calculationModel.SetCalculator(new CurrentLimitingCalculator());
                }
                else
                {
                    calculationModel.SetCalculator(new VoltageRampCalculator());
                }
                
                UpdateView();
            }
        }

        /// <summary>
        /// Each value-changed handler passes the view's raw text to UpdateModel for its model
        /// property and supplies UpdateView for both callbacks, so whichever callback runs, the tab
        /// is rebuilt.
        /// </summary>
        public void StartingTimeValueChanged()
        {
            StartingTimeValueEdited = true;
            UpdateModel<CalculationModel>(calculationModel, model => model.StartingTime, view.StartingTime, UpdateView, UpdateView);
        }

        public void RealStartingTimeValueChanged()
        {
            UpdateModel<CalculationModel>(calculationModel, model => model.RealStartingTimeFromUser, view.RealStartingTime, UpdateView, UpdateView);
        }

        public void StartingVoltageValueChanged()
        {
            UpdateModel<CalculationModel>(calculationModel, model => model.SOSTRelStartingVoltage, view.StartingVoltage, UpdateView, UpdateView);
        }

        public void RelativeStartingTorqueValueChanged()
        {
            UpdateModel<CalculationModel>(calculationModel, model => model.SOSTRelStartingTorque, view.RelStartingTorque, UpdateView, UpdateView);
        }

        public void AbsoluteStartingTorqueValueChanged()
        {
            UpdateModel<CalculationModel>(calculationModel, model => model.SOSTAbsStartingTorque, view.AbsStartingTorque, UpdateView, UpdateView);
        }

        /// <summary>
        /// The model's relStartingCurrentIsAdjustedManualy flag is set before the update, so it is
        /// already in place when UpdateView recalibrates.
        /// </summary>
        public void RelativeStartingCurrentValueChanged()
        {
            calculationModel.relStartingCurrentIsAdjustedManualy = true;
            UpdateModel<CalculationModel>(calculationModel, model => model.SOSTRelStartingCurrent, view.RelStartingCurrent, UpdateView, UpdateView);
        }

        public void AbsoluteStartingCurrentValueChanged()
        {
            // Also remembered so that the summary action can re-apply this field in
            // current-limiting mode.
            AbsoluteStartingCurrentValueEdited = true;
            calculationModel.relStartingCurrentIsAdjustedManualy = true;
            UpdateModel<CalculationModel>(calculationModel, model => model.SOSTAbsStartingCurrent, view.AbsStartingCurrent, UpdateView, UpdateView);
        }

        /// <summary>
        /// Informational warnings are cleared first, so only the notifications that remain block
        /// validation; those are raised and false is returned, otherwise true.
        /// </summary>
        public bool Validate()
        {
            calculationModel.ClearInformationWarningMessages();

            if (calculationModel.HasNotifications)
            {
                RaiseNotifyEvent(calculationModel);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Each view field gets the sign and scale of its model property and the handler that
        /// pushes its edits into the model.
        /// </summary>
        private void SetTextBoxProperties()
        {
            view.SetTextBoxProperties(v => v.StartingVoltage,
                calculationModel.GetSign(m => m.SOSTRelStartingVoltage),
                calculationModel.GetScale(m => m.SOSTRelStartingVoltage),
                StartingVoltageValueChanged
            );

            view.SetTextBoxProperties(v => v.StartingTime,
                calculationModel.GetSign(m => m.StartingTime),
                calculationModel.GetScale(m => m.StartingTime),
                StartingTimeValueChanged
            );

            view.SetTextBoxProperties(v => v.RelStartingTorque,
                calculationModel.GetSign(m => m.SOSTRelStartingTorque),
                calculationModel.GetScale(m => m.SOSTRelStartingTorque),
                RelativeStartingTorqueValueChanged
            );

            view.SetTextBoxProperties(v => v.AbsStartingTorque,
                calculationModel.GetSign(m => m.SOSTAbsStartingTorque),
                calculationModel.GetScale(m => m.SOSTAbsStartingTorque),
                AbsoluteStartingTorqueValueChanged
            );

            view.SetTextBoxProperties(v => v.RelStartingCurrent,
                calculationModel.GetSign(m => m.SOSTRelStartingCurrent),
                calculationModel.GetScale(m => m.SOSTRelStartingCurrent),
                RelativeStartingCurrentValueChanged
            );

            view.SetTextBoxProperties(v => v.AbsStartingCurrent,
                calculationModel.GetSign(m => m.SOSTAbsStartingCurrent),
                calculationModel.GetScale(m => m.SOSTAbsStartingCurrent),
                AbsoluteStartingCurrentValueChanged
            );

            view.SetTextBoxProperties(v => v.RealStartingTime,
                calculationModel.GetSign(m => m.RealStartingTime),
                calculationModel.GetScale(m => m.RealStartingTime),
                RealStartingTimeValueChanged
            );
        }

        /// <summary>
        /// A null visitor is ignored; otherwise the visitor receives the calculation model, not
        /// this presenter.
        /// </summary>
        public void AcceptVisitor(IPresenterVisitor visitor)
        {
            if (visitor == null)
                return;

            visitor.VisitGraphTab(calculationModel);
        }

        public void AcceptVisitorForReportModel(IPresenterVisitor visitor, bool reportModelOnly)
        {
            if (visitor == null)
                return;

            visitor.VisitGraphTab(calculationModel);
        }

        /// <summary>
        /// Re-applies the edited field of the active mode, either the absolute starting current
        /// when current limiting or the starting time otherwise. The handler re-runs UpdateModel
        /// with the view's current text and rebuilds the tab; nothing happens if that field was
        /// never edited.
        /// </summary>
        public void ApplicationParametersSummaryClicked()
        {
            if (IsCurrentLimiting)
            {
                if (AbsoluteStartingCurrentValueEdited)
                {
                    AbsoluteStartingCurrentValueChanged();
                }
            }
            else
            {
                if (StartingTimeValueEdited)
                {
                    StartingTimeValueChanged();
                }
            }
        }
    }
}
