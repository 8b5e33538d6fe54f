/*
 * Declares read-only motor queries. Motors can be listed per metric system, optionally narrowed to
 * a voltage, frequency and pole count, or looked up by order number.
 */
using Core = RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace RALRANOR_3RW.Data
{
    public interface IMotorRepository
    {
        IEnumerable<Motor> GetMotors(MetricSystem metric);

        IEnumerable<Motor> GetMotors(MetricSystem metric, double voltage, double frequency, double numberOfPoles);

        /// <summary>
        /// The selector expression chooses which double-valued Motor property is used together with
        /// ratedValue to pick one motor from the narrowed set.
        /// </summary>
        Motor GetSuitableMotor(MetricSystem metric, double voltage, double frequency, double numberOfPoles,
            double ratedValue, Expression<Func<Motor, double>> selector);

        /// <summary>
        /// Uses the same narrowing and selector as GetSuitableMotor but yields a single double
        /// instead of a motor.
        /// </summary>
        double MaxValue(MetricSystem metric, double voltage, double frequency, double numberOfPoles,
            Expression<Func<Motor, double>> selector);

        Motor GetByOrderNo(string orderNo);
    }
}
