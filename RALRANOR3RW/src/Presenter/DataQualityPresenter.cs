using System;
using System.Linq;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter
{
    /// <summary>
    /// Tracks how reliable the simulation inputs are by turning motor, load, moment of inertia and
    /// overload class events into states on the quality model, which then computes a total
    /// percentage.
    /// </summary>
    public class DataQualityPresenter : PresenterBase, IVisitablePresenter
    {
        /// <summary>
        ///     The data model.
        /// </summary>
        private readonly DataQualityModel qualityModel;

        /// <summary>
        ///     The view.
        /// </summary>
        private readonly IDataQualityControl view;

        private readonly Supply supply;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DataQualityPresenter" /> class.
        /// </summary>
        /// <param name="view">
        ///     The view.
        /// </param>
        /// <param name="qualityModel">
        ///     The data Model.
        /// </param>
        public DataQualityPresenter(IDataQualityControl view, Supply supply, DataQualityModel qualityModel)
        {
            // Subscribe to relevant events
            EventAggregator.Instance.Subscribe<MotorSelected>(HandleMotorSelection);
            // All three handlers update their part of the model and then recompute the quality, so
            // any of these events may arrive first.
            EventAggregator.Instance.Subscribe<SelectedLoadChanged>(HandleLoadChange);
            EventAggregator.Instance.Subscribe<SimulationHappened>(HandleSimulationHappened);

            // Store the relevant object and control references
            this.view = view;
            view.Presenter = this;
            this.qualityModel = qualityModel;

            this.supply = supply;

           this.supply.PropertyChanged += SupplyOnPropertyChanged;
           // Called once with null arguments to set the initial flag from the current supply,
           // because PropertyChanged only fires on later changes.
           SupplyOnPropertyChanged(null, null);
           RefreshView();
        }

        private void SupplyOnPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs? propertyChangedEventArgs)
        {
            // The flag is true only for a 380 V, 50 Hz supply; any other voltage or frequency
            // clears it.
            qualityModel.GarvotorMotorsEnabled = supply.Voltage.Equals(380) && supply.Frequency.Equals(50);
            RefreshView();
        }

        /// <summary>
        ///     Handles the selected load changed event.
        /// </summary>
        /// <param name="eventData">
        ///     The event data.
        /// </param>
        public void HandleLoadChange(SelectedLoadChanged eventData)
        {
            // Evaluate the state of the load model based on the event data
            UpdateLoadSelectionState(
                eventData.Load.LoadType,
                eventData.Load.IsUserDefined,
                eventData.Load.DOLTorqueOverSpeedCurve.CurveType);

            // Update the model
            UpdateMomentOfInertiaState(
                eventData.Load.MomentOfInertiaEstimatorType,
                eventData.Load.MomentOfInertia);

            // Compute the overall quality
            qualityModel.CalculateDataQuality();

            // Refresh the view
            RefreshView();
        }

        /// <summary>
        ///     Handles the simulation happened event.
        /// </summary>
        /// <param name="eventData">
        ///     The event data.
        /// </param>
        public void HandleSimulationHappened(SimulationHappened eventData)
        {
            // Update simulation type
            qualityModel.SimulationType = eventData.SimulationType;

            // A NotApplicable overload class counts as no selection, whether or not a starting time
            // was computed.
            if (eventData.OverLoadClassType == ReducedOverLoadClassType.Class_NotApplicable)
            {
                // If it is an invalid overload, mark the selection of overload class to false
                qualityModel.LoadClassSelectionState = LoadClassSelectionState.NoSelection;
            }
            else
            {
                // The class counts as selected without a starting time when the real starting time
                // could not be computed, otherwise as selected with one.
                qualityModel.LoadClassSelectionState = eventData.IsRealStartingTimeNaN
                    ? LoadClassSelectionState.ClassSelectionWithoutStartingtime
                    : LoadClassSelectionState.ClassSelectionWithStartingTime;
            }

            // Compute the new data quality
            qualityModel.CalculateDataQuality();

            // Refresh the view
            RefreshView();
        }

        /// <summary>
        ///     Determines the value of <see cref="LoadSelectionState" />.
        /// </summary>
        /// <param name="selectedLoadType">
        ///     Type of the selected load.
        /// </param>
        /// <param name="selectedLoadIsCustom">
        ///     A value indicating whether the selected load is custom or not.
        /// </param>
        /// <param name="selectedLoadCurveType">
        ///     Type of the selected load curve.
        /// </param>
        private void UpdateLoadSelectionState(
            LoadType selectedLoadType,
            bool selectedLoadIsCustom,
            CurveType selectedLoadCurveType)
        {
            // A user-defined load is graded by its curve type, while a predefined load is graded
            // only by whether any load is set.
            if (selectedLoadIsCustom)
            {
                // Either the load type is custom load, or the load curve type is custom. In either case, 
                // the custom load should be selected. 
                qualityModel.LoadSelectionState = selectedLoadCurveType == CurveType.Custom
                    ? LoadSelectionState.CustomLoadSelection
                    : LoadSelectionState.CustomLoadSelectionWithPredefinedCurve;
            }
            else
            {
                // None is the only predefined type that counts as no selection.
                qualityModel.LoadSelectionState = selectedLoadType == LoadType.None
                    ? LoadSelectionState.NoSelection
                    : LoadSelectionState.PredefinedLoadSelection;
            }
        }

        /// <summary>
        ///     Handles the motor selection event.
        /// </summary>
        /// <param name="eventData">
        ///     The event data.
        /// </param>
        public void HandleMotorSelection(MotorSelected eventData)
        {
            var selectedMotor = eventData.SelectedMotor;
            // A null motor clears the motor state; the rated values from an earlier automatic
            // selection are not reset here.
            if (selectedMotor == null)
            {
                // No motor is selected, Mark selection state as none
                qualityModel.MotorSelectionState = MotorSelectionState.NoSelection;
            }
            else
            {
                // Determine the motor manufacturer, and the corresponding selection state
                if (eventData.IsManual)
                {
                    // Manual selection, or select as per rated, i.e. user input based on
                    // manufacturer 
                    qualityModel.MotorSelectionState = selectedMotor.IsUserDefined
                        ? MotorSelectionState.ManualSelectionCustom
                        : selectedMotor.Manufacturer == "Siemens"
                            ? MotorSelectionState.ManualSelectionSiemens
                            : MotorSelectionState.ManualSelectionGarvotor;
                }
                else
                {
                    // Determine manufacturer - or proceed with the user defined state
                    qualityModel.MotorSelectionState =
                        selectedMotor.IsUserDefined
                            ? MotorSelectionState.AutoSelectionCustom
                            : selectedMotor.Manufacturer == "Siemens"
                                ? MotorSelectionState.AutoSelectionSiemens
                                : MotorSelectionState.AutoSelectionGarvotor;

                    // user enters a specified value of rated input (if manual)
                    // rated input corresponding value from the database
                    // whether it was selected based on its rated current or power
                    qualityModel.IsAutoSelectionWrtRatedCurrent = eventData.SelectorExpression
                        .IsEqualTo<Motor>(m => m.RatedCurrent);
                    // Both rated values are read through qualityModel.Selector, so the entered and
                    // the selected values are compared in the same quantity. They are set only for
                    // automatic selection.
                    qualityModel.EnteredRatedValue = eventData.UserMotor.GetScaledValue(qualityModel.Selector);
                    qualityModel.SelectedRatedValue = selectedMotor.GetScaledValue(qualityModel.Selector);
                }
            }

            // Compute the data quality
            qualityModel.CalculateDataQuality();

            // Refresh the view
            RefreshView();
        }

        /// <summary>
        ///     Determines the value of <see cref="MomentOfInertiaState" />.
        /// </summary>
        /// <param name="estimatorType">
        ///     Type of the estimator used to compute the <see cref="MomentOfInertia" />
        /// </param>
        /// <param name="momentOfInertia">
        ///     The MomentOfInertia value
        /// </param>
        private void UpdateMomentOfInertiaState(MomentOfInertiaEstimatorType estimatorType, double momentOfInertia)
        {
            // NaN means no moment of inertia was given, whatever the estimator type.
            if (double.IsNaN(momentOfInertia))
            {
                qualityModel.MomentOfInertiaState = MomentOfInertiaState.NoValue;
            }
            else
            {
                // Estimator types not listed here leave the previous MomentOfInertiaState
                // unchanged.
                switch (estimatorType)
                {
                    case MomentOfInertiaEstimatorType.None:

                        qualityModel.MomentOfInertiaState = MomentOfInertiaState.ManualInput;
                        break;

                    case MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad:

                        qualityModel.MomentOfInertiaState = MomentOfInertiaState.LoadTypeEstimated;
                        break;

                    case MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownStartingTime:

                        qualityModel.MomentOfInertiaState = MomentOfInertiaState.StartingTimeEstimated;
                        break;
                }
            }
        }

        /// <summary>
        ///     Refreshes the view.
        /// </summary>
        private void RefreshView()
        {
            var percentage = qualityModel.TotalQualityPercentage;
            // A negative total throws instead of being shown; the view only receives percentages
            // of zero or more.
            if (percentage < 0)
            {
                throw new ArgumentOutOfRangeException(string.Empty);
            }

            view.DataQualityPercentage = percentage;
            view.SetInfoMessage(qualityModel.ConstructDataQualityInfoMessage());
        }

        /// <summary>
        ///     Accepts the visitor - extracts the entire data quality model.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public void AcceptVisitor(IPresenterVisitor visitor)
        {
            // A null visitor is ignored rather than treated as an error.
            if (visitor == null)
            {
                return;
            }

            visitor.VisitDataQuality(qualityModel);
        }

        /// <summary>
        ///     Accepts the visitor for report model.
        /// </summary>
        /// <param name="visitor">
        ///     The presenter's visitor.
        /// </param>
        /// <param name="reportModelOnly">
        ///     if set to <c>true</c> [report model only].
        /// </param>
        public void AcceptVisitorForReportModel(IPresenterVisitor visitor, bool reportModelOnly)
        {
            // reportModelOnly does not change what is visited here; the whole quality model is
            // passed either way.
            if (visitor == null)
            {
                return;
            }

            visitor.VisitDataQuality(qualityModel);
        }
    }
}
