/*
 * Persists user-created Load objects as XML elements through the WritableRepository<Load> base and
 * rebuilds them on read. XElementFromItem writes one child element per property and adds the
 * torque and speed point arrays only for custom curves. NewItemFromXElement reverses this,
 * rebuilding the curve from those arrays when the stored curve type is custom. Loads are rebuilt
 * in SI. GetCustomLoads converts new copies to the caller's metric, and GetByDesignation returns a
 * new instance found by key, so callers get objects separate from those held in items.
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
    /// Repository class required for access of Custom Loads.
    /// </summary>
    public class CustomLoadRepository : WritableRepository<Load>, ICustomLoadRepository
    {
        public CustomLoadRepository(string dbFilePath, string repoVersion, string applicationVersion) 
            : base(dbFilePath, repoVersion, applicationVersion)
        {
        }

        protected override string ElementTag => XmlTag.LoadElement;

        protected override string RootTag => XmlTag.LoadsCustomRoot;

        /// <summary>
        /// The designation is the key: GetByDesignation compares against it and
        /// DesignationAvailable checks it.
        /// </summary>
        protected override string PrimaryKeyTag => XmlTag.LoadDesignation;

        /// <summary>
        /// Serialize a Load Object into such a XML Element.
        /// </summary>
        /// <param name="source">Load object to be serialized.</param>
        /// <returns>Xml Element containing data of load.</returns>
        protected override XElement XElementFromItem(Load source)
        {
            // A null load yields a null element instead of throwing.
            if (source == null) { return null; }

            // Numbers go through ToStringInvariant and enums and booleans through ToString, so
            // they read back with the matching As... helpers in NewItemFromXElement. A tag added
            // or removed here must be changed there too.
            return new XElement(XmlTag.LoadElement,
                new XElement(XmlTag.LoadDesignation, source.Designation),
                new XElement(XmlTag.RatedPowerInKW, source.RatedPower.ToStringInvariant()),
                new XElement(XmlTag.RatedSpeed, source.RatedSpeed.ToStringInvariant()),
                new XElement(XmlTag.TorqueAtRatedSpeed, source.TorqueAtRatedSpeed.ToStringInvariant()),
                new XElement(XmlTag.AbsTorqueAtRatedSpeed, source.AbsTorqueAtRatedSpeed.ToStringInvariant()),
                new XElement(XmlTag.LoadType, source.LoadType.ToString()),
                new XElement(XmlTag.MomentOfInertiaEstimatorType, source.MomentOfInertiaEstimatorType.ToString()),
                new XElement(XmlTag.StartingTimeType, source.StartingTimeType.ToString()),
                new XElement(XmlTag.StartingTime, source.StartingTime.ToStringInvariant()),
                new XElement(XmlTag.MomentOfInertia, source.MomentOfInertia.ToStringInvariant()),
                new XElement(XmlTag.Guid, source.Id),
                new XElement(XmlTag.IsUserDefined, source.IsUserDefined.ToString()),
                new XElement(XmlTag.LoadCurveType, source.DOLTorqueOverSpeedCurve.CurveType.ToString()),
                new XElement(XmlTag.IsRatedPowerBenchmarkForLoadCreation, source.IsRatedPowerBenchmarkForLoadCreation.ToString()),
                TorqueAxisPoints(source),
                SpeedAxisPoints(source));
        }

        /// <summary>
        /// Returns the torque Y values only for a custom curve. For other curve types it returns
        /// null, and LINQ to XML skips null content, so no torque array element is written.
        /// </summary>
        private XElement TorqueAxisPoints(Load source)
        {
            if(source.DOLTorqueOverSpeedCurve.CurveType == CurveType.Custom)
                return WritableRepository<Load>.XElementFromArray(XmlTag.DOLTorquePoints, source.DOLTorqueOverSpeedCurve.Points.Select(s => s.YValue).ToArray());

            return null;
        }

        /// <summary>
        /// Same rule for the custom curve's X values; on reading they are paired with the torque
        /// values by index in GetDOLTorqueOverSpeedCurve.
        /// </summary>
        private XElement SpeedAxisPoints(Load source)
        {
            if (source.DOLTorqueOverSpeedCurve.CurveType == CurveType.Custom)
                return WritableRepository<Load>.XElementFromArray(XmlTag.XAxis, source.DOLTorqueOverSpeedCurve.Points.Select(s => s.XValue).ToArray());

            return null;
        }

        protected override Load NewItemFromXElement(XElement el)
        {
            // A null element gives a null load.
            if (el == null) { return null; }

            // Curve type and Guid are read first because the Load constructor needs them, and it
            // runs before the property initializers below.
            var curveType = el.Element(XmlTag.LoadCurveType).AsEnum<CurveType>();
            var guid = el.Element(XmlTag.Guid).AsGuid();

            var result = new Load(MetricSystem.SI, curveType, guid)
            {
                Designation = el.Element(XmlTag.LoadDesignation).AsString(),
                RatedPower = el.Element(XmlTag.RatedPowerInKW).AsDouble(),
                RatedSpeed = el.Element(XmlTag.RatedSpeed).AsDouble(),
                TorqueAtRatedSpeed = el.Element(XmlTag.TorqueAtRatedSpeed).AsDouble(),
                AbsTorqueAtRatedSpeed = el.Element(XmlTag.AbsTorqueAtRatedSpeed).AsDouble(),
                MomentOfInertiaEstimatorType = el.Element(XmlTag.MomentOfInertiaEstimatorType).AsEnum<MomentOfInertiaEstimatorType>(),
                StartingTimeType = el.Element(XmlTag.StartingTimeType).AsEnum<StartingTimeType>(),
                StartingTime = el.Element(XmlTag.StartingTime).AsDouble(),
                MomentOfInertia = el.Element(XmlTag.MomentOfInertia).AsDouble(),
                IsUserDefined = el.Element(XmlTag.IsUserDefined).AsBoolean(),
                IsRatedPowerBenchmarkForLoadCreation = el.Element(XmlTag.IsRatedPowerBenchmarkForLoadCreation).AsBoolean()
            };

            // Only custom curves have point arrays in the file, so only then is the curve replaced
            // by one rebuilt from them.
            if(curveType == CurveType.Custom)
            {
                result.DOLTorqueOverSpeedCurve = GetDOLTorqueOverSpeedCurve(el);
            }

            // The moment of inertia read from the file is saved, the estimator type is assigned
            // again, and the saved value is then passed back through UpdateProperty. The file's
            // value is therefore the last one handed over, after any effect of assigning the
            // estimator type.
            var oldMOI = result.MomentOfInertia;
            result.MomentOfInertiaEstimatorType = result.MomentOfInertiaEstimatorType;
            result.UpdateProperty(l => l.MomentOfInertia, oldMOI);

            return result;
        }

        /// <summary>
        /// Pairs the XAxis array with the DOLTorquePoints array. Both are written only for custom
        /// curves, so this is called just in that case.
        /// </summary>
        private Curve GetDOLTorqueOverSpeedCurve(XElement loadElement)
        {
            double[] xAxis = loadElement.Element(XmlTag.XAxis).AsArray(0);
            double[] yAxis = loadElement.Element(XmlTag.DOLTorquePoints).AsArray(0);
            return new Curve(xAxis, yAxis);
        }
        /// <summary>
        /// Gives a new Load built from source, or null for a null source; GetByDesignation uses it
        /// so the caller does not get the instance in items.
        /// </summary>
        protected override Load GetNewInstance(Load source)
        {
            return source != null ? new Load(source, false) : null;
        }

        /// <summary>
        /// Returns a new Load instance with its metric adapted to the metric parameter.
        /// </summary>
        /// <param name="input">Load instance of unknown metric.</param>
        /// <param name="metric">Wanted metric system the returned load shall have.</param>
        /// <returns>New instance of the load instance with a defined metric system.</returns>
        protected Load GetNewInstance(Load input, MetricSystem metric)
        {
            // Null passes through as null.
            if (input == null) { return null; }

            // ChangeMetric is applied to the new instance, not to the SI instance held in items.
            var result = new Load(input, false);
            result.ChangeMetric(metric);

            return result;
        }

        /// <summary>
        /// Get a collection of the custom loads with set metric properties.
        /// </summary>
        /// <param name="metric">Metric system for the load.</param>
        /// <returns>Collection of the loads.</returns>
        public IEnumerable<Load> GetCustomLoads(MetricSystem metric)
        {
            // Select is deferred: each enumeration of the result makes fresh converted copies from
            // whatever items holds at that moment.
            return items.Select(l => GetNewInstance(l, metric));
        }

        public Load GetByDesignation(string designation)
        {
            // SingleOrDefault gives null when no load matches, which GetNewInstance passes on as
            // null. It throws InvalidOperationException if two loads share the designation.
            var item = items.SingleOrDefault(s => s.PrimaryKey == designation);
            return GetNewInstance(item);
        }

        public bool DesignationAvailable(string designation)
        {
            // Delegates to the base key check, with the designation as the primary key.
            return PrimaryKeyAvailable(designation);
        }
    }
}
