/*
 * Estimates a load's moment of inertia from a motor's rated power, using two strategies that share
 * one base class. The base constructor takes its own copies of the motor and load, and Estimate
 * runs the shared guards, computes ratedPowerForEstimation, rejects powers above the table range
 * and only then calls the subclass's Estimation. The starting-time strategy picks a motor factor
 * per power step from one of two tables, chosen by starting-time type, and scales it by starting
 * time and the squared gear ratio. The load-type strategy multiplies a per-power motor value by a
 * per-load-type multiplier. All power tables are read by nearest key, not by exact match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Subclasses implement Estimation and read ratedPowerForEstimation, which is assigned only in
    /// Estimate just before Estimation runs.
    /// </summary>
    public abstract class MomentOfInertiaEstimator
    {
        protected Motor motor;
        protected Load load;
        protected double ratedPowerForEstimation;
        /// <summary>
        /// Added to the power before the nearest-key lookup so that a power exactly halfway between
        /// two keys resolves to the higher key: for 2.1 the distance to 3.1 becomes slightly
        /// smaller than the distance to 1.1.
        /// </summary>
        protected const double Epsilon = 1e-12;

        protected MomentOfInertiaEstimator(Motor motor, Load load)
        {
            // New instances, filled through CopyFrom with each writable public property and the
            // notification messages, give the estimator values taken at construction; later
            // property assignments on the caller's motor or load are not seen here.
            this.motor = new Motor(motor.Metric);
            this.load = new Load(load, false);

            this.motor.CopyFrom(motor);
            this.load.CopyFrom(load);
        }

        /// <summary>
        /// Motor speed divided by load speed when the load speed is a positive number; a NaN, zero
        /// or negative load speed gives 1. Example: 1500 and 750 give 2.
        /// </summary>
        protected double GearRatio => (!double.IsNaN(this.load.RatedSpeed) && this.load.RatedSpeed > 0) ? this.motor.RatedSpeed / this.load.RatedSpeed : 1;

        /// <summary>
        /// the estimation algorithm
        /// </summary>
        /// <returns>Moment of inertia as estimated by the implementation's algorithm</returns>
        protected abstract double Estimation();

        /// <summary>
        /// Missing inputs give NaN rather than an exception; it throws only when the power lies
        /// above the table range.
        /// </summary>
        public double Estimate()
        {
            // A null load Designation or an unset (NaN) motor rated power means there is nothing
            // to estimate.
            if (this.load.Designation == null || double.IsNaN(this.motor.RatedPower))
            {
                return Double.NaN;
            }

            // Type-of-load estimation needs a load type, so None returns NaN here, before the
            // power check could throw.
            if (this.load.LoadType == LoadType.None && this.load.MomentOfInertiaEstimatorType ==
                MomentOfInertiaEstimatorType.MomentOfInertiaEstimatorWithKnownTypeOfLoad)
            {
                return Double.NaN;
            }

            // Takes the larger of the kW rating and the hp rating multiplied by HpToKw, so the
            // lookup and the limit check both use a kW value, whichever unit the motor was entered
            // in.
            this.ratedPowerForEstimation = motor.RatedPowerInKW > MetricConversionConstants.HpToKw * motor.RatedPowerInHp ? motor.RatedPowerInKW : MetricConversionConstants.HpToKw * motor.RatedPowerInHp;

            // Same tolerance rule as the service's IsOutOfLimit but applied to the kW value; 710.1
            // is also the largest key in every power table, and anything more than 1/10^(scale+1)
            // above it throws ArgumentOutOfRangeException.
            if (this.ratedPowerForEstimation - 710.1 > 1d / Math.Pow(10, motor.GetScale(s => s.RatedPower) + 1))
            {
                throw new ArgumentOutOfRangeException();
            }

            return this.Estimation();
        }
    }

    /// <summary>
    /// Estimates inertia from the load's starting time, using a motor factor chosen by rated power.
    /// </summary>
    public class MomentOfInertiaEstimatorWithKnownStartingTime : MomentOfInertiaEstimator
    {
        /// <summary>
        /// Factors for any starting-time type other than DOL; keys are compared against
        /// ratedPowerForEstimation, and the entry with the nearest key is used rather than a range
        /// bucket.
        /// </summary>
        private readonly Dictionary<double, double> ratedPowerToSdFactor = new Dictionary<double, double>
                                                                          {
                                                                              { 1d, 0.031 },
                                                                              { 1.1, 0.1 },
                                                                              { 3.1, 0.125 },
                                                                              { 4.1, 0.184 },
                                                                              { 5.6, 0.2 },
                                                                              { 7.6, 0.2 },
                                                                              { 11.1, 0.35 },
                                                                              { 15.1, 0.42 },
                                                                              { 18.6, 0.5 },
                                                                              { 22.1, 0.69 },
                                                                              { 30.1, 0.85 },
                                                                              { 37.1, 1.07 },
                                                                              { 45.1, 1.52 },
                                                                              { 55.1, 2 },
                                                                              { 75.1, 2.33 },
                                                                              { 90.1, 3.6 },
                                                                              { 110.1, 3.6 },
                                                                              { 132.1, 4 },
                                                                              { 160.1, 4 },
                                                                              { 200.1, 5.2 },
                                                                              { 250.1, 7 },
                                                                              { 315.1, 7 },
                                                                              { 355.1, 8.33 },
                                                                              { 400.1, 9.13 },
                                                                              { 500.1, 10 },
                                                                              { 560.1, 15.1 },
                                                                              { 630.1, 15.1 },
                                                                              { 710.1, 15.1 }
                                                                          };
        /// <summary>
        /// Factors used when StartingTimeType is DOL, with the same keys as the table above.
        /// </summary>
        private readonly Dictionary<double, double> ratedPowerToDOLFactor = new Dictionary<double, double>
                                                                          {
                                                                              { 1d, 0.054 },
                                                                              { 1.1, 0.25 },
                                                                              { 3.1, 0.3 },
                                                                              { 4.1, 0.39 },
                                                                              { 5.6, 0.62 },
                                                                              { 7.6, 0.67 },
                                                                              { 11.1, 1.4 },
                                                                              { 15.1, 1.6 },
                                                                              { 18.6, 1.6 },
                                                                              { 22.1, 2.4 },
                                                                              { 30.1, 3.2 },
                                                                              { 37.1, 4.15 },
                                                                              { 45.1, 4.15 },
                                                                              { 55.1, 5 },
                                                                              { 75.1, 6.5 },
                                                                              { 90.1, 8 },
                                                                              { 110.1, 10 },
                                                                              { 132.1, 12 },
                                                                              { 160.1, 16 },
                                                                              { 200.1, 16 },
                                                                              { 250.1, 22 },
                                                                              { 315.1, 22 },
                                                                              { 355.1, 26 },
                                                                              { 400.1, 31.5 },
                                                                              { 500.1, 31.5 },
                                                                              { 560.1, 35 },
                                                                              { 630.1, 40 },
                                                                              { 710.1, 40 }
                                                                          };

        public MomentOfInertiaEstimatorWithKnownStartingTime(Motor motor, Load load)
            : base(motor, load)
        {
        }

        protected override double Estimation()
        {
            // Without a starting time there is nothing to scale, so the result is NaN.
            if (double.IsNaN(load.StartingTime))
            {
                return double.NaN;
            }

            // Every starting-time type other than DOL falls back to the first table.
            var factors = load.StartingTimeType == StartingTimeType.DOL ? this.ratedPowerToDOLFactor : this.ratedPowerToSdFactor;
            // Sorts all entries by their distance from the power plus Epsilon and takes the
            // closest value. Example: 4.0 is 0.1 from key 4.1 and 0.9 from 3.1, so the DOL table
            // gives 0.39. DefaultIfEmpty yields NaN only for an empty table.
            double jMotor = factors.OrderBy(x => Math.Abs(ratedPowerForEstimation + Epsilon - x.Key)).Select(x => x.Value).DefaultIfEmpty(double.NaN).First();
            if (double.IsNaN(jMotor))
            {
                return double.NaN;
            }

            // Scales by starting time and the square of the gear ratio: factor 0.39, starting time
            // 2 and gear ratio 2 give 0.39 × 2 × 4 = 3.12.
            return jMotor * load.StartingTime * Math.Pow(this.GearRatio, 2);
        }
    }

    /// <summary>
    /// Estimates inertia as a motor value for the rated power times a multiplier for the kind of
    /// load; the gear ratio is not used here.
    /// </summary>
    public class MomentOfInertiaEstimatorWithKnownTypeOfLoad : MomentOfInertiaEstimator
    {
        /// <summary>
        /// Multiplier per load type; any LoadType not listed makes Estimation throw, except None,
        /// which returns NaN.
        /// </summary>
        private readonly Dictionary<LoadType, double> loadTypeInertiaFactors = new Dictionary<LoadType, double>
                                                                          {
                                                                              { LoadType.Pump, 5 },
                                                                              { LoadType.HydraulicPump, 5 },
                                                                              { LoadType.SmallVentilatorFanBlower, 10 },
                                                                              { LoadType.LargeVentilatorFanBlower, 100 },
                                                                              { LoadType.MillEmpty, 10 },
                                                                              { LoadType.MillFull, 50 },
                                                                              { LoadType.CrusherEmpty, 6.67 },
                                                                              { LoadType.CrusherFull, 100 },
                                                                              { LoadType.CompressorClosedValve, 10 },
                                                                              { LoadType.Lathe, 50 },
                                                                              { LoadType.ConveyorBeltEmpty, 5 },
                                                                              { LoadType.ConveyorBeltFull, 100 },
                                                                              { LoadType.Escalator, 10 },
                                                                              { LoadType.Extruder, 10 },
                                                                              { LoadType.CircularSaw, 10 },
                                                                              { LoadType.Bandsaw, 30 },
                                                                              { LoadType.RollerConveyor, 5 },
                                                                              { LoadType.ChainConveyor, 5 },
                                                                              { LoadType.PressHydraulic, 5 },
                                                                              { LoadType.AgitatorEmpty, 0.67 },
                                                                              { LoadType.AgitatorFull, 10 },
                                                                              { LoadType.DrillingMachine, 10 },
                                                                              { LoadType.Calander, 20 },
                                                                              { LoadType.CentrifugeEmpty, 20 },
                                                                              { LoadType.CentrifugeFull, 100 },
                                                                              { LoadType.MillingMachine, 50 }
                                                                          };

        /// <summary>
        /// Per-power motor values, read by nearest key in the same way as the starting-time tables.
        /// </summary>
        private readonly Dictionary<double, double> ratedPowerToMaxMassMoment = new Dictionary<double, double>
                                                                          {
                                                                              { 1d, 0.0028 },
                                                                              { 1.1, 0.006 },
                                                                              { 3.1, 0.011 },
                                                                              { 4.1, 0.018 },
                                                                              { 5.6, 0.024 },
                                                                              { 7.6, 0.04 },
                                                                              { 11.1, 0.052 },
                                                                              { 15.1, 0.13 },
                                                                              { 18.6, 0.15 },
                                                                              { 22.1, 0.25 },
                                                                              { 30.1, 0.44 },
                                                                              { 37.1, 0.52 },
                                                                              { 45.1, 0.8 },
                                                                              { 55.1, 1.4 },
                                                                              { 75.1, 1.6 },
                                                                              { 90.1, 2.2 },
                                                                              { 110.1, 2.7 },
                                                                              { 132.1, 3.2 },
                                                                              { 160.1, 3.4 },
                                                                              { 200.1, 3.6 },
                                                                              { 250.1, 4.4 },
                                                                              { 315.1, 6.1 },
                                                                              { 355.1, 6.8 },
                                                                              { 400.1, 8.5 },
                                                                              { 500.1, 13},
                                                                              { 560.1, 14 },
                                                                              { 630.1, 16 },
                                                                              { 710.1, 16 }
                                                                          };

        public MomentOfInertiaEstimatorWithKnownTypeOfLoad(Motor motor, Load load) : base(motor, load)
        {
        }

        protected override double Estimation()
        {
            // Repeats the base check so that this strategy returns NaN for None whatever estimator
            // type the load has selected.
            if (this.load.LoadType == LoadType.None)
            {
                return double.NaN;
            }

            // Any other load type without a multiplier, Custom for example, throws
            // ArgumentOutOfRangeException.
            if (!this.loadTypeInertiaFactors.ContainsKey(this.load.LoadType))
            {
                throw new ArgumentOutOfRangeException();
            }

            var k = this.loadTypeInertiaFactors[this.load.LoadType];
            // Same nearest-key lookup with Epsilon as in the starting-time strategy, with a NaN
            // fallback only for an empty table.
            double massMomentOfInertiaOfMotor = this.ratedPowerToMaxMassMoment.OrderBy(x => Math.Abs(ratedPowerForEstimation + Epsilon - x.Key)).Select(x => x.Value).DefaultIfEmpty(double.NaN).First();
            if (double.IsNaN(massMomentOfInertiaOfMotor))
            {
                return double.NaN;
            }

            // Example: Pump (multiplier 5) at 4.0 uses key 4.1 (0.018), giving 0.018 × 5 = 0.09.
            return massMomentOfInertiaOfMotor * k;
        }
    }
}
