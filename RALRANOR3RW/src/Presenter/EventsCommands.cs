using RALRANOR_3RW.Core;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace RALRANOR_3RW.Presenter
{
    /// <summary>
    /// Holds the saved model state of the presenter.
    /// </summary>
    public struct SimulationState : Interface.ISimulationState, IEquatable<SimulationState>
    {
        /// <summary>
        /// Value loaded from a saved model.
        /// </summary>
        private SaveModel saveModel;
 
        /// <summary>
        /// Contains variables that are transferred from the model layer to the MainPresenter display elements.
        /// Setter -> also marks that a saved model is present.
        /// </summary>
        /// <value>
        /// Value of saved model. 
        /// </value>
        public SaveModel SavedModel
        {
            // Returns a default SaveModel when none was set; read HasSavedModel to tell an unset
            // state from a saved one.
            get => saveModel;
            set
            {
                // Any assignment, including a default value, marks a saved model as present, so
                // only ResetSavedState clears the flag.
                HasSavedModel = true;
                saveModel = value;
            }
        }

        /// <summary>
        /// Indicates whether a saved model has been set.
        /// </summary>
        public bool HasSavedModel { get; private set; }

        /// <summary>
        /// Resets saved model.
        /// </summary>
        public void ResetSavedState()
        {
            // Both fields must be cleared together; the property setter would set HasSavedModel
            // back to true.
            saveModel = default(SaveModel);
            HasSavedModel = false;
        }

        /// <summary>
        /// Checks if presenter state is equal to another presenter state.
        /// </summary>
        /// <returns>Boolean value, true if values are equal false otherwise.</returns>
        public bool Equals(SimulationState other)
        {
            // Both the model and the flag are compared, so a reset state and one holding an
            // assigned default SaveModel are not equal.
            return  SavedModel.Equals(other.SavedModel) &&
                    HasSavedModel == other.HasSavedModel;
        }
    }

    /// <summary>
    /// MVP structure representing a load.
    /// </summary>
    public struct ViewLoad
    {
        /// <summary>
        /// Designation of load.
        /// </summary>
        public readonly string Designation;

        /// <summary>
        /// Rated speed in Rpm.
        /// </summary>
        public readonly double RatedSpeed;

        /// <summary>
        /// Torque at rated speed in Nm.
        /// </summary>
        public readonly double AbsTorqueAtRatedSpeed;

        /// <summary>
        /// Moment of inertia in Kg*m^2.
        /// </summary>
        public readonly double MomentOfInertia;

        /// <summary>
        /// Curve type of torque over speed of load.
        /// </summary>
        public readonly string CurveType;

        /// <summary>
        /// Rated power of load.
        /// </summary>
        public readonly double RatedPower;

        /// <summary>
        /// Converts instance of a <see cref="Model.Load"/> to a <see cref="ViewLoad"/> structure.
        /// </summary>
        /// <param name="loadInstance">Load instance.</param>
        /// <returns>ViewLoad structure.</returns>
        public static ViewLoad Create(Load loadInstance)
        {
            // Throws if loadInstance is null, since the constructor reads its members directly.
            return new ViewLoad(loadInstance);
        }

        /// <summary>
        /// Converts a <see cref="Model.Load"/> to a <see cref="ViewLoad"/> structure.
        /// </summary>
        private ViewLoad(Load loadInstance)
        {
            Designation = loadInstance.Designation;
            RatedSpeed = loadInstance.RatedSpeed;
            // Values are taken through GetScaledValue so the view shows them in the load's display
            // units rather than the raw stored values.
            AbsTorqueAtRatedSpeed = loadInstance.GetScaledValue(l => l.AbsTorqueAtRatedSpeed);
            RatedPower = loadInstance.GetScaledValue(l => l.RatedPower);
            MomentOfInertia = loadInstance.GetScaledValue(l => l.MomentOfInertia);

            // The curve type is stored as a localized description, so it reflects the language
            // active at creation and is not refreshed on a later language change.
            CurveType = LocalizationHelper.GetDescription(loadInstance.DOLTorqueOverSpeedCurve.CurveType);
        }
    }

    /// <summary>
    /// MVP structure representing a motor.
    /// </summary>
    public struct ViewMotor
    {
        /// <summary>
        /// Manufacturer of motor.
        /// </summary>
        public readonly string Manufacturer;

        /// <summary>
        /// Order number of motor.
        /// </summary>
        public readonly string OrderNo;

        /// <summary>
        /// Rated power in Kw.
        /// </summary>
        public readonly double RatedPower;

        /// <summary>
        /// Rated current in A.
        /// </summary>
        public readonly double RatedCurrent;

        /// <summary>
        /// The factor between starting current and rated current.
        /// </summary>
        public readonly double DOLStartingCurrentFactor;

        /// <summary>
        /// The efficiency class.
        /// </summary>
        public readonly string EfficiencyClass;

        /// <summary>
        /// Rated speed in Rpm.
        /// </summary>
        public readonly double RatedSpeed;

        /// <summary>
        /// Rated torque in Nm.
        /// </summary>
        public readonly double RatedTorque;

        /// <summary>
        /// Moment of inertia in Kg*m^2.
        /// </summary>
        public readonly double MomentOfInertia;

        /// <summary>
        /// Starting torque in Nm.
        /// </summary>
        public readonly double StartingTorque;

        /// <summary>
        /// Max torque (Maximaldrehmoment) in Nm.
        /// </summary>
        public readonly string StallingTorque;

        /// <summary>
        /// Max torque (Maximaldrehmoment) in rated torque.
        /// </summary>
        public readonly string DOLRelPullUpTorque;

        /// <summary>
        /// Action to generate torque curve.
        /// </summary>
        public Action<AddDataPointToSeries> GenerateTorqueCurve;

        /// <summary>
        /// Gets a value indicating whether this instance is hp value is from manual.
        /// Values from manual are not localized.
        /// </summary>
        public readonly bool IsHpValueFromCatalog;

        /// <summary>
        /// Converts instance of a <see cref="Model.Motor"/> to <see cref="ViewMotor"/> structure.
        /// </summary>
        /// <param name="motor">Corresponding Model.Motor object.</param>
        /// <returns>ViewMotor structure.</returns>
        public static ViewMotor Create(Motor motor)
        {
            // Breakdown and pull-up torque are passed as strings so a not-applicable marker can be
            // shown in place of a number.
            return new ViewMotor(motor.Manufacturer,
                                 motor.OrderNo,
                                 motor.GetScaledValue(m => m.RatedPower),
                                 motor.GetScaledValue(m => m.RatedCurrent),
                                 motor.GetScaledValue(m => m.DOLStartingCurrentFactor),
                                 LocalizationHelper.GetDescription(motor.EfficiencyType),
                                 motor.GetScaledValue(m => m.RatedSpeed),
                                 motor.GetScaledValue(m => m.RatedTorque),
                                 motor.GetScaledValue(m => m.MomentOfInertia),
                                 motor.GetScaledValue(m => m.DOLRelStartingTorque),
                                 HandleNotApplicableStringLocalization(motor.GetScaledValueAsString(m => m.DOLRelBreakdownTorque)),
                                 HandleNotApplicableStringLocalization(motor.GetScaledValueAsString(m => m.DOLRelPullUpTorque)),
                                 motor.GenerateTorqueCurve,
                                 motor.Metric != MetricSystem.ASMS || motor.IsHpValueFromCatalog);
        }

        /// <summary>
        /// Used to handle "not applicable" locale properly in MVP structure.
        /// </summary>
        private static string HandleNotApplicableStringLocalization(string text)
        {
            // A null string passes through unchanged so the view can show an empty field.
            if (text == null)
                return null;

            string naValue = "NotApplicable_Description";

            // Only the exact not-applicable key is localized; any other text, such as a formatted
            // number, is returned as given.
            return text.Equals(naValue) ? LocalizationHelper.GetString(text) : text;
        }

        /// <summary>
        /// Converts a <see cref="Model.Motor"/> to <see cref="ViewMotor"/> structure.
        /// </summary>
        private ViewMotor(string manufacturer, string orderNo, double ratedPower, double ratedCurrent, double startingCurrentFactor, string efficiencyClass, double ratedSpeed, double ratedTorque, double momentOfInertia, double startingTorque, string stallingTorque, string relPullUpTorque, Action<AddDataPointToSeries> generateTorqueCurve, bool isHpValueFromCatalog)
        {
            Manufacturer = manufacturer;
            OrderNo = orderNo;
            RatedPower = ratedPower;
            RatedCurrent = ratedCurrent;
            DOLStartingCurrentFactor = startingCurrentFactor;
            EfficiencyClass = efficiencyClass;
            RatedSpeed = ratedSpeed;
            RatedTorque = ratedTorque;
            MomentOfInertia = momentOfInertia;
            StartingTorque = startingTorque;
            StallingTorque = stallingTorque;
            DOLRelPullUpTorque = relPullUpTorque;
            // The delegate still refers to the source motor, so the curve is drawn from its
            // current data when invoked, not from the values copied here.
            GenerateTorqueCurve = generateTorqueCurve;
            IsHpValueFromCatalog = isHpValueFromCatalog;
        }
    }

    /// <summary>
    /// MVP structure representing a soft starter.
    /// </summary>
    public struct ViewSoftStarter
    {
        /// <summary>
        /// MLFB identifier of soft starter.
        /// </summary>
        public readonly string MLFB;

        /// <summary>
        /// Rated current in A.
        /// </summary>
        public readonly double RatedCurrent;

        /// <summary>
        /// Max number of starts per hour.
        /// </summary>
        public readonly int MaxNumStartsPerHour;

        /// <summary>
        /// Localized description of the overload class of the Soft Starter
        /// </summary>
        public readonly string OverloadClass;

        /// <summary>
        /// Indicates is stater supports overload class
        /// </summary>
        public readonly bool IsOverloadClassApplicable;

        /// <summary>
        /// Percentage(%) of thermal load
        /// </summary>
        public readonly int ThermalLoadPercentage;

        /// <summary>
        /// Unique identifier of a <see cref="ViewSoftStarter"/> structure.
        /// </summary>
        public readonly string Id;

        /// <summary>
        /// Indicates if soft starter has an additional fan.
        /// </summary>
        public readonly bool HasAdditionalFan;

        /// <summary>
        /// Indicates if soft starter is run inside delta.
        /// </summary>
        public readonly bool IsInsideDelta;

        /// <summary>
        /// Family of soft starter (standard, energy efficient or failsafe).
        /// </summary>
        public readonly SoftStarterFamily Family;

        /// <summary>
        /// Converts instance of a <see cref="SoftStarter"/> to <see cref="ViewSoftStarter"/>.
        /// </summary>
        /// <param name="starter">SoftStarter.</param>
        /// <returns>View Soft starter.</returns>
        public static ViewSoftStarter Create(SoftStarter starter)
        {
            //Adding some useful information to the MLFB text. This needs to be done in the VMVP structure, since the data can only be copied once to the Tabdata Tab.
            string moduleComment = "";

            //MLFB is prepared to receive these pairs of braces to add comments about the chosen topology.
            if (starter.IsInsideDelta)
            {
                // Inside delta takes precedence; when it is set the additional fan note is never
                // added, even if the starter has a fan.
                moduleComment = $" ({LocalizationHelper.GetString(starter.GetDescription(s => s.IsInsideDelta))})";
            }
            else if (starter.HasAdditionalFan)
            {
                moduleComment = $" ({LocalizationHelper.GetString(starter.GetDescription(s => s.HasAdditionalFan))})";
            }

            // The failsafe tag is placed before the topology note, for example " Failsafe (text)".
            if (starter.Family == SoftStarterFamily._3RW5F)
            {
                moduleComment = " Failsafe" + moduleComment;
            }
            //End Mainpulating MLFB text.

            return new ViewSoftStarter(starter.ModelAsTag + moduleComment,
                                       starter.GetScaledValue(s => s.RatedCurrent),
                                       starter.MaxNumStartsPerHour,
                                       LocalizationHelper.GetDescription(starter.VisualOverloadClassType),
                                       Convert.ToInt32(starter.GetScaledValue(s => s.ThermalLoadPercentage)),
                                       starter.OverloadClass != OverloadClassType.Class_NotApplicable,
                                       starter.HasAdditionalFan,
                                       starter.Family,
                                       starter.IsInsideDelta);
        }

        /// <summary>
        /// Converts a <see cref="SoftStarter"/> to <see cref="ViewSoftStarter"/>.
        /// </summary>
        private ViewSoftStarter(string mlfb, double ratedCurrent, int startsPerHour, string classType, int thermalLoadPercentage, bool isOverloadClassApplicable, bool hasAdditionalFan, SoftStarterFamily family, bool isInsideDelta)
        {
            MLFB = mlfb;
            RatedCurrent = ratedCurrent;
            MaxNumStartsPerHour = startsPerHour;
            OverloadClass = classType;
            ThermalLoadPercentage = thermalLoadPercentage;
            // Each conversion gets a fresh Id, so two views built from the same starter never
            // compare equal by Id.
            Id = Guid.NewGuid().ToString();
            IsOverloadClassApplicable = isOverloadClassApplicable;
            HasAdditionalFan = hasAdditionalFan;
            Family = family;
            IsInsideDelta = isInsideDelta;
        }
    }
}

namespace RALRANOR_3RW.Presenter.Events
{
    /// <summary>
    /// Publishes when additional function is selected in data tab.
    /// </summary>
    public class AdditionalFunctionsSelected : IApplicationEvent
    {
        /// <summary>
        /// Additional functions selected by the user.
        /// </summary>
        public AdditionalFunctions AdditionalFunctions { get; private set; }

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="selection"> The additional function selected first time(before deciding) by the user </param>
        public AdditionalFunctionsSelected(AdditionalFunctions selection)
        {
            // Holds the first selection made by the user, before a final decision.
            AdditionalFunctions = selection;
        }
    }

    /// <summary>
    /// Notifies about selection related to the result of edit curve routine.
    /// </summary>
    public class CurveSelected : IApplicationEvent
    {
        /// <summary>
        /// The selected curve.
        /// </summary>
        public Curve SelectedCurve { get; private set; }

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="selectedCurve">The Curve selected from the CurveEditor.</param>
        public CurveSelected(Curve selectedCurve)
        {
            SelectedCurve = selectedCurve;
        }
    }

    /// <summary>
    /// Publishes when the frequency double was queried.
    /// </summary>
    public class FrequencyDoubleQueried : IApplicationEvent
    {
        /// <summary>
        /// System frequency double.
        /// </summary>
        public Motor FrequencyDouble { get; private set; }

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="frequencyDouble">Frequency double motor.</param>
        public FrequencyDoubleQueried(Motor frequencyDouble)
        {
            FrequencyDouble = frequencyDouble;
        }
    }

    /// <summary>
    /// Publishes when a new item has been created.
    /// </summary>
    public class ItemCreated<T> : IApplicationEvent where T : IPersistableObject
    {
        /// <summary>
        /// Created item.
        /// </summary>
        public T CreatedItem { get; private set; }

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="createdItem">Created item.</param>
        public ItemCreated(T createdItem)
        {
            CreatedItem = createdItem;
        }
    }

    /// <summary>
    /// Is published when an item got deleted.
    /// </summary>
    public class ItemDeleted<T> : IApplicationEvent
    {
        /// <summary>
        /// Id of deleted item.
        /// </summary>
        public String Id { get; private set; }

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="id">Deleted motor id.</param>
        public ItemDeleted(String id)
        {
            // The id is a string here, while ItemUpdated carries a Guid; listeners must convert
            // between them to match items.
            Id = id;
        }
    }

    /// <summary>
    /// Publishes when an existing item has been changed.
    /// </summary>
    public class ItemUpdated<T> : IApplicationEvent where T : IPersistableObject
    {
        /// <summary>
        /// The item that has been updated.
        /// </summary>
        public T Item { get; private set; }

        /// <summary>
        /// Moter id of updated motor.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Contructor method.
        /// </summary>
        public ItemUpdated(Guid id, T updatedItem)
        {
            // The id is captured before editing, so listeners can find the original entry even if
            // the edited item carries a different Id.
            Id = id;
            Item = updatedItem;
        }
    }

    /// <summary>
    /// Publishes when system motor has been selected or was done by user.
    /// </summary>
    public class MotorSelected : IApplicationEvent
    {
        /// <summary>
        /// Object of <see cref="Model.Motor"/> selected.
        /// </summary>
        public Motor SelectedMotor { get; private set; }

        /// <summary>
        /// Object of <see cref="Model.Motor"/> selected from mex file.
        /// </summary>
        public Motor UserMotor { get; private set; }

        /// <summary>
        /// Unlike the other members this can be changed after publishing, so listeners may see a
        /// value altered by an earlier listener.
        /// </summary>
        public bool IsManual { get; set; }

        /// <summary>
        /// Object of <see cref="Model.Motor"/> selected value selector.
        /// </summary>
        /// <remarks>
        /// This is used to identify components of the users data tab.
        /// </remarks>
        public Expression<Func<Motor, double>> SelectorExpression { get; private set; }

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="selectedMotor">System or custom motor.</param>
        /// <param name="userMotor">User motor.</param>
        /// <param name="isManual">True for manual entry of motor.</param>
        /// <param name="selector">The selector of the type of user input.</param>
        public MotorSelected(Motor selectedMotor, Motor userMotor, bool isManual, Expression<Func<Motor, double>> selector)
        {
            SelectedMotor = selectedMotor;
            UserMotor = userMotor;
            IsManual = isManual;
            SelectorExpression = selector;
        }
    }

    /// <summary>
    /// Event notification of input and output of a opening a project.
    /// </summary>
    public class ProjectOpened : IApplicationEvent
    {
        /// <summary>
        /// The save model of the opened project.
        /// </summary>
        public SaveModel SaveModel { get; private set; }

        /// <summary>
        /// Collection of notification messages.
        /// </summary>
        public IEnumerable<NotificationMessage> NotificationMessages { get; private set; }

        /// <summary>
        /// Carries the messages produced while opening, so one event delivers both the loaded model
        /// and its notifications.
        /// </summary>
        public ProjectOpened(SaveModel model, IEnumerable<NotificationMessage> notificationMessages)
        {
            SaveModel = model;
            NotificationMessages = notificationMessages;
        }
    }

    /// <summary>
    /// An application event to indicate language changed.
    /// </summary>
    public class SelectedLanguageChanged : IApplicationEvent
    {
        /// <summary>
        /// Notification of changed language selected by user.
        /// </summary>
        /// <param name="o">Object.</param>
        /// <param name="args">PropertyChange event arguments.</param>
        public SelectedLanguageChanged(object o, PropertyChangedEventArgs args)
        {
        }
    }

    /// <summary>
    /// Publishes when the selected load changed.
    /// </summary>
    public class SelectedLoadChanged : IApplicationEvent
    {
        /// <summary>
        /// Selected load.
        /// </summary>
        public Load Load { get; private set; }

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="newLoad">The new load.</param>
        public SelectedLoadChanged(Load newLoad)
        {
            Load = newLoad;
        }
    }

    /// <summary>
    /// Published after a simulation; carries only the type, overload class and the starting time
    /// flag, not the results.
    /// </summary>
    public class SimulationHappened : IApplicationEvent
    {
        public SimulationHappened(CalculationModel calculationModel)
        {
            SimulationType = calculationModel.simulationType;
            OverLoadClassType = calculationModel.LoadClass;
            // NaN in RealStartingTimeFromUser means no usable real starting time was given.
            IsRealStartingTimeNaN = double.IsNaN(calculationModel.RealStartingTimeFromUser);
        }

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="simulationType">Simulation type.</param>
        /// <param name="overLoadClassType">Over load class type.</param>
        public SimulationHappened(SimulationType simulationType, ReducedOverLoadClassType overLoadClassType, bool isRealStartingTimeNaN)
        {
            SimulationType = simulationType;
            OverLoadClassType = overLoadClassType;
            IsRealStartingTimeNaN = isRealStartingTimeNaN;
        }

        /// <summary>
        /// Simulation type.
        /// </summary>
        public SimulationType SimulationType { get; }

        /// <summary>
        /// Over load class type.
        /// </summary>
        public ReducedOverLoadClassType OverLoadClassType { get; }

        /// <summary>
        /// True if no value for valid real starting time has been given.
        /// Also true if real starting is less than theoretical.
        /// </summary>
        public bool IsRealStartingTimeNaN { get; }
    }

    /// <summary>
    /// Tells listeners whether the simulation is now based on the load class.
    /// </summary>
    public class SimulationTypeChanged : IApplicationEvent
    {
        public SimulationTypeChanged(bool isSimulationBasedOnLoadClass)
        {
            IsSimulationBasedOnLoadClass = isSimulationBasedOnLoadClass;
            // Notifications are shown by default; use the other constructor to suppress them.
            ShowNotifications = true;
        }

        public SimulationTypeChanged(bool isSimulationBasedOnLoadClass, bool showNotifications)
        {
            IsSimulationBasedOnLoadClass = isSimulationBasedOnLoadClass;
            ShowNotifications = showNotifications;
        }

        /// <summary>
        /// Simulation type of analyzing selected by user.
        /// </summary>
        public bool IsSimulationBasedOnLoadClass { get; }

        /// <summary>
        /// Gets a value indicating whether notifications should be showed in notifications view or not.
        /// </summary>
        public bool ShowNotifications { get; }
    }
}
