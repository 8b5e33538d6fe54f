/*
 * Keeps user-created motors in an XML file through WritableRepository<Motor>, while motor queries
 * go through a CustomMotorRepositoryReader. That reader is a MotorRepository that reads no file
 * and works on a motor collection handed to it. The repository's constructor gives the reader its
 * items, so GetMotors, GetSuitableMotor, MaxValue and GetByOrderNo run over the collection the
 * repository writes. Without a reader, each of these throws. XElementFromItem and
 * NewItemFromXElement map a motor to and from one XML element, storing both curves over a single X
 * axis, and UpdateItems replaces the current curves of some motors from version 1.0 and 2.0 data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Data
{
    /// <summary>
    /// A MotorRepository whose motors are supplied from outside instead of being read from a file.
    /// </summary>
    public class CustomMotorRepositoryReader : MotorRepository
    {
        protected override IEnumerable<Motor> InternalMotors => internals;

        /// <summary>
        /// Starts empty, so the reader yields no motors until SetInternalMotors is called.
        /// </summary>
        private IEnumerable<Motor> internals = new List<Motor>();
        /// <summary>
        /// Keeps the given sequence itself, so later queries see whatever it holds when they run.
        /// </summary>
        public void SetInternalMotors(IEnumerable<Motor> motors)
        {
            internals = motors;
        }

        // No file is read for this repository.
        protected override void ReadFile()
        {
        }

        /// <summary>
        /// Builds a curve from the shared XAxis array paired by index with the Y array under the
        /// given tag.
        /// </summary>
        private static Curve GetSpeedCurve(XElement motorElement, string yAxisArrayTag)
        {
            double[] xAxis = motorElement.Element(XmlTag.XAxis).AsArray(0);
            double[] yAxis = motorElement.Element(yAxisArrayTag).AsArray(0);
            return new Curve(xAxis, yAxis);
        }

        /// <summary>
        /// These overrides give the base MotorRepository both curves built over the same XAxis
        /// array.
        /// </summary>
        protected override Curve GetDOLCurrentOverSpeedCurve(XElement motorElement)
        {
            return GetSpeedCurve(motorElement, XmlTag.DOLCurrentPoints);
        }

        protected override Curve GetDOLTorqueOverSpeedCurve(XElement motorElement)
        {
            return GetSpeedCurve(motorElement, XmlTag.DOLTorquePoints);
        }
    }

    /// <summary>
    /// Repository class to load custom motors.
    /// </summary>
    public class CustomMotorRepository : WritableRepository<Motor>, ICustomMotorRepository
    {
        /// <summary>
        /// Null when the constructor got no reader; the query methods then throw.
        /// </summary>
        private readonly CustomMotorRepositoryReader customRepositoryReader;
        public CustomMotorRepository(CustomMotorRepositoryReader reader, string dbFilePath, string repoVersion, string applicationVersion) 
            : base(dbFilePath, repoVersion, applicationVersion)
        {
            // The base constructor has already run, so the reader gets the object items holds at
            // this point. The null-conditional call skips this when no reader is passed.
            reader?.SetInternalMotors(items);
            this.customRepositoryReader = reader;
        }

        /// <summary>
        /// Only data from versions "1.0" and "2.0" is migrated; any other version returns at once.
        /// </summary>
        protected override void UpdateItems(string oldDbVersion)
        {
            if (oldDbVersion != "1.0" && oldDbVersion != "2.0")
                return;

            // Affected motors are collected first and updated in a second loop, so Update is not
            // called while items is being enumerated.
            var negativeCurrentMotors = new HashSet<Motor>();
            // Create list of motors with negative current because of multiple return points.
            foreach(var mot in items)
            {
                var points = mot.DOLCurrentOverSpeedCurve.Points.ToArray();
                // The last point is left out of the check. For example, Y values 5, -1, 3, 2 flag
                // the motor, while 5, 3, -1 do not. An empty curve gives Take(-1), which is empty,
                // so it is not flagged.
                if(points.Take(points.Length-1).Any(p => p.YValue < 0))
                {
                    negativeCurrentMotors.Add(mot);
                }
            }

            // Update these old motors
            foreach(var mot in negativeCurrentMotors)
            {
                // The replacement copies the old motor in its own metric and takes only the
                // current curve from a MotorInput built from the old motor. It then replaces the
                // stored motor with the same order number.
                var newMot = new Motor(mot.Metric);
                newMot.CopyFrom(mot);

                var input = new MotorInput(mot, true);

                newMot.DOLCurrentOverSpeedCurve = input.DOLCurrentOverSpeedCurve;

                Update(mot.OrderNo, newMot);
            }
        }

        protected override string ElementTag => XmlTag.MotorElement;

        protected override string RootTag => XmlTag.MotorsCustomRoot;

        protected override string PrimaryKeyTag => XmlTag.OrderNo;

        /// <summary>
        /// Gets all motor items as a read only list.
        /// </summary>
        /// <param name="metric">Metric system for the motor items.</param>
        /// <returns></returns>
        public IEnumerable<Motor> GetMotors(MetricSystem metric)
        {
            // Each query delegates to the reader, which works on this repository's items. Without
            // a reader, each throws ArgumentNullException.
            if (this.customRepositoryReader == null)
            {
                throw new ArgumentNullException(nameof(metric));
            }

            return this.customRepositoryReader.GetMotors(metric);
        }

        /// <summary>
        /// Gets all motor items as a read only list.
        /// </summary>
        /// <param name="metric">Metric system for the motor items.</param>
        /// <param name="voltage">Voltage of the network.</param>
        /// <param name="frequency">Mains frequency value.</param>
        /// <param name="numberOfPoles">Number of poles of the motor.</param>
        /// <returns></returns>
        public IEnumerable<Motor> GetMotors(MetricSystem metric, double voltage, double frequency, double numberOfPoles)
        {
            if (this.customRepositoryReader == null)
            {
                throw new ArgumentNullException(string.Empty);
            }
            
            return this.customRepositoryReader.GetMotors(metric, voltage, frequency, numberOfPoles);
        }

        /// <summary>
        /// Gets the most suitable motor item according to the given parameters.
        /// </summary>
        /// <param name="metric">Metric system for the motor items.</param>
        /// <param name="voltage">Voltage of the network.</param>
        /// <param name="frequency">Mains frequency value.</param>
        /// <param name="numberOfPoles">Number of poles of the motor.</param>
        /// <param name="ratedValue">Rated value used to determine the suitable motor.</param>
        /// <param name="selector">Mapping of property in master factory to the given rated value.</param>
        /// <returns>Most suitable motor item</returns>
        public Motor GetSuitableMotor(MetricSystem metric, double voltage, double frequency,
            double numberOfPoles, double ratedValue, Expression<Func<Motor, double>> selector)
        {
            if (this.customRepositoryReader == null)
            {
                throw new ArgumentNullException(string.Empty);
            }
            
            return this.customRepositoryReader.GetSuitableMotor(metric, voltage, frequency, numberOfPoles, ratedValue, selector);
        }

        /// <summary>
        /// Gets the value of the motor which has the maximum value of the given
        /// property.
        /// </summary>
        /// <param name="metric">Metric system for the motor items.</param>
        /// <param name="voltage">Voltage of the network.</param>
        /// <param name="frequency">Mains frequency value.</param>
        /// <param name="numberOfPoles">Number of poles of the motor.</param>
        /// <param name="selector">Mapping of property of the motor.</param>
        /// <returns>Maximum value of the motor</returns>
        public double MaxValue(MetricSystem metric, double voltage, double frequency,
            double numberOfPoles, Expression<Func<Motor, double>> selector)
        {
            if (this.customRepositoryReader == null)
            {
                throw new ArgumentNullException(string.Empty);
            }
            return this.customRepositoryReader.MaxValue(metric, voltage, frequency, numberOfPoles, selector);
        }

        public Motor GetByOrderNo(string orderNo)
        {
            if (this.customRepositoryReader == null)
            {
                throw new ArgumentNullException(string.Empty);
            }
            return this.customRepositoryReader.GetByOrderNo(orderNo);
        }

        public bool OrderNoAvailable(string orderNo)
        {
            // Key check in the base, with the order number as the primary key.
            return PrimaryKeyAvailable(orderNo);
        }

        protected override XElement XElementFromItem(Motor source)
        {
            // A null motor gives a null element.
            if (source == null) { return null; }
            // Only the current curve's X values are written as XAxis; on reading, both curves are
            // rebuilt over this one axis, so torque Y values pair with it by index. Numbers use
            // ToStringInvariant to match the As... helpers in NewItemFromXElement, and both
            // methods must list the same tags.
            return new XElement(XmlTag.MotorElement,
                new XElement(XmlTag.Manufacturer, source.Manufacturer),
                new XElement(XmlTag.OrderNo, source.OrderNo),
                new XElement(XmlTag.Guid, source.Id),
                new XElement(XmlTag.Frequency, source.Frequency.ToStringInvariant()),
                new XElement(XmlTag.RatedCurrent, source.RatedCurrent.ToStringInvariant()),
                new XElement(XmlTag.RatedSpeed, source.RatedSpeed.ToStringInvariant()),
                new XElement(XmlTag.RatedTorque, source.RatedTorque.ToStringInvariant()),
                new XElement(XmlTag.RatedPowerInKW, source.RatedPowerInKW.ToStringInvariant()),
                new XElement(XmlTag.RatedPowerInHp, source.RatedPowerInHp.ToStringInvariant()),
                new XElement(XmlTag.MomentOfInertia, source.MomentOfInertia.ToStringInvariant()),
                new XElement(XmlTag.NumberOfPoles, source.NumberOfPoles.ToStringInvariant()),
                new XElement(XmlTag.EfficiencyClass, source.EfficiencyType.ToString()),
                new XElement(XmlTag.IsUserDefined, source.IsUserDefined.ToString()),
                WritableRepository<Motor>.XElementFromArray(XmlTag.VoltageRange, source.VoltageRange.ToArray()),
                WritableRepository<Motor>.XElementFromArray(XmlTag.DOLTorquePoints, source.DOLTorqueOverSpeedCurve.Points.Select(s => s.YValue).ToArray()),
                WritableRepository<Motor>.XElementFromArray(XmlTag.DOLCurrentPoints, source.DOLCurrentOverSpeedCurve.Points.Select(s => s.YValue).ToArray()),
                WritableRepository<Motor>.XElementFromArray(XmlTag.XAxis, source.DOLCurrentOverSpeedCurve.Points.Select(s => s.XValue).ToArray()));
        }

        /// <summary>
        /// Pairs the XAxis array with the named Y array, as the reader's GetSpeedCurve does.
        /// </summary>
        private static Curve GetSpeedCurve(XElement motorElement, string yAxisArrayTag)
        {
            double[] xAxis = motorElement.Element(XmlTag.XAxis).AsArray(0);
            double[] yAxis = motorElement.Element(yAxisArrayTag).AsArray(0);
            return new Curve(xAxis, yAxis);
        }

        private Curve GetDOLCurrentOverSpeedCurve(XElement motorElement)
        {
            return GetSpeedCurve(motorElement, XmlTag.DOLCurrentPoints);
        }

        private Curve GetDOLTorqueOverSpeedCurve(XElement motorElement)
        {
            return GetSpeedCurve(motorElement, XmlTag.DOLTorquePoints);
        }

        /// <summary>
        /// Copies into a fresh SI motor through CopyFrom; null stays null.
        /// </summary>
        protected override Motor GetNewInstance(Motor source)
        {
            if (source == null)
            {
                return null;
            }

            Motor mot = new Motor(MetricSystem.SI);
            mot.CopyFrom(source);
            return mot;
        }

        protected override Motor NewItemFromXElement(XElement el)
        {
            // A null element gives a null motor.
            if (el == null) { return null; }
            // SupplyVoltage is the first entry of the stored voltage range, so First throws
            // InvalidOperationException when that range is empty. Enum.Parse throws
            // ArgumentException for an efficiency class name the enum does not define.
            return new Motor(MetricSystem.SI)
            {
                Manufacturer = el.Element(XmlTag.Manufacturer).AsString(),
                OrderNo = el.Element(XmlTag.OrderNo).AsString(),
                Id = el.Element(XmlTag.Guid).AsGuid(),
                Frequency = el.Element(XmlTag.Frequency).AsDouble(),
                RatedCurrent = el.Element(XmlTag.RatedCurrent).AsDouble(),
                RatedTorque = el.Element(XmlTag.RatedTorque).AsDouble(),
                RatedPowerInKW = el.Element(XmlTag.RatedPowerInKW).AsDouble(),
                RatedPowerInHp = el.Element(XmlTag.RatedPowerInHp).AsDouble(),
                RatedSpeed = el.Element(XmlTag.RatedSpeed).AsDouble(),
                NumberOfPoles = el.Element(XmlTag.NumberOfPoles).AsDouble(),
                EfficiencyType = (EfficiencyClassType)Enum.Parse(typeof(EfficiencyClassType), el.Element(XmlTag.EfficiencyClass).AsString()),
                MomentOfInertia = el.Element(XmlTag.MomentOfInertia).AsDouble(),
                IsUserDefined = el.Element(XmlTag.IsUserDefined).AsBoolean(),
                VoltageRange = GetVoltageRange(el),
                SupplyVoltage = GetVoltageRange(el).First(),
                DOLCurrentOverSpeedCurve = GetDOLCurrentOverSpeedCurve(el),
                DOLTorqueOverSpeedCurve = GetDOLTorqueOverSpeedCurve(el)
            };
        }

        /// <summary>
        /// Wraps the parsed VoltageRange array in a new Collection. NewItemFromXElement calls it
        /// twice, once for the range and once for the supply voltage.
        /// </summary>
        private System.Collections.ObjectModel.Collection<double> GetVoltageRange(XElement motorXmlElement)
        {
            return new System.Collections.ObjectModel.Collection<double>(motorXmlElement.Element(XmlTag.VoltageRange).AsArray(0));
        }
    }
}
