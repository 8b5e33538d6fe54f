/*
 * Describes a mechanical load: its type, name, id, DOL torque-over-speed curve, rated power, speed
 * and torque, moment of inertia and starting time. Rated power and absolute torque at rated speed
 * are coupled by the relation P = T * n / 9549. IsRatedPowerBenchmarkForLoadCreation chooses which
 * of the two is the input; each setter of power, speed or torque calls Evaluate, which derives the
 * other one and then range-checks it, posting a notification when it falls outside its limits.
 * Setting the estimator type revalidates or resets the starting time and the inertia. Predefined
 * loads are rebuilt on every access. Equals and GetHashCode cover nearly all state.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RALRANOR_3RW.Helpers;

namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Load defines a mechanical load in terms of its basic properties and allows to construct a load based on other properties in the system.
    /// </summary>
    [Serializable]
    public class Load : ModelBase<Load>, IPersistableObject
    {
        /// <summary>
        /// Backing field for RatedSpeed, in rpm. It is written directly by the setter, without
        /// SetField.
        /// </summary>
        private double ratedSpeed;
        /// <summary>
        /// Backing field for the percentage property TorqueAtRatedSpeed. It is not the absolute
        /// torque.
        /// </summary>
        private double torqueAtRatedSpeed;
        private double momentOfInertia;
        /// <summary>
        /// Unrounded absolute torque at rated speed. The AbsTorqueAtRatedSpeed getter rounds it on
        /// read, and Evaluate may overwrite it.
        /// </summary>
        private double torqueAtRatedSpeedNominal;
        /// <summary>
        /// Written directly by its setter and by Evaluate, so changes to it raise no SetField
        /// notification.
        /// </summary>
        private double ratedPower;
        private MomentOfInertiaEstimatorType momentOfInertiaEstimatorType;
        private LoadType loadType;
        private StartingTimeType startingTimeType;
        /// <summary>
        /// Example: with 10 kW at 1500 rpm, the torque is 9549 * 10 / 1500 ≈ 63.66 Nm.
        /// </summary>
        private const double RelationConstant = 9549; // Conversion from rpm to rad/sek, 2*PI/60 and W to kW 
        private double startingTime;
        
        /// <summary>
        /// A list of predefined loads
        /// </summary>
        public static ReadOnlyCollection<Load> PredefinedLoadTypes
        {
            get
            {
                // A new list of new Load objects is built on every access, so changes made to one
                // returned instance are not seen by the next caller. Every entry is SI, uses the
                // known-type-of-load estimator and has a fixed Id.
                return new ReadOnlyCollection<Load>(new List<Load>
                {
                    new Load(LoadType.None, CurveType.None, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("127b91da-42b3-4ea8-a588-94a0ca448b65")),
                    new Load(LoadType.Pump, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("78692353-1518-443b-abd4-c1f81313af3b")),
                    new Load(LoadType.HydraulicPump, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("b18a029c-de78-4f1b-a085-671617449705")),
                    new Load(LoadType.SmallVentilatorFanBlower, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("1fa6178b-d088-4355-8b05-2a788abe0e4c")),
                    new Load(LoadType.LargeVentilatorFanBlower, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("fac5e48e-8e45-412d-8850-1b17cab6c8bc")),
                    new Load(LoadType.MillEmpty, CurveType.Mill, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("7C87C5F1-AF23-442B-B443-8E53EC0D4CDB")),
                    new Load(LoadType.MillFull, CurveType.Mill, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("2e3765b9-12ac-48ef-9526-6ab743864b42")),
                    new Load(LoadType.CrusherEmpty, CurveType.Crusher, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("49CCE1C6-2F55-476D-8A30-FB6998CBBA82")),
                    new Load(LoadType.CrusherFull, CurveType.Crusher, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("ba6754cd-fda5-4e41-8eca-7f2816eb198c")),
                    new Load(LoadType.CompressorClosedValve, CurveType.Constant, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("d85c6e35-6bce-4940-abce-7074106696ab")),
                    new Load(LoadType.Lathe, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("3aff6fe0-51ca-4421-8307-be5c9a3c7f5c")),
                    new Load(LoadType.ConveyorBeltEmpty, CurveType.Constant, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("b3028c13-1748-4130-933e-d77d801d97cc")),
                    new Load(LoadType.ConveyorBeltFull, CurveType.Constant, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("2a84ac7e-a7fe-4d54-8c58-b2885fddd83d")),
                    new Load(LoadType.Escalator, CurveType.Constant, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("d1700296-7810-4c67-91f4-face611a5069")),
                    new Load(LoadType.Extruder, CurveType.Constant, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("41ae7913-492a-423d-abd7-ce7700b8c9b5")),
                    new Load(LoadType.CircularSaw, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("8be95559-b76a-434a-90df-b2ca44caacba")),
                    new Load(LoadType.Bandsaw, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("45d9537e-f6c9-4a25-8c33-d6a1a43ede11")),
                    new Load(LoadType.RollerConveyor, CurveType.Constant, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("235ac780-2aea-48ba-af51-4ea7b5d91fa0")),
                    new Load(LoadType.ChainConveyor, CurveType.Constant, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("4fcf578f-9fbc-43e0-8fb8-ea93f6935263")),
                    new Load(LoadType.PressHydraulic, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("7304f050-bd9c-42a1-ad47-7b887bf774bc")),
                    new Load(LoadType.AgitatorEmpty, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("872355AE-7249-47D1-9883-5576BD38F7E1")),
                    new Load(LoadType.AgitatorFull, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("96e79348-4150-4e8e-8bfb-b9018f7c899f")),
                    new Load(LoadType.DrillingMachine, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("1d6e54a2-7344-4600-b7cc-5ca8304a6bfe")),
                    new Load(LoadType.Calander, CurveType.Linear, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("8733b46c-a44a-4a17-b309-75656caac49b")),
                    new Load(LoadType.CentrifugeEmpty, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("25a9d7ad-5aee-486c-994a-001592ca32b7")),
                    new Load(LoadType.CentrifugeFull, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("4c0289a6-68a2-4f3f-987a-ef0d713105bc")),
                    new Load(LoadType.MillingMachine, CurveType.Pump, MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad, new Guid("818bdb07-e5ee-48a4-8d48-aacf79d38607")),
                });
            }
        }

        [Localization("LoadType_Description")]
        public LoadType LoadType
        {
            get { return this.loadType; }
            // The setter is private, so the load type is fixed by the constructor that creates the
            // instance.
            private set { this.SetField(ref this.loadType, value, () => this.LoadType); }
        }

        /// <summary>
        /// Gets or sets starting time type
        /// </summary>
        public StartingTimeType StartingTimeType
        {
            get { return this.startingTimeType; }
            set { this.SetField(ref this.startingTimeType, value, () => this.StartingTimeType); }
        }

        /// <summary>
        /// Gets or sets the load's DOL torque characteristics 
        /// </summary>
        public Curve DOLTorqueOverSpeedCurve { get; set; }

        /// <summary>
        /// Gets the primary key.
        /// </summary>
        /// <value>
        /// The primary key.
        /// </value>
        public string PrimaryKey
        {
            get { return this.Designation; }
        }

        /// <summary>
        /// Gets or sets a name for the load
        /// </summary>
        [Localization("LoadName_Description")]
        [CharacterLimit(80)]
        public string Designation { get; set; }

        public string LoadNameWithCurveType
        {
            get
            {
                // Reads the curve's CurveType, so it throws NullReferenceException if
                // DOLTorqueOverSpeedCurve is null.
                return $"{this.Designation} <{this.DOLTorqueOverSpeedCurve.CurveType.GetDescription()}>";
            }
        }

        /// <summary>
        /// Gets or sets the type of a moment of inertia estimation method
        /// </summary>
        public MomentOfInertiaEstimatorType MomentOfInertiaEstimatorType
        {
            get { return this.momentOfInertiaEstimatorType; }

            set
            {
                // The field is stored first so that the follow-up updates below already see the
                // new estimator type.
                this.SetField(ref this.momentOfInertiaEstimatorType, value, () => this.MomentOfInertiaEstimatorType);

                // The starting time is re-assigned with its own value so that it goes through
                // UpdateProperty again, per the comment below.
                if (value == MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownStartingTime)
                {
                    /* Forcing the property Starting time to be set in the case the starting time notification is present 
                     * In other case, it remains not set
                     */
                    this.UpdateProperty(l => l.StartingTime, this.StartingTime);
                }

                if (value == MomentOfInertiaEstimatorType.None)
                {
                    // With no estimator selected, the inertia is cleared to NaN.
                    this.UpdateProperty(l => l.MomentOfInertia, double.NaN);
                }

                // Any estimator other than known-starting-time drops the starting-time
                // notifications, resets the time to its default and sets the starting-time type to
                // SD. The field is written directly, so no change notification is raised for
                // StartingTime.
                if (value != MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownStartingTime)
                {
                    this.RemoveNotification(NotificationMessage.ValueOutOfRangeNotificationId, this.GetDescription(l => l.StartingTime));
                    this.RemoveNotification(NotificationMessage.ValueIsRequiredNotificationId, this.GetDescription(l => l.StartingTime));

                    this.startingTime = this.GetDefault((Load v) => v.StartingTime);
                    this.StartingTimeType = StartingTimeType.SD;
                }
            }
        }

        public double TorqueScaleFactor
        {
            get
            {
                // For a user-defined load this reduces to 100 / last curve Y, because the absolute
                // torque cancels: a last Y of 80 gives 1.25. It is NaN when the torque is NaN.
                // Non-user-defined loads always get 1.
                return this.IsUserDefined ? this.AbsTorqueAtRatedSpeed / this.AbsNetTorqueAtRatedSpeed : 1;
            }
        }

        public double AbsNetTorqueAtRatedSpeed
        {
            get
            {
                // Treats the last curve point's Y as a percentage: 200 Nm with a last Y of 80
                // gives 160 Nm. Last() throws InvalidOperationException on an empty point list.
                return this.AbsTorqueAtRatedSpeed * this.DOLTorqueOverSpeedCurve.Points.Last().YValue / 100;
            }
        }

        public void ChangeMetric(MetricSystem targetMetric)
        {
           // Changes only the unit system. No stored value is touched here.
           this.Metric = targetMetric;
        }

        public bool IsRatedPowerBenchmarkForLoadCreation { get; set; }

        [MetricDefinition(MetricSystem.SI, "kW", double.NaN, 5635926.03, 0.01, MetricConversionConstants.HpToKw)]
        [MetricDefinition(MetricSystem.ASMS, "hp", double.NaN, 7557901.3, 0.01, MetricConversionConstants.KwToHp)]
        [Precision(2, ValueSign.Unsigned)]
        [Localization("RatedPower_Description")]
        public double RatedPower
        {
            get
            {
                return this.ratedPower;
            }
            set
            {
                // Stored without SetField, so the change is reported only through the
                // notifications that Evaluate adds or removes.
                this.ratedPower = value;
                this.Evaluate();
            }
        }

        [MetricDefinition(MetricSystem.SI, "rpm", double.NaN, 15000, 1, 1)]
        [MetricDefinition(MetricSystem.ASMS, "rpm", double.NaN, 15000, 1, 1)]
        [Precision(0, ValueSign.Unsigned)]
        [Localization("RatedSpeed_Description")]
        public double RatedSpeed
        {
            get { return this.ratedSpeed; }
            set
            {
                // A speed change re-derives whichever of power or torque is currently the derived
                // value.
                this.ratedSpeed = value;

                this.Evaluate();
            }
        }

        [MetricDefinition(MetricSystem.SI, "Nm", double.NaN, 179950000, 0.02, MetricConversionConstants.LbftToNm)]
        [MetricDefinition(MetricSystem.ASMS, "lb-ft", double.NaN, 132724308.76, 0.01, MetricConversionConstants.NmToLbft)]
        [Localization("AbsLoadTorque_Description")]
        [Precision(2, ValueSign.Unsigned)]
        public double AbsTorqueAtRatedSpeed
        {
            get
            {
                // The rounding precision comes from GetScale for this property, and midpoints
                // round away from zero. The setter keeps the unrounded value, so reads can differ
                // slightly from what was written.
                return this.torqueAtRatedSpeedNominal.RoundAwayFromZero(this.GetScale(l => l.AbsTorqueAtRatedSpeed));
            }
            set
            {
                this.torqueAtRatedSpeedNominal = value;
                this.Evaluate();
            }
        }

        private void Evaluate()
        {
            // Old revise notifications are removed first, so a notification survives only if the
            // range check below posts it again.
            this.RemoveReviseEnteredDataNotification();

            if (this.IsRatedPowerBenchmarkForLoadCreation)
            {
                // Recalculate the AbsTorqueAtRatedSpeedNominal property 
                this.torqueAtRatedSpeedNominal = RelationConstant * this.RatedPower / this.RatedSpeed;

                // If the speed or the input field already has validation errors, the derived value
                // becomes NaN and the range check is skipped.
                if (this.HasErrorsForField(this.GetDescription(v => v.RatedSpeed)) ||
                    this.HasErrorsForField(this.GetDescription(activeFieldSelector)))
                {
                    this.torqueAtRatedSpeedNominal = double.NaN;
                    return;
                }
            }
            else
            {
                // Recalculate the RatedPower property 
                this.ratedPower = this.AbsTorqueAtRatedSpeed * this.RatedSpeed / RelationConstant;

                if (this.HasErrorsForField(this.GetDescription(v => v.RatedSpeed)) ||
                    this.HasErrorsForField(this.GetDescription(activeFieldSelector)))
                {
                    this.ratedPower = double.NaN;
                    return;
                }
            }

            this.CheckValidityOfRatedPowerOrAbsTorqueAtRatedSpeed();
        }

        private void CheckValidityOfRatedPowerOrAbsTorqueAtRatedSpeed()
        {
            // If the speed or the input value is NaN, nothing is checked. This covers
            // construction, where every value starts as NaN.
            if (double.IsNaN(this.RatedSpeed) || double.IsNaN(this.IsRatedPowerBenchmarkForLoadCreation ? this.RatedPower : this.AbsTorqueAtRatedSpeed))
            {
                return;
            }

            // Notification - Speed and load torque at rated speed are not matching to entered rated power
            // For valid combinations of speed and load torque please check manual
            if (!this.IsInRange(nonActiveFieldSelector,
                this.IsRatedPowerBenchmarkForLoadCreation ? this.GetScaledValue(l => l.AbsTorqueAtRatedSpeed) : this.GetScaledValue(l => l.RatedPower)))
            {
                this.AddReviseEnteredDataNotification(nonActiveFieldSelector);
            }
        }

        private void RemoveReviseEnteredDataNotification()
        {
            // Each notification id is removed under the description of the field that
            // AddReviseEnteredDataNotification would have attached it to. Both are removed because
            // the benchmark flag may have changed since the last one was added.
            this.RemoveNotification(NotificationMessage.ReviseEnteredSpeedOrPowerNotificationId, this.GetDescription(v => v.AbsTorqueAtRatedSpeed));

            this.RemoveNotification(NotificationMessage.ReviseEnteredSpeedOrLoadTorqueAtRatedSpeedNotificationId, this.GetDescription(v => v.RatedPower));
        }

        private void AddReviseEnteredDataNotification(Expression<Func<Load, double>> propertySelector)
        {
            // Builds the text " <lower> <unit> ... <upper> <unit>" from the field's limits in the
            // current metric, with a leading space.
            var suggestedRange = "";
            
            suggestedRange += " "+this.GetLowerLimit(propertySelector).ToStringCultureSpecific();
            suggestedRange += " "+ GetUnit(propertySelector);
            suggestedRange += " ...";
            suggestedRange += " "+this.GetUpperLimit(propertySelector).ToStringCultureSpecific();
            suggestedRange += " "+this.GetUnit(propertySelector);

            // The message names what the user should revise, according to which field is the
            // input.
            var notification = this.IsRatedPowerBenchmarkForLoadCreation ? NotificationMessage.ReviseEnteredSpeedOrPower(this.GetDescription(propertySelector), suggestedRange) :
                                                                           NotificationMessage.ReviseEnteredSpeedOrLoadToqueAtRatedSpeed(this.GetDescription(propertySelector), suggestedRange);
            this.AddNotification(notification);
        }

        private Expression<Func<Load, double>> nonActiveFieldSelector
        {
            get
            {
                // The derived field: torque when power is the benchmark, otherwise power. The cast
                // on one branch gives the two lambdas of the conditional a common expression type.
                return this.IsRatedPowerBenchmarkForLoadCreation ? (Load e) => e.AbsTorqueAtRatedSpeed : (Expression<Func<Load, double>>)((Load e) => e.RatedPower);
            }
        }

        private Expression<Func<Load, double>> activeFieldSelector
        {
            get
            {
                // The input field, always the opposite of nonActiveFieldSelector.
                return this.IsRatedPowerBenchmarkForLoadCreation ? (Load e) => e.RatedPower : (Expression<Func<Load, double>>)((Load e) => e.AbsTorqueAtRatedSpeed);
            }
        }

        [MetricDefinition(MetricSystem.SI, "%", 100, double.MaxValue, double.MinValue, 1)]
        [MetricDefinition(MetricSystem.ASMS, "%", 100, double.MaxValue, double.MinValue, 1)]
        [Localization("LoadTorqueAtRatedSpeed_Description")]
        [Precision(0, ValueSign.Unsigned)]
        public double TorqueAtRatedSpeed
        {
            get { return this.torqueAtRatedSpeed; }
            // A percentage. The private constructor sets it to 100.
            set { this.SetField(ref this.torqueAtRatedSpeed, value, () => this.TorqueAtRatedSpeed); }
        }

        [MetricDefinition(MetricSystem.SI, "kgm²", double.NaN, 999999.999, 0.001, MetricConversionConstants.Lbft2ToKgm2)]
        [MetricDefinition(MetricSystem.ASMS, "lb-ft²", double.NaN, 23730360.383, 0.024, MetricConversionConstants.Kgm2ToLbft2)]
        [Localization("ModelPropertyDescription_MomentOfInertiaLoad")]
        [Precision(3, ValueSign.Unsigned)]
        public double MomentOfInertia
        {
            get { return this.momentOfInertia; }
            // Also written by UpdateProperty in the constructor and in the estimator setter, and
            // copied explicitly by CopyFrom.
            set { this.SetField(ref this.momentOfInertia, value, () => this.MomentOfInertia); }
        }

        [MetricDefinition(MetricSystem.SI, "s", double.NaN, 360, 1, 1)]
        [MetricDefinition(MetricSystem.ASMS, "s", double.NaN, 360, 1, 1)]
        [Localization("ModelPropertyDescription_MomentOfInertiaStartingTime")]
        [Precision(0, ValueSign.Unsigned)]
        public double StartingTime
        {
            get
            {
                return this.startingTime;
            }
            set
            {
                // Validated and reset through the estimator setter. It is meaningful only with the
                // known-starting-time estimator.
                this.SetField(ref this.startingTime, value, () => this.StartingTime);
            }
        }

        /// <summary>
        /// Gets or sets the load id.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets a value indicating whether is user defined
        /// </summary>
        [Localization("MotorUserDefined_Description")]
        public bool IsUserDefined { get; set; }

        /// <summary>
        /// Initializes a new instance of the Load class
        /// </summary>
        public Load(MetricSystem metric) : this(LoadType.Custom, metric)
        {
            // Overrides the "Custom" name set by the chained constructor with an empty string.
            this.Designation = "";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Load"/> class.
        /// </summary>
        /// <param name="initialLoad">The initial load that will be used for creating this instance.</param>
        /// <param name="generateNewGuid">Determines whether a new guid should be generated for this instance</param>
        /// <param name="keepNotifications">Determines whether the notifications of the initial load are kept</param>
        /// <exception cref="ArgumentNullException">initialLoad</exception>
        public Load(Load initialLoad, bool generateNewGuid = false, bool keepNotifications = true)
        {
            if (initialLoad == null)
            {
                throw new ArgumentNullException(nameof(initialLoad));
            }

            // Notifications are cleared only after the copy, so that the copied ones can be
            // dropped on request.
            this.CopyFrom(initialLoad);
            if (!keepNotifications)
            {
                this.ClearNotifications();
            }

            // Without generateNewGuid this constructor assigns no Id itself, and Id keeps whatever
            // CopyFrom set.
            if (generateNewGuid)
            {
                this.Id = Guid.NewGuid();
            }
        }

        public Load(MetricSystem metric, CurveType torqueOverSpeedCurveType) :this(LoadType.Custom, metric)
        {
            // Replaces the quadratic curve set by the chained constructor.
            this.DOLTorqueOverSpeedCurve = Curve.GetCurve(torqueOverSpeedCurveType);
        }

        public Load(MetricSystem metric, CurveType torqueOverSpeedCurveType, Guid id): this(metric, torqueOverSpeedCurveType)
        {
            this.Id = id;
        }

        private Load(LoadType loadType, CurveType torqueCurveType, MomentOfInertiaEstimatorType estimatorType, Guid id) : this(loadType, MetricSystem.SI)
        {
            // Adds a value-required notification to the None placeholder load, marking that a type
            // still has to be chosen.
            if (loadType == LoadType.None)
            {
                this.AddNotification(NotificationMessage.ValueIsRequired(this.GetDescription(x => x.LoadType)));
            }

            // Runs after the chained constructor. Because this estimator is not the
            // known-starting-time one, its setter resets the starting time from NaN to the
            // default.
            this.MomentOfInertiaEstimatorType = estimatorType;
            this.DOLTorqueOverSpeedCurve = Curve.GetCurve(torqueCurveType);
            this.Id = id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Load"/> class.
        /// </summary>
        private Load(LoadType loadType, MetricSystem metric)
        {
            this.LoadType = loadType;
            // Set before any value so that the Evaluate calls below take the power-benchmark
            // branch. With speed and power still 0, the torque comes out as 0 / 0 = NaN.
            this.IsRatedPowerBenchmarkForLoadCreation = true;
            this.Designation = loadType.ToString();
            this.MomentOfInertiaEstimatorType = MomentOfInertiaEstimatorType.None;
            this.StartingTimeType = StartingTimeType.SD;

            // Assigned after the estimator is set to None, which had reset it to the default. This
            // line makes the starting time NaN again.
            this.startingTime = double.NaN;
            this.Metric = metric;

            // With every rated value set to NaN, Evaluate returns early in CheckValidity, so no
            // revise notification is posted during construction.
            this.TorqueAtRatedSpeed = 100;
            this.AbsTorqueAtRatedSpeed = double.NaN;
            this.UpdateProperty(l => l.MomentOfInertia, double.NaN);
            this.RatedSpeed = double.NaN;
            this.RatedPower = double.NaN;
            this.DOLTorqueOverSpeedCurve = Curve.GetCurve(CurveType.Quadratic);
        }

        /// <inheritdoc />
        public sealed override void CopyFrom(Load source)
        {
            // Besides the base copy, the inertia and the starting-time type are copied here, and a
            // change event for MomentOfInertia is raised explicitly.
            base.CopyFrom(source);

            this.MomentOfInertia = source.MomentOfInertia;

            this.StartingTimeType = source.startingTimeType;

            this.OnPropertyChanged(() => this.MomentOfInertia);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The check is for an exact runtime type, so a Load never equals an instance of a type
            // derived from it.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            var load = (Load) obj;

            // Compares some members as properties and some as the other side's fields.
            // AbsTorqueAtRatedSpeed is compared rounded on both sides. double.Equals treats NaN as
            // equal to NaN, so two fresh loads with all-NaN values can be equal.
            return base.Equals(load)
                   && this.RatedSpeed.Equals(load.ratedSpeed)
                   && this.MomentOfInertia.Equals(load.momentOfInertia)
                   && this.MomentOfInertiaEstimatorType == load.momentOfInertiaEstimatorType
                   && this.LoadType == load.loadType
                   && this.StartingTimeType == load.startingTimeType
                   && this.StartingTime.Equals(load.startingTime)
                   && object.Equals(this.DOLTorqueOverSpeedCurve, load.DOLTorqueOverSpeedCurve)
                   && string.Equals(this.Designation, load.Designation)
                   && this.RatedPower.Equals(load.RatedPower)
                   && this.Id.Equals(load.Id)
                   && this.IsUserDefined == load.IsUserDefined
                   && this.TorqueAtRatedSpeed.Equals(load.torqueAtRatedSpeed)
                   && this.AbsTorqueAtRatedSpeed.Equals(load.AbsTorqueAtRatedSpeed);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // Multiply-by-397-then-xor over the same members Equals uses. Enums are cast to
                // int, and null reference members contribute 0.
                var hashCode = (base.GetHashCode() * 397) ^ this.RatedSpeed.GetHashCode();
                hashCode = (hashCode * 397) ^ this.MomentOfInertia.GetHashCode();
                hashCode = (hashCode * 397) ^ (int)this.MomentOfInertiaEstimatorType;
                hashCode = (hashCode * 397) ^ (int)this.LoadType;
                hashCode = (hashCode * 397) ^ (int)this.StartingTimeType;
                hashCode = (hashCode * 397) ^ this.StartingTime.GetHashCode();
                hashCode = (hashCode * 397) ^ (this.DOLTorqueOverSpeedCurve != null ? this.DOLTorqueOverSpeedCurve.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (this.Designation != null ? this.Designation.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ this.RatedPower.GetHashCode();
                hashCode = (hashCode * 397) ^ this.Id.GetHashCode();
                hashCode = (hashCode * 397) ^ this.IsUserDefined.GetHashCode();
                hashCode = (hashCode * 397) ^ this.TorqueAtRatedSpeed.GetHashCode();
                hashCode = (hashCode * 397) ^ this.AbsTorqueAtRatedSpeed.GetHashCode();
                return hashCode;
            }
        }
    }
}
