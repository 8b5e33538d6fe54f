/*
 * Holds the output of one start-up calculation: a current-over-speed curve, a torque-over-speed
 * curve, the time steps and the real starting time. The real starting time is NaN until a
 * calculator sets it. Serialization is custom: GetObjectData writes four named entries and the
 * private constructor reads the same names back. The time list is written as an array, and reading
 * accepts either an array or a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RALRANOR_3RW.Model
{
    [Serializable]
    public sealed class CalculationResult : ISerializable
    {
        public Curve SOSTCurrentOverSpeedCurve { get; private set; }
        public Curve SOSTTorqueOverSpeedCurve { get; private set; }
        public List<double> TimeValues { get; private set; }
        public double RealStartingTime { get; set; }

        public CalculationResult()
        {
            SOSTCurrentOverSpeedCurve = new Curve();
            SOSTTorqueOverSpeedCurve = new Curve();
            TimeValues = new List<double>();
            // NaN marks "not computed"; the calculator also resets it to NaN when the motor does
            // not start.
            RealStartingTime = double.NaN;
        }

        #region ISerializable

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // The list is stored as a double[] and converted back into a List<double> when read.
            info.AddValue("<TimeValues>k__BackingField", TimeValues.ToArray());
            info.AddValue("<SOSTCurrentOverSpeedCurve>k__BackingField", SOSTCurrentOverSpeedCurve);
            info.AddValue("<SOSTTorqueOverSpeedCurve>k__BackingField", SOSTTorqueOverSpeedCurve);
            info.AddValue("<RealStartingTime>k__BackingField", RealStartingTime);
        }

        private CalculationResult(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // The value is read as object because the entry can hold either a List<double> or a
            // double[]; any other type fails the array cast.
            object timeData = info.GetValue("<TimeValues>k__BackingField", typeof(object));
            TimeValues = timeData as List<double> ?? ((double[])timeData).ToList();
            SOSTCurrentOverSpeedCurve = (Curve)info.GetValue("<SOSTCurrentOverSpeedCurve>k__BackingField", typeof(Curve));
            SOSTTorqueOverSpeedCurve = (Curve)info.GetValue("<SOSTTorqueOverSpeedCurve>k__BackingField", typeof(Curve));
            // The keys used here must match the names written in GetObjectData exactly, or reading
            // fails.
            RealStartingTime = (double)info.GetValue("<RealStartingTime>k__BackingField", typeof(double));
        }

        #endregion
    }
}
