/*
 * Returns copies of stored motors that match a supply voltage, frequency, pole count and a nonzero
 * rated power in the requested unit system, and picks the motor whose rated power or current best
 * fits a target. Subclasses supply the stored list and the two DOL curve builders, which
 * NewMotorFromElement calls while turning each XML element into an SI Motor. Public queries return
 * results through GetNewInstance, so callers get new Motor objects rather than stored ones.
 * Matching uses tolerance bands from IntervalDistance that widen as the target grows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Data
{
  public abstract class MotorRepository : Repository, IMotorRepository
  {
    protected abstract IEnumerable<Motor> InternalMotors { get; }

    protected abstract Curve GetDOLCurrentOverSpeedCurve(XElement motorElement);

    protected abstract Curve GetDOLTorqueOverSpeedCurve(XElement motorElement);

    /// <summary>
    /// Deferred query: each enumeration filters again and makes new copies with SupplyVoltage set
    /// to the given voltage. The voltage must appear in VoltageRange, and poles and frequency must
    /// compare exactly equal.
    /// </summary>
    public IEnumerable<Motor> GetMotors(MetricSystem metric, double voltage, double frequency, double numberOfPoles)
    {
      return InternalMotors
          .Where(x => x.NumberOfPoles.Equals(numberOfPoles))
          .Where(x => x.VoltageRange.Any(v => v.Equals(voltage)))
          .Where(x => x.Frequency.Equals(frequency))
          .Where(x => !Equals(x.GetValueInMetric(s => s.RatedPower, metric), 0d))
          .Where(x => FilterNotSupportedMotorsBySiemensSoftStarters(x, voltage))
          .Select((Motor motor) => GetNewInstance(motor, metric, voltage));
    }

    /// <summary>
    /// Rejects a motor only when the voltage is above 600 and its RatedCurrent exceeds
    /// Motor.SupportedMaxCurrentOver600V.
    /// </summary>
    private bool FilterNotSupportedMotorsBySiemensSoftStarters(Motor motor, double voltage)
    {
      bool filteredSpecificMotors = (voltage > 600) && motor.RatedCurrent > Motor.SupportedMaxCurrentOver600V;
      return !filteredSpecificMotors;
    }

    public IEnumerable<Motor> GetMotors(MetricSystem metric)
    {
      return InternalMotors
          .Where(x => !Equals(x.GetValueInMetric(s => s.RatedPower, metric), 0d))
          .Select((Motor motor) => GetNewInstance(motor, metric));
    }


    /// <summary>
    /// Any selector other than RatedPower or RatedCurrent throws NotImplementedException. A current
    /// target is first turned into a power target: the rated power (RatedPowerInHp outside SI) of
    /// the first motor carrying the closest current is taken, and matching continues on RatedPower.
    /// </summary>
    public Motor GetSuitableMotor(MetricSystem metric, double voltage, double frequency, double numberOfPoles,
        double ratedValue, Expression<Func<Motor, double>> selector)
    {
      if (!selector.IsEqualTo(m => m.RatedPower) && !selector.IsEqualTo(m => m.RatedCurrent))
        throw new NotImplementedException();
      double closestRatedValue;
      var motors = GetMotors(metric, voltage: voltage, frequency: frequency, numberOfPoles: numberOfPoles).ToList();
      if (selector.IsEqualTo(m => m.RatedCurrent))
      {
        //find the closest rated current.
        var closestCurrentValue = ClosestRatedValue(motors, selector, ratedValue, metric);

        if (!metric.Equals(MetricSystem.SI))
        {
          closestRatedValue = motors.Where((Motor x) => Equals(x.GetScaledValue(selector, metric), closestCurrentValue)).Select((Motor x) => x.RatedPowerInHp).FirstOrDefault();
        }
        else
        {
          closestRatedValue = motors.Where((Motor x) => Equals(x.GetScaledValue(selector, metric), closestCurrentValue)).Select((Motor x) => x.RatedPower).FirstOrDefault();
        }
        selector = (s => s.RatedPower);
      }
      else
        closestRatedValue = ClosestRatedValue(motors, selector, ratedValue, metric);

      // Motors sharing the matched value are ordered by starting current (DOLStartingCurrentFactor
      // times RatedCurrent), so the largest wins; no match gives null.
      var suitableMotor = motors.Where(x => Equals(x.GetScaledValue(selector, metric), closestRatedValue))
          .OrderByDescending(y => y.DOLStartingCurrentFactor * y.RatedCurrent)
          .DefaultIfEmpty(null)
          .FirstOrDefault();
      return suitableMotor != null ? GetNewInstance(suitableMotor, metric, voltage) : null;
    }

    /// <summary>
    /// A result of 0 counts as nothing found, so the fallback also runs for a real 0. Example:
    /// target 8.5 with 5.5, 7.5 and 11 has a band of 0.5, nothing lies in it, so 11 is returned.
    /// </summary>
    private static double ClosestRatedValue(IEnumerable<Motor> possibleMotors, 
        Expression<Func<Motor, double>> selector, double targetValue, MetricSystem metric)
    {
      var values = possibleMotors.Select(x => x.GetScaledValue(selector, metric)).ToList();
      double closestValue = FindWithinADistance(values, targetValue);
      if (closestValue.Equals(0))
        closestValue = FindFirstGreater(values, targetValue);
      return closestValue;
    }

    /// <summary>
    /// Ties go to the larger value: target 7.0 with 6.5 and 7.5 yields 7.5. Returns 0 when nothing
    /// is in the band.
    /// </summary>
    private static double FindWithinADistance(IEnumerable<double> values, double targetValue)
    {
      return values.Where(x => IsInInterval(x, targetValue))
              .OrderBy(x => DistanceToTarget(x, targetValue))
              .ThenByDescending(x => x)
              .FirstOrDefault();
    }

    /// <summary>
    /// The band comes from the target, not the candidate, and its bounds are inclusive.
    /// </summary>
    private static bool IsInInterval(double value, double targetValue)
    {
      double interval = IntervalDistance(targetValue);
      double distance = Math.Abs(targetValue - value);
      return distance <= interval;
    }

    private static double DistanceToTarget(double value, double targetValue)
    {
      return Math.Abs(targetValue - value);
    }

    /// <summary>
    /// Gives 0 when every value is smaller or the list is empty.
    /// </summary>
    private static double FindFirstGreater(IEnumerable<double> values, double targetValue)
    {
      return values.Where(x => x >= targetValue)
          .OrderBy(x => x)
          .FirstOrDefault();
    }

    /// <summary>
    /// SingleOrDefault throws if two motors share the order number; the copy stays SI because
    /// ChangeMetric is not called.
    /// </summary>
    public Motor GetByOrderNo(string orderNo)
    {
      return GetNewInstance(InternalMotors.SingleOrDefault(s => s.OrderNo == orderNo));
    }

    /// <summary>
    /// Adds the band to the maximum, so 250 becomes 251; with no matching motor the NaN start stays
    /// NaN.
    /// </summary>
    public double MaxValue(MetricSystem metric, double voltage, double frequency, double numberOfPoles,
        Expression<Func<Motor, double>> selector)
    {
      if (!selector.IsEqualTo(m => m.RatedPower) && !selector.IsEqualTo(m => m.RatedCurrent))
        throw new NotImplementedException();

      double maxValue = double.NaN;
      var motors = GetMotors(metric, voltage: voltage, frequency: frequency, numberOfPoles: numberOfPoles).ToList();
      if(motors.Any())
      maxValue = motors.Max(y => y.GetScaledValue(selector));

      return maxValue + IntervalDistance(maxValue);
    }

    /// <summary>
    /// The other two overloads build on this copy, each adding one step.
    /// </summary>
    private Motor GetNewInstance(Motor inputMotor)
    {
      if (inputMotor == null)
      {
        return null;
      }
      Motor motor = new Motor(MetricSystem.SI);
      motor.CopyFrom(inputMotor);
      return motor;
    }

    private Motor GetNewInstance(Motor inputMotor, MetricSystem metric)
    {
      if (inputMotor == null)
      {
        return null;
      }

      var motor = GetNewInstance(inputMotor);
      motor.ChangeMetric(metric);
      return motor;
    }

    private Motor GetNewInstance(Motor inputMotor, MetricSystem metric, double voltage)
    {
      if (inputMotor == null)
      {
        return null;
      }
      var motor = GetNewInstance(inputMotor, metric);
      motor.SupplyVoltage = voltage;
      return motor;
    }

    /// <summary>
    /// Calls the subclass curve builders, so state they read must be ready first. Enum.Parse throws
    /// on unknown efficiency text, and an empty voltage range makes First throw.
    /// </summary>
    protected Motor NewMotorFromElement(XElement e)
    {
      return new Motor(MetricSystem.SI)
      {
        Manufacturer = e.Element(XmlTag.Manufacturer).AsString(),
        OrderNo = e.Element(XmlTag.OrderNo).AsString(),
        Id = e.Element(XmlTag.Guid).AsGuid(),
        Frequency = e.Element(XmlTag.Frequency).AsDouble(),
        RatedCurrent = e.Element(XmlTag.RatedCurrent).AsDouble(),
        RatedTorque = e.Element(XmlTag.RatedTorque).AsDouble(),
        RatedPowerInKW = e.Element(XmlTag.RatedPowerInKW).AsDouble(),
        IsHpValueFromCatalog = e.Element(XmlTag.IsHpValueFromCatalog).AsBoolean(),
        RatedPowerInHp = e.Element(XmlTag.RatedPowerInHp).AsDouble(),
        RatedSpeed = e.Element(XmlTag.RatedSpeed).AsDouble(),
        NumberOfPoles = e.Element(XmlTag.NumberOfPoles).AsDouble(),
        EfficiencyType = (EfficiencyClassType)Enum.Parse(typeof(EfficiencyClassType),
                                          e.Element(XmlTag.EfficiencyClass).AsString()),
        MomentOfInertia = e.Element(XmlTag.MomentOfInertia).AsDouble(),
        IsUserDefined = e.Element(XmlTag.IsUserDefined).AsBoolean(),
        VoltageRange = GetVoltageRange(e),
        SupplyVoltage = GetVoltageRange(e).First(),
        DOLCurrentOverSpeedCurve = GetDOLCurrentOverSpeedCurve(e),
        DOLTorqueOverSpeedCurve = GetDOLTorqueOverSpeedCurve(e),
        PullupTorque = e.Element(XmlTag.PullupTorque).AsDouble(),
        PullupTorqueSpeed = e.Element(XmlTag.PullupTorqueSpeed).AsDouble()
      };
    }

    private Collection<double> GetVoltageRange(XElement motorXmlElement)
    {
      return new Collection<double>(motorXmlElement.Element(XmlTag.VoltageRange).AsArray().ToList());
    }

    /// <summary>
    /// Negative and NaN inputs fail every comparison and get 0.05.
    /// </summary>
    private static double IntervalDistance(double ratedValue)
    {
      if (ratedValue >= 1000)
        return 5;
      else if (ratedValue >= 100)
        return 1;
      else if (ratedValue >= 1)
        return 0.5;
      else
        return 0.05;
    }
  }
}
