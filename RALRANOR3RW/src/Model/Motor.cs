using RALRANOR_3RW.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using static RALRANOR_3RW.Model.NotificationMessage;

namespace RALRANOR_3RW.Model {
  /// <summary>
  /// A class used to represent induction motor.
  /// </summary>
  [Serializable()]
  public class Motor : ModelBase<Motor>, IPersistableObject {
    private double ratedSpeed;

    public double GetAbsBreakdownSpeedForCalculation() {
      // Design D curves have no usable breakdown point, so a fixed fraction of synchronous speed
      // is used. Example: at 60 Hz with 4 poles, 0.849 * 1800 = 1528.2 rpm. For other designs the
      // speed is taken from the curve's breakdown point.
      return GetCurveDesignType() == CurveDesignType.DesignD ? DesignDAssumedRelBreakdownSpeed * SynchronousSpeed : DOLAbsBreakdownSpeed;
    }

    public int FindTorqueCurveBreakdownIndex() {
      return DOLTorqueOverSpeedCurve.FindBreakdownIndex(RatedTorque, RatedTorqueScale);
    }

    #region Start curve calculations

    public Curve DOLTorqueOverSpeedCurve { get; set; }


    /// <summary>
    /// Returns pullup torque typed in the form, if not available uses the one extracted from  the curve points
    /// </summary>
    public double PullupTorque { get; set; }

    /// <summary>
    /// Returns pullup torque speed typed in the form, if not available uses the one extracted from  the curve points
    /// </summary>
    public double PullupTorqueSpeed { get; set; }

    public Curve DOLCurrentOverSpeedCurve { get; set; }



    /// <summary>
    /// Gets the voltage range.
    /// </summary>
    /// <value>
    /// The voltage range.
    /// </value>
    public Collection<double> VoltageRange { get; set; }

    #endregion

    #region Characteristic properties

    /// <summary>
    /// Gets the synchronous speed, given the frequency and number of poles, expressed in RPM.
    /// </summary>
    /// <value>
    /// The synchronous speed.
    /// </value>
    public double SynchronousSpeed => 120d * Frequency / NumberOfPoles;

    /// <summary>
    /// Gets the relative locked rotor torque.
    /// </summary>
    /// <value>
    /// The relative locked rotor torque.
    /// </value>
    [MetricDefinition(MetricSystem.SI, @"", double.NaN, 10.0, 0.3, 1)]
    [MetricDefinition(MetricSystem.ASMS, @"", double.NaN, 10.0, 0.3, 1)]
    [Precision(2, ValueSign.Unsigned)]
    [Localization("ModelPropertyDescription_RelativeStartingTorque")]
    public double DOLRelStartingTorque => DOLAbsStartingTorque / RatedTorque;

    /// <summary>
    /// Gets the starting current factor.
    /// </summary>
    /// <value>
    /// The starting current factor.
    /// </value>
    [MetricDefinition(MetricSystem.SI, @"", double.NaN, 15.0, 1.3, 1)]
    [MetricDefinition(MetricSystem.ASMS, @"", double.NaN, 15.0, 1.3, 1)]
    [Precision(1, ValueSign.Unsigned)]
    [Localization("StartingCurrentFactorColumn_Description")]
    public double DOLStartingCurrentFactor => DOLAbsStartingCurrent / RatedCurrent;

    /// <summary>
    /// Gets the relative breakdown torque.
    /// </summary>
    /// <value>
    /// The relative breakdown torque.
    /// </value>
    [MetricDefinition(MetricSystem.SI, @"", double.NaN, 10.0, 1.01, 1)]
    [MetricDefinition(MetricSystem.ASMS, @"", double.NaN, 10.0, 1.01, 1)]
    [Precision(2, ValueSign.Unsigned)]
    [Localization("RelativeBreakdownTorque_Description")]
    public double DOLRelBreakdownTorque =>
      DOLTorqueOverSpeedCurve.CurveType == CurveType.None ? double.NaN : DOLTorqueOverSpeedCurve.BreakdownPoint(RatedTorque, RatedTorqueScale).YValue / RatedTorque;

    /// <summary>
    /// Converts the breakdown speed from percent back to rpm. Example: 85% at 1800 rpm synchronous
    /// gives 1530 rpm.
    /// </summary>
    public double DOLAbsBreakdownSpeed => DOLRelBreakdownSpeed / 100d * SynchronousSpeed;

    [MetricDefinition(MetricSystem.SI, @"%", double.NaN, 99.9, 0.1, 1)]
    [MetricDefinition(MetricSystem.ASMS, @"%", double.NaN, 99.9, 0.1, 1)]
    [Precision(1, ValueSign.Unsigned)]
    [Localization("RelativeBreakdownSpeed_Description")]
    public double DOLRelBreakdownSpeed =>
      DOLTorqueOverSpeedCurve.CurveType == CurveType.None
        ? double.NaN
        : cent * DOLTorqueOverSpeedCurve.BreakdownPoint(RatedTorque, RatedTorqueScale).XValue / SynchronousSpeed;

    [MetricDefinition(MetricSystem.SI, @"", double.NaN, 10.0, 0.5, 1)]
    [MetricDefinition(MetricSystem.ASMS, @"", double.NaN, 10.0, 0.5, 1)]
    [Precision(2, ValueSign.Unsigned)]
    [Localization("ModelPropertyDescription_RelativePullUpTorque")]
    public double DOLRelPullUpTorque =>
      DOLTorqueOverSpeedCurve.CurveType == CurveType.None
        ? double.NaN
        : (PullupTorque > 0 ? PullupTorque / RatedTorque : DOLTorqueOverSpeedCurve.PullUpPoint(RatedTorque, RatedTorqueScale).YValue / RatedTorque);

    [MetricDefinition(MetricSystem.SI, @"%", double.NaN, double.MaxValue, 0.1, 1)]
    [MetricDefinition(MetricSystem.ASMS, @"%", double.NaN, double.MaxValue, 0.1, 1)]
    [Precision(1, ValueSign.Unsigned)]
    [Localization("ModelPropertyDescription_RelativePullUpSpeed")]
    public double DOLRelPullUpSpeed {
      get {
        if (DOLTorqueOverSpeedCurve.CurveType == CurveType.None) {
          return double.NaN;
        }
        // A typed pullup speed (above 0) overrides the one found on the curve, and the result is a
        // percentage of synchronous speed.
        var pullUpSpeed = PullupTorqueSpeed > 0 ? PullupTorqueSpeed : DOLTorqueOverSpeedCurve.PullUpPoint(RatedTorque, RatedTorqueScale).XValue;
        return cent * pullUpSpeed / SynchronousSpeed;
      }
    }

    /// <summary>
    /// Gets or sets the rated speed.
    /// </summary>
    /// <value>
    /// The rated speed.
    /// </value>
    [MetricDefinition(MetricSystem.SI, @"rpm", double.NaN, 3599.0, 319, 1)]
    [MetricDefinition(MetricSystem.ASMS, @"rpm", double.NaN, 3599.0, 319, 1)]
    [Precision(0, ValueSign.Unsigned)]
    [Localization("RatedSpeed_Description")]
    public double RatedSpeed {
      get => ratedSpeed;
      set => SetField(ref ratedSpeed, value);
    }

    /// <summary>
    /// Starting current is the first curve point, the one at standstill.
    /// </summary>
    public double DOLAbsStartingCurrent => DOLCurrentOverSpeedCurve.CurveType == CurveType.None ? double.NaN : DOLCurrentOverSpeedCurve[0].YValue;

    /// <summary>
    /// Gets the absolute locked rotor torque.
    /// </summary>
    /// <value>
    /// The absolute locked rotor torque.
    /// </value>
    [MetricDefinition(MetricSystem.SI, @"Nm", double.NaN, 10000.0, .01, 1.0f / 0.7375621F)]
    [MetricDefinition(MetricSystem.ASMS, @"lb-ft", double.NaN, 7375.0, .007, 0.7375621F)]
    public double DOLAbsStartingTorque => DOLTorqueOverSpeedCurve.CurveType == CurveType.None ? double.NaN : DOLTorqueOverSpeedCurve[0].YValue;

    [Localization("Manufacturer_Description")]
    [CharacterLimit(20)]
    public string Manufacturer { get; set; }

    [Localization("OrderNoColumn_Description")]
    [CharacterLimit(80)]
    public string OrderNo { get; set; }

    public Guid Id { get; set; }

    [Obsolete("EfficiencyClass string is deprecated, please use EfficiencyType enumeration instead", true)]
    public string EfficiencyClass { get; set; }

    public EfficiencyClassType EfficiencyType { get; set; }

    [MetricDefinition(MetricSystem.SI, @"Hz", 50, new double[] { 50, 60 }, new[] { "50", "60" })]
    [MetricDefinition(MetricSystem.ASMS, @"Hz", 60, new double[] { 50, 60 }, new[] { "50", "60" })]
    [Localization("Frequency_Description")]
    public double Frequency { get; set; }

    private double supplyVoltage;

    [MetricDefinition(MetricSystem.SI, "V", 400,
      200, 208, 220, 230, 240, 346, 380, 400, 415, 440, 460, 480, 500, 525, 550, 575, 600, 660, 690)]
    [MetricDefinition(MetricSystem.ASMS, "V", 460,
      200, 208, 220, 230, 240, 346, 380, 400, 415, 440, 460, 480, 500, 525, 550, 575, 600, 660, 690)]
    [Localization("Voltage_Description")]
    public virtual double SupplyVoltage {
      get => supplyVoltage;
      set {
        // Sets how much the stored current values scale. The scale is the old voltage divided by
        // the new one, so currents move inversely to voltage. Example: going from 400 V to 460 V
        // scales currents by 400/460 ≈ 0.87, so 20 A becomes about 17.4 A. While the voltage is
        // still 0 (never set), the factor is 1, so the first assignment leaves currents unchanged.
        var currentScaleFactor = supplyVoltage.Equals(0) ? 1 : supplyVoltage / value;

        // Builds a new Curve with the rescaled points and the same Size instead of editing points
        // in place. A curve of type None is left alone, so there are no points to rescale.
        if (DOLCurrentOverSpeedCurve.CurveType != CurveType.None) {
          var points = DOLCurrentOverSpeedCurve.Points.Select(s => new CurvePoint(s.XValue, s.YValue * currentScaleFactor));
          DOLCurrentOverSpeedCurve = new Curve(points, DOLCurrentOverSpeedCurve.Size);
        }

        // This must run before supplyVoltage is overwritten, because the factor above was computed
        // from the old voltage. A NaN rated current stays NaN.
        RatedCurrent = ratedCurrent * currentScaleFactor;

        // The voltage is stored last. Reading SupplyVoltage inside this setter still returns the
        // previous value until this line runs.
        supplyVoltage = value;
      }
    }

    private double ratedCurrent;

    /// <summary>
    /// Gets or sets the rated current.
    /// </summary>
    /// <value>
    /// The rated current.
    /// </value>
    [MetricDefinition(MetricSystem.SI, @"A", double.NaN, 2217, .25, 1)]
    [MetricDefinition(MetricSystem.ASMS, @"A", double.NaN, 2217, 0.5, 1)]
    [Precision(2, ValueSign.Unsigned)]
    [Localization("RatedCurrent_Description")]
    public double RatedCurrent {
      get => ratedCurrent;
      set => SetField(ref ratedCurrent, value);
    }

    /// <summary>
    /// Gets or sets the rated torque.
    /// </summary>
    /// <value>
    /// The rated torque.
    /// </value>
    [MetricDefinition(MetricSystem.SI, @"Nm", double.NaN, 50000, 1, 1.0f / 0.7375621F)]
    [MetricDefinition(MetricSystem.ASMS, @"lb-ft", double.NaN, 36878.11, .74, 0.7375621F)]
    [Precision(2, ValueSign.Unsigned)]
    [Localization("RatedTorque_Description")]
    public double RatedTorque { get; set; }

    [Obsolete("ratedPower field is deprecated, is here for project save files only", true)]
    private double ratedPower;
    private double ratedPowerInKW;
    private bool isHpValueFromCatalog;
    private double ratedPowerInHp;

    /// <summary>
    /// Gets or sets the rated power.
    /// </summary>
    /// <value>
    /// The rated power.
    /// </value>
    [MetricDefinition(MetricSystem.SI, @"kW", double.NaN, 1565.97, .12, 1)]
    [MetricDefinition(MetricSystem.ASMS, @"hp", double.NaN, 2100, 0.5, 1)]
    [Precision(2, ValueSign.Unsigned)]
    [Localization("RatedPower_Description")]
    public double RatedPower {
      get => ratedPowerInKW;
      set {
        SetField(ref ratedPowerInKW, value);
        // Setting RatedPower also refreshes hp from the fixed ratio, which overwrites any hp value
        // taken from a catalog.
        ratedPowerInHp = value * MetricConversionConstants.KwToHp;
      }
    }

    /// <summary>
    /// Gets or sets the rated power in kw.
    /// </summary>
    /// <value>
    /// The rated power in kw.
    /// </value>
    [MetricDefinition(MetricSystem.SI, @"kW", double.NaN, 1267.69, .5, 1)]
    [MetricDefinition(MetricSystem.ASMS, @"kW", double.NaN, 1267.69, .5, 1)]
    [Precision(2, ValueSign.Unsigned)]
    [Localization("RatedPower_Description")]
    public double RatedPowerInKW { get => ratedPowerInKW; set => SetField(ref ratedPowerInKW, value); }

    /// <summary>
    /// true if RatedPowerInHp not solely depends on precalculated hp to kW ratio and hp value is taken from the catalog,
    /// otherwise false
    /// </summary>
    public bool IsHpValueFromCatalog { get => IsUserDefined || isHpValueFromCatalog; set => isHpValueFromCatalog = value; }

    /// <summary>
    /// Gets or sets the rated power in hp.
    /// </summary>
    /// <value>
    /// The rated power in hp.
    /// </value>
    [MetricDefinition(MetricSystem.SI, @"hp", double.NaN, 1700, .13, 1)]
    [MetricDefinition(MetricSystem.ASMS, @"hp", double.NaN, 1700, .13, 1)]
    [Precision(2, ValueSign.Unsigned)]
    [Localization("RatedPower_Description")]
    public double RatedPowerInHp { get => ratedPowerInHp; set => SetField(ref ratedPowerInHp, value); }

    /// <summary>
    /// Gets or sets the number of poles.
    /// </summary>
    /// <value>
    /// The number of poles.
    /// </value>
    [MetricDefinition(MetricSystem.SI, @"", 4.0, 2.0, 4.0, 6.0, 8.0, 10.0, 12.0, 14.0, 16.0)]
    [MetricDefinition(MetricSystem.ASMS, @"", 4.0, 2.0, 4.0, 6.0, 8.0, 10.0, 12.0, 14.0, 16.0)]
    [Localization("NumberOfPoles_Description")]
    public double NumberOfPoles { get; set; }

    /// <summary>
    /// Gets or sets the service factor.
    /// </summary>
    /// <value>
    /// The service factor.
    /// </value>
    [MetricDefinition(MetricSystem.SI, @"", 1.0, 1.0, 1.05, 1.10, 1.125, 1.15, 1.2, 1.25)]
    [MetricDefinition(MetricSystem.ASMS, @"", 1.0, 1.0, 1.05, 1.10, 1.125, 1.15, 1.2, 1.25)]
    [Precision(2, ValueSign.Unsigned)]
    [Localization("MotorServiceFactor_Description")]
    public double ServiceFactor {
      get => serviceFactor;
      set => SetField(ref serviceFactor, value);
    }

    private const double DesignDAssumedRelBreakdownSpeed = 0.849;
    private const int RatedTorqueScale = 2;
    private readonly double cent = 100;

    private double serviceFactor;

    /// <summary>
    /// Gets or sets the moment of inertia.
    /// </summary>
    /// <value>
    /// The moment of inertia.
    /// </value>
    [MetricDefinition(MetricSystem.SI, @"kgm²", double.NaN, 100, 1E-4, MetricConversionConstants.Lbft2ToKgm2)]
    [MetricDefinition(MetricSystem.ASMS, @"lb-ft²", double.NaN, 2373.036, 0.0024, MetricConversionConstants.Kgm2ToLbft2)]
    [Precision(4, ValueSign.Unsigned)]
    [Localization("MomentOfInertiaColumn_Description")]
    public double MomentOfInertia {
      get => momentOfInertia;
      set => SetField(ref momentOfInertia, value);
    }

    private double momentOfInertia;

    #endregion    

    /// <summary>
    /// Initializes a new instance of the <see cref="Motor"/> class.
    /// </summary>
    public Motor(MetricSystem metric) {
      Metric = metric;
      // NaN marks a value as not yet entered. Derived ratios then give NaN instead of a misleading
      // number.
      RatedCurrent = double.NaN;
      RatedPower = double.NaN;
      NumberOfPoles = 4;
      ServiceFactor = 1;
      RatedTorque = double.NaN;
      RatedSpeed = double.NaN;
      MomentOfInertia = double.NaN;

      // Curves start as type None, not null. The getters check CurveType before they index any
      // points.
      DOLCurrentOverSpeedCurve = Curve.GetCurve(CurveType.None);
      DOLTorqueOverSpeedCurve = Curve.GetCurve(CurveType.None);

      VoltageRange = new Collection<double>();
    }

    public static Motor EmptyMotor(MetricSystem metric) {
      var motor = new Motor(metric);
      // An empty motor is created already flagged as missing rated power and rated current.
      motor.AddNotification(ValueIsRequired(motor.GetDescription(s => s.RatedPower)));
      motor.AddNotification(ValueIsRequired(motor.GetDescription(s => s.RatedCurrent)));

      return motor;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is user defined.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is user defined; otherwise, <c>false</c>.
    /// </value>
    [Localization("MotorUserDefined_Description")]
    public bool IsUserDefined { get; set; }

    /// <summary>
    /// Changes the metric.
    /// </summary>
    /// <param name="targetMetric">The target metric.</param>
    public void ChangeMetric(MetricSystem targetMetric) {
      Metric = targetMetric;
    }

    public void GenerateTorqueCurve(AddDataPointToSeries addPointAction) {
      if (DOLTorqueOverSpeedCurve.CurveType == CurveType.None) {
        return;
      }
      var typicalPointsSet = false;
      // These indices pick out the points that get value labels. A pullup torque typed in the form
      // (above 0) forces index 10 instead of searching the curve.
      var breakdownIndex = DOLTorqueOverSpeedCurve.FindBreakdownIndex(RatedTorque, RatedTorqueScale);
      var pullupIndex = PullupTorque > 0 ? 10 : DOLTorqueOverSpeedCurve.FindPullUpIndex(RatedTorque, RatedTorqueScale);
      var startingTorqueLabelIndex = 1;
      // If pullup or breakdown falls at index 1 or 2, the starting-torque label moves to point 0.
      // This skips the vertical segment drawn when those points share x = 0 with the start.
      if (pullupIndex == 1 || pullupIndex == 2 || breakdownIndex == 1 || breakdownIndex == 2) //when DesignD, breakdownIndex returns 2
      {
        startingTorqueLabelIndex = 0;
      }
      for (var i = 0; i < DOLTorqueOverSpeedCurve.Points.Count(); i++) {
        if (i == startingTorqueLabelIndex) {// Skip vertical line drawing in case when breakdown and pullup point are set to 0 x value.
          addPointAction(DOLTorqueOverSpeedCurve[i].XValue,
                         DOLTorqueOverSpeedCurve[i].YValue,
                         showMarker: false,
                         showValue: true,
                         pointLabel: GetScaledValueAsString(m => m.DOLRelStartingTorque));
        }
        else if (i == breakdownIndex) {
          var breakdownTorque = DOLTorqueOverSpeedCurve[i].YValue / RatedTorque;
          addPointAction(DOLTorqueOverSpeedCurve[i].XValue,
                        DOLTorqueOverSpeedCurve[i].YValue,
                        false,
                        true,
                        pointLabel: Math.Round(breakdownTorque, GetScale(m => m.DOLRelBreakdownTorque), MidpointRounding.AwayFromZero).ToStringCultureSpecific());
        }
        else if (i == pullupIndex) {
          var pullupTorque = DOLTorqueOverSpeedCurve[i].YValue / RatedTorque;
          addPointAction(DOLTorqueOverSpeedCurve[i].XValue,
                        DOLTorqueOverSpeedCurve[i].YValue,
                        false,
                        true,
                        pointLabel: Math.Round(pullupTorque, GetScale(m => m.DOLRelPullUpTorque), MidpointRounding.AwayFromZero).ToStringCultureSpecific());
        }
        else {
          // The rated operating point is inserted once, before the first curve point past rated
          // speed, so the series stays ordered by speed. If no point exceeds RatedSpeed, it is
          // never added. The same rule applies to the current curve.
          if (DOLTorqueOverSpeedCurve[i].XValue > RatedSpeed && !typicalPointsSet) {
            typicalPointsSet = true;
            addPointAction(RatedSpeed, RatedTorque, showMarker: true, showValue: true, pointLabel: $"{GetScaledValueAsString(s => s.RatedTorque)} {GetUnit(m => m.RatedTorque)}");
          }
          addPointAction(DOLTorqueOverSpeedCurve[i].XValue, DOLTorqueOverSpeedCurve[i].YValue, false, false, "");
        }
      }
    }

    /// <summary>
    /// Determines curve design type by analyzing inequality of breakdown torque and pullup torque with undefined value (double.NaN)
    /// </summary>
    /// <returns>
    ///   <see cref="CurveDesignType"/>
    /// </returns>
    public virtual CurveDesignType GetCurveDesignType() {
      // The order matters. Both values NaN means Design D, only pullup NaN means Design A, and
      // both present means B/C/E. A curve with pullup present but breakdown NaN matches none of
      // these and throws. A curve of type None makes both NaN, so it reports Design D.
      if (double.IsNaN(DOLRelPullUpTorque) && double.IsNaN(DOLRelBreakdownTorque)) {
        return CurveDesignType.DesignD;
      }

      if (double.IsNaN(DOLRelPullUpTorque)) {
        return CurveDesignType.DesignA;
      }

      if (!double.IsNaN(DOLRelPullUpTorque) && !double.IsNaN(DOLRelBreakdownTorque)) {
        return CurveDesignType.DesignBCE;
      }

      throw new InvalidOperationException();
    }

    public void GenerateCurrentCurve(AddDataPointToSeries addPointAction) {
      if (DOLCurrentOverSpeedCurve.CurveType == CurveType.None) {
        return;
      }
      var typicalPointsSet = false;
      for (var i = 0; i < DOLCurrentOverSpeedCurve.Points.Count(); i++) {
        // Index 1, not 0, gets the starting-current-factor label, matching the
        // startingTorqueLabelIndex default in GenerateTorqueCurve.
        if (i == 1) {
          addPointAction(DOLCurrentOverSpeedCurve[i].XValue,
                         DOLCurrentOverSpeedCurve[i].YValue,
                         showMarker: false,
                         showValue: true,
                         pointLabel: GetScaledValueAsString(m => m.DOLStartingCurrentFactor));
        }
        else {
          if (DOLCurrentOverSpeedCurve[i].XValue > RatedSpeed && !typicalPointsSet) {
            typicalPointsSet = true;
            addPointAction(RatedSpeed, RatedCurrent, showMarker: true, showValue: true, pointLabel: $"{GetScaledValueAsString(m => m.RatedCurrent)} {GetUnit(m => m.RatedCurrent)}");
          }
          addPointAction(DOLCurrentOverSpeedCurve[i].XValue, DOLCurrentOverSpeedCurve[i].YValue, false, false, "");
        }
      }
    }

    public override double GetValueInMetric(Expression<Func<Motor, double>> propertySelector) {
      if (GetPropertyInfo(propertySelector).Name == nameof(RatedPower)) {
        // Rated power keeps separate kW and hp fields instead of using the attribute conversion
        // factor. This lets an hp value from a catalog differ from the exact conversion.
        return Metric == MetricSystem.SI ? RatedPowerInKW : RatedPowerInHp;
      }
      return base.GetValueInMetric(propertySelector);
    }

    public override double GetValueInMetric(Expression<Func<Motor, double>> propertySelector, MetricSystem metric) {
      if (GetPropertyInfo(propertySelector).Name == nameof(RatedPower)) {
        return metric == MetricSystem.SI ? RatedPowerInKW : RatedPowerInHp;
      }
      return base.GetValueInMetric(propertySelector, metric);
    }

    protected override void SetValueInConfiguredMetric(Expression<Func<Motor, double>> propertySelector, double value) {
      if (GetPropertyInfo(propertySelector).Name == nameof(RatedPower)) {
        if (Metric == MetricSystem.SI) {
          RatedPowerInKW = value;
          // The kW/hp ratios are reciprocal. Example: 10 kW * 1.34102209 ≈ 13.41 hp, and 13.41 hp
          // * 0.7457 ≈ 10 kW. Both fields are always written together.
          RatedPowerInHp = value * MetricConversionConstants.KwToHp;
        }
        else {
          RatedPowerInKW = value * MetricConversionConstants.HpToKw;
          RatedPowerInHp = value;
        }
      }
      else {
        base.SetValueInConfiguredMetric(propertySelector, value);
      }
    }

    /// <summary>
    /// Gets the scaled value as string, if the precision is undefined, it removes trailing zeros
    /// </summary>
    /// <param name="propertySelector">The property selector.</param>
    /// <returns></returns>
    public override string GetScaledValueAsString(Expression<Func<Motor, double>> propertySelector) {
      var value = GetScaledValue(propertySelector);
      var propertyName = GetPropertyInfo(propertySelector).Name;

      switch (propertyName) {
        case nameof(DOLRelPullUpTorque):
          return ConvertToAppropriateString(value, nameof(DOLRelPullUpTorque));

        case nameof(DOLRelPullUpSpeed):
          return ConvertToAppropriateString(value, nameof(DOLRelPullUpSpeed));

        case nameof(DOLRelBreakdownSpeed):
          return ConvertToAppropriateString(value, nameof(DOLRelBreakdownSpeed));

        case nameof(DOLRelBreakdownTorque):
          return ConvertToAppropriateString(value, nameof(DOLRelBreakdownTorque));

        default:
          return base.GetScaledValueAsString(propertySelector);
      }
    }

    /// <summary>
    /// Design D shows every pullup and breakdown value as not applicable. Design A shows only the
    /// breakdown values. A NaN value gives null instead of text.
    /// </summary>
    private string ConvertToAppropriateString(double value, string property) {
      CurveDesignType designType = GetCurveDesignType();
      switch (designType) {
        case CurveDesignType.DesignD:
          return NotApplicable;

        case CurveDesignType.DesignA:
          if (property.Equals(nameof(DOLRelBreakdownSpeed)) || property.Equals(nameof(DOLRelBreakdownTorque))) {
            return double.IsNaN(value) ? null : value.ToStringCultureSpecific();
          }
          return NotApplicable;

        default:
          return double.IsNaN(value) ? null : value.ToStringCultureSpecific();
      }
    }

    /// <summary>
    /// Gets the scale of the given value. Both multi and single units are supported.
    /// Ensures correct scale for ratedCurrent in SI MetricSystem
    /// </summary>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    /// <param name="selector">The selector.</param>
    /// <returns>
    /// Scale.
    /// </returns>
    public override int GetScale<TValue>(Expression<Func<Motor, TValue>> selector) {
      var propertyName = GetPropertyInfo(selector).Name;
      if (propertyName == nameof(RatedCurrent)) {
        return CalculateRatedCurrentDecimalScale(RatedCurrent);
      }
      return base.GetScale(selector);
    }

    /// <summary>
    /// Fewer decimals are used as current grows: under 10 A (or NaN) gives 2, from 10 up to under
    /// 100 gives 1, and 100 or more gives 0. Example: 9.87, 45.3, 250.
    /// </summary>
    public int CalculateRatedCurrentDecimalScale(double value) {
      if (value < 10 || double.IsNaN(value)) {
        return 2;
      }
      if (value >= 10 && value < 100) {
        return 1;
      }
      return 0;
    }

    public override bool Equals(object obj) {
      if (obj == null) { return false; }
      if (ReferenceEquals(this, obj)) { return true; }
      if (obj.GetType() != typeof(Motor)) { return false; }

      var other = (Motor)obj;
      // Compares backing fields directly, so NaN equals NaN through double.Equals. Only an object
      // of exactly type Motor can be equal; subclasses never are.
      return Equals((Notification)other)
        && IsUserDefined.Equals(other.IsUserDefined)
        && NumberOfPoles.Equals(other.NumberOfPoles)
        && RatedTorque.Equals(other.RatedTorque)
        && Frequency.Equals(other.Frequency)
        && EfficiencyType == other.EfficiencyType
        && string.Equals(OrderNo, other.OrderNo)
        && Id.Equals(other.Id)
        && string.Equals(Manufacturer, other.Manufacturer)
        && VoltageRange.SequenceEqual(other.VoltageRange)
        && Equals(DOLCurrentOverSpeedCurve, other.DOLCurrentOverSpeedCurve)
        && Equals(DOLTorqueOverSpeedCurve, other.DOLTorqueOverSpeedCurve)
        && supplyVoltage.Equals(other.supplyVoltage)
        && momentOfInertia.Equals(other.momentOfInertia)
        && serviceFactor.Equals(other.serviceFactor)
        && ratedCurrent.Equals(other.ratedCurrent)
        && ratedPowerInKW.Equals(other.ratedPowerInKW)
        && ratedPowerInHp.Equals(other.ratedPowerInHp)
        && ratedSpeed.Equals(other.ratedSpeed)
        && Metric == other.Metric;
    }

    public override int GetHashCode() {
      unchecked {
        // Uses only a subset of the fields compared in Equals, which is fine because equal objects
        // still produce equal hashes. VoltageRange contributes a hash of its contents, in order.
        int hashCode = base.GetHashCode();
        hashCode = (hashCode * 397) ^ IsUserDefined.GetHashCode();
        hashCode = (hashCode * 397) ^ NumberOfPoles.GetHashCode();
        hashCode = (hashCode * 397) ^ RatedTorque.GetHashCode();
        hashCode = (hashCode * 397) ^ Frequency.GetHashCode();
        hashCode = (hashCode * 397) ^ EfficiencyType.GetHashCode();
        hashCode = (hashCode * 397) ^ (OrderNo != null ? OrderNo.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ Id.GetHashCode();
        hashCode = (hashCode * 397) ^ (Manufacturer != null ? Manufacturer.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (VoltageRange != null ? VoltageRange.Aggregate(0, (h, v) => (h * 397) ^ v.GetHashCode()) : 0);
        hashCode = (hashCode * 397) ^ (DOLCurrentOverSpeedCurve != null ? DOLCurrentOverSpeedCurve.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (DOLTorqueOverSpeedCurve != null ? DOLTorqueOverSpeedCurve.GetHashCode() : 0);
        return hashCode;
      }
    }
    #region IPersistableObject

    public override void CopyFrom(Motor source) {
      // RatedTorque is copied before the base copy. The torque-derived values depend on it, so it
      // is already in place when the base copy raises its notifications.
      RatedTorque = source.RatedTorque;
      base.CopyFrom(source);
      // The current curve is assigned by reference and then announced explicitly, because it is an
      // auto-property with no change notification of its own.
      DOLCurrentOverSpeedCurve = source.DOLCurrentOverSpeedCurve;
      OnPropertyChanged(nameof(DOLCurrentOverSpeedCurve));
    }

    #endregion

    public string PrimaryKey => OrderNo;

    public static readonly double SupportedMaxCurrentOver600V = 1280d;
  }

  public struct MotorImportError {
    public readonly string MotorName;
    public readonly string ErrorMessage;

    public MotorImportError(string motorName, string errorMessage) {
      MotorName = motorName;
      ErrorMessage = errorMessage;
    }
  }
}
