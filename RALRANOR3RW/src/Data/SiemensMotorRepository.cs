/*
 * Loads motors from an encrypted XML database for MotorRepository to query. ReadFile decrypts the
 * file, reads a shared relative speed axis and builds one Motor per element; NewMotorFromElement
 * calls back into the curve builders, which turn that axis into absolute speeds per motor.
 * relativeSpeedPoints holds data only during that loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Data
{
    public class SiemensMotorRepository : MotorRepository, ISiemensMotorRepository
    {
        protected override IEnumerable<Motor> InternalMotors
        {
            get { return motors; }
        }
        private List<Motor> motors = new List<Motor>();

        public SiemensMotorRepository(string dbFilePath, bool loadAsync = false)
        {
            if (dbFilePath == null)
                throw new ArgumentNullException("dbFilePath");
            
            // A whitespace path never exists, so this throws for any blank path.
            if (String.IsNullOrWhiteSpace(dbFilePath) && System.IO.File.Exists(dbFilePath) == false)
                throw new ArgumentNullException("dbFilePath");
            
            // With loadAsync the constructor returns before loading ends: queries see the empty
            // list until motors is assigned, and exceptions from the task do not reach the caller.
            if (loadAsync)
                Task.Run(() => 
                {
                    InitRepository(dbFilePath);
                });
            else
                InitRepository(dbFilePath);
        }

        protected override void ReadFile()
        {
            XDocument Db = CryptoHelper.DecryptXmlFile(DbFilePath, false);
            var relativeSpeedPointsElement = Db.Root.Element(XmlTag.RelativeSpeedAxisPoints);
            var motorXmlElements = Db.Root.Elements(XmlTag.MotorsRoot).Elements(XmlTag.MotorElement).ToList();

            if (relativeSpeedPointsElement == null || motorXmlElements.Count <= 0)
                throw new XmlException();

            // Set before building motors because AbsoluteSpeedPoints reads it; motors is replaced
            // only after every element parses.
            relativeSpeedPoints = relativeSpeedPointsElement.Elements(XmlTag.Double).Select(s => s.AsDouble()).ToArray();
            motors = motorXmlElements.Select(NewMotorFromElement).ToList();
            relativeSpeedPoints = null;
        }

        protected override Curve GetDOLCurrentOverSpeedCurve(XElement motorElement)
        {
            return CreateAnOverSpeedCurve(motorElement, XmlTag.DOLCurrentPoints, XmlTag.RatedCurrent);
        }

        protected override Curve GetDOLTorqueOverSpeedCurve(XElement motorElement)
        {
            return CreateAnOverSpeedCurve(motorElement, XmlTag.DOLTorquePoints, XmlTag.RatedTorque);
        }

        /// <summary>
        /// When the value array length differs from the axis, its first axis-length entries are
        /// skipped, matching arrays that begin with speeds. A rated point is added unless an axis
        /// speed lies within 0.01 of rated speed.
        /// </summary>
        private Curve CreateAnOverSpeedCurve(XElement motorElement, string curveTag, string ratedValueTag)
        {
            var speedPoints = AbsoluteSpeedPoints(motorElement);
            IEnumerable<Double> curveYVals;
            if (motorElement.Element(curveTag).AsArray().Length != speedPoints.Length)
                curveYVals = motorElement.Element(curveTag).AsArray().Skip(speedPoints.Length);
            else
                curveYVals = motorElement.Element(curveTag).AsArray(speedPoints.Length);
            var curve = new Curve(speedPoints, curveYVals);

            var ratedSpeed = motorElement.Element(XmlTag.RatedSpeed).AsDouble();
            var ratedValue = motorElement.Element(ratedValueTag).AsDouble();
            if (!speedPoints.Any(s => Math.Abs(s - ratedSpeed) < 0.01))
                curve.AddPoint(new CurvePoint(ratedSpeed, ratedValue));

            return curve;
        }

        double[] relativeSpeedPoints;

        //Absolute Speed = 120 * Frequency / NumberOfPoles;
        private double[] AbsoluteSpeedPoints(XElement motorElement)
        {
            var numberOfPoles = motorElement.Element(XmlTag.NumberOfPoles).AsDouble();
            var frequency = motorElement.Element(XmlTag.Frequency).AsDouble();
            // Example: 50 Hz and 4 poles give 1500, so a relative point of 0.5 becomes 750.
            var syncSpeed = 120 * frequency / numberOfPoles;
            var dolPoints = motorElement.Element(XmlTag.DOLTorquePoints).AsArray();
            var absoluteSpeedPoints = new double[relativeSpeedPoints.Length];

            // A 100-value torque array or either listed code in the order-number element's text
            // means speeds are copied from that array's first entries, which must cover the axis
            // length.
            if ((motorElement.Element(XmlTag.OrderNo) != null) && ((dolPoints.Count() == 100) || motorElement.Element(XmlTag.OrderNo).ToString().Contains("1LE5") || motorElement.Element(XmlTag.OrderNo).ToString().Contains("1LE7")))
            {
                for (int i = 0; i < relativeSpeedPoints.Length; i++)
                {
                    absoluteSpeedPoints[i] = motorElement.Element(XmlTag.DOLTorquePoints).AsArray()[i];
                }
            }

            else
            {
                for (int i = 0; i < relativeSpeedPoints.Length; i++)
                {
                    absoluteSpeedPoints[i] = relativeSpeedPoints[i] * syncSpeed;
                }
            }
            
            return absoluteSpeedPoints;
        }
    }
}
