/*
 * Builds the read-only soft starter catalogue from an XML file read through
 * CryptoHelper.DecryptXmlFile. ReadFile turns each SoftStarter element into a SoftStarter, drops
 * null results and, unless test starters are included, models containing "test". It then adds a
 * copy with HasAdditionalFan set for each eligible 3RW40 starter and publishes the combined set
 * through GetSoftStarters. Thermal data is chosen per family, taken from the first five characters
 * of the model string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.ThermalData;

namespace RALRANOR_3RW.Data
{
    public class SoftStarterRepository : Repository, ISoftStarterRepository
    {
        private readonly bool includeTestStarters;

        /// <summary>
        /// Replaced as a whole at the end of ReadFile. Until then, including while an asynchronous
        /// load is still running, GetSoftStarters returns this initial empty list.
        /// </summary>
        private List<SoftStarter> starters = new List<SoftStarter>();

        public SoftStarterRepository(string starterDbFilePath, bool loadAsync = false)
        {
            // With loadAsync the constructor returns before loading finishes. This overload leaves
            // includeTestStarters false, so test models are always filtered out.
            if (loadAsync)
            {
                Task.Run(() => InitRepository(starterDbFilePath));
                return;
            }
            InitRepository(starterDbFilePath);
        }

        public SoftStarterRepository(string starterDbFilePath, bool loadAsync, bool includeTestStarters)
        {
            // Assigned before InitRepository so that the filter in ReadFile already sees it.
            this.includeTestStarters = includeTestStarters;
            InitRepository(starterDbFilePath);
        }

        protected override void ReadFile()
        {
            var starterElements = CryptoHelper.DecryptXmlFile(DbFilePath, false).Root.Elements("SoftStarter").ToList();
            // A file without any SoftStarter element is treated as malformed rather than as an
            // empty catalogue.
            if (starterElements.Count <= 0)
            {
                throw new XmlException();
            }
            var softStarters = starterElements.Select(AsSoftStarter).Where(s => s != null).Where(IsNotTestSoftStarter).ToList();

            // Models are collected here and matched again in GetAllAsFanEnabled. Every starter
            // sharing an eligible model is cloned, not only the one that passed the check.
            var starterIdsToBeCloned = softStarters.Where(AdditionalFanPossible).Select(s => s.Model).ToList();
            var clones = GetAllAsFanEnabled(softStarters, starterIdsToBeCloned);

            // Union drops entries that compare equal under SoftStarter's equality, so a clone
            // equal to an existing starter is not added twice.
            var all = softStarters.Union(clones);
            starters = new List<SoftStarter>(all);
        }

        private static SoftStarter AsSoftStarter(XElement starterXml)
        {
            var model = starterXml.Element("Model").AsString();
            // Each flag and value comes from a child element of the same name, except RbId, whose
            // double is truncated toward zero (12.7 becomes 12), and
            // SupportsExternalBypassOperation, which reads the SupportsExternalBypassFunction
            // element.
            return new SoftStarter(new SoftStarterDto
            {
                StarterModel = model,
                RbId = (int) starterXml.Element("rbID").AsDouble(),
                IsInsideDelta = starterXml.Element("IsInsideDelta").AsBoolean(),
                RatedCurrentDefinition = StarterRatedCurrentDefinition(starterXml),
                MaxSupportedAltitude = MaxSupportedAltitude(starterXml),
                MaxSupportedStartingTime = MaxSupportedStartingTime(starterXml),
                ThermalDetails = ThermalDataCreator(model, starterXml),
                SupportedVoltages = SupportedVoltages(starterXml),
                SupportsMotorOverloadProtection = starterXml.Element("SupportsMotorOverloadProtection").AsBoolean(),
                SupportsThermistorMotorProtection =
                    starterXml.Element("SupportsThermistorMotorProtection").AsBoolean(),
                SupportsDeviceOverloadProtection = starterXml.Element("SupportsDeviceOverloadProtection").AsBoolean(),
                SupportsMotorHeating = starterXml.Element("SupportsMotorHeating").AsBoolean(),
                SupportsProfibusDp = starterXml.Element("SupportsProfibusDp").AsBoolean(),
                SupportsProfinet = starterXml.Element("SupportsProfinet").AsBoolean(),
                SupportsProfinetStandard = starterXml.Element("SupportsProfinetStandard").AsBoolean(),
                SupportsModbusTcp = starterXml.Element("SupportsModbusTcp").AsBoolean(),
                SupportsModbusRtu = starterXml.Element("SupportsModbusRtu").AsBoolean(),
                SupportsEthernetIP = starterXml.Element("SupportsEthernetIP").AsBoolean(),
                SupportsTorqueControlStarting = starterXml.Element("SupportsTorqueControlStarting").AsBoolean(),
                SupportsBreakawayTorqueStarting = starterXml.Element("SupportsBreakawayTorqueStarting").AsBoolean(),
                SupportsSoftTorqueStarting = starterXml.Element("SupportsSoftTorqueStarting").AsBoolean(),
                SupportsExternalDisplay = starterXml.Element("SupportsExternalDisplay").AsBoolean(),
                SupportsIntegratedDisplay = starterXml.Element("SupportsIntegratedDisplay").AsBoolean(),
                SupportsIP65Kit = starterXml.Element("SupportsIP65Kit").AsBoolean(),
                SupportsATEXCertification = starterXml.Element("SupportsATEXCertification").AsBoolean(),
                SupportsCoastDownStopping = starterXml.Element("SupportsCoastDownStopping").AsBoolean(),
                SupportsSoftStopping = starterXml.Element("SupportsSoftStopping").AsBoolean(),
                SupportsPumpStopping = starterXml.Element("SupportsPumpStopping").AsBoolean(),
                SupportsTorqueControlStopping = starterXml.Element("SupportsTorqueControlStopping").AsBoolean(),
                SupportsDCBrakingStopping = starterXml.Element("SupportsDCBrakingStopping").AsBoolean(),
                RampDownTimeUpperLimit = starterXml.Element("RampDownTimeUpperLimit").AsDouble(),
                SupportsSlowSpeedMode = starterXml.Element("SupportsSlowSpeedMode").AsBoolean(),
                SupportsAutoparameterization = starterXml.Element("SupportsAutoparameterization").AsBoolean(),
                SupportsPumpCleaning = starterXml.Element("SupportsPumpCleaning").AsBoolean(),
                SupportsAnalogOutput = starterXml.Element("SupportsAnalogOutput").AsBoolean(),
                SupportsConditionMonitoring = starterXml.Element("SupportsConditionMonitoring").AsBoolean(),
                SupportsFullSpeedReverse = starterXml.Element("SupportsFullSpeedReverse").AsBoolean(),
                SupportsAlternativeStoppingFunction = starterXml.Element("SupportsAlternativeStoppingFunction").AsBoolean(),
                SupportsStandardHMI = starterXml.Element("SupportsStandardHMI").AsBoolean(),
                SupportsHighFeatureHMI = starterXml.Element("SupportsHighFeatureHMI").AsBoolean(),
                SupportsExternalBypassOperation = starterXml.Element("SupportsExternalBypassFunction").AsBoolean(),
                SupportsReverseBraking = starterXml.Element("SupportsReverseBraking").AsBoolean()
            });
        }

        private static IEnumerable<VoltageRange> SupportedVoltages(XElement starterXml)
        {
            // A starter without a SupportedVoltages element is rejected with an ArgumentException
            // that has an empty message.
            var element = starterXml.Element("SupportedVoltages");
            if (element == null)
            {
                throw new ArgumentException(string.Empty, nameof(starterXml));
            }
           // The sequence is lazy: VoltageRange.Create runs each time it is enumerated, unless the
           // consumer copies the result.
           return element.Elements("VoltageRange").Select(s =>
                VoltageRange.Create(
                    s.Element("Lower").AsDouble(),
                    s.Element("Upper").AsDouble(),
                    s.Element("MlfbAffix").AsString())
            );
        }

        private static double MaxSupportedStartingTime(XElement r) =>
            r.Element("ts_U_Ramp_Einstell_max").AsDouble();

        private static double MaxSupportedAltitude(XElement r) => r.Element("h_NNmax").AsDouble();

        private static SoftStarterRatedCurrentDefinition StarterRatedCurrentDefinition(XElement r) =>
            new SoftStarterRatedCurrentDefinition(r);

        private static ThermalDataBase ThermalDataCreator(string model, XElement starterXml)
        {
            // Example: a model starting "3RW4024" gives "_3RW40", which is parsed as
            // SoftStarterFamily._3RW40 and yields ThermalData3RW4X. A model shorter than five
            // characters throws from Substring, and a prefix that is not an enum name (matched
            // case-sensitively) throws from Enum.Parse.
            var family = (SoftStarterFamily) Enum.Parse(typeof(SoftStarterFamily), "_" + model.Substring(0, 5));
            switch (family)
            {
                case SoftStarterFamily._3RW30:
                    return new ThermalData3RW30(starterXml);
                case SoftStarterFamily._3RW40:
                case SoftStarterFamily._3RW44:
                    return new ThermalData3RW4X(starterXml);
                case SoftStarterFamily._3RW50:
                case SoftStarterFamily._3RW51:
                case SoftStarterFamily._3RW52:
                case SoftStarterFamily._3RW55:
                case SoftStarterFamily._3RW5F:
                    return new ThermalData3RW5X(starterXml);
                // Reached for enum members without a thermal data type. The exception message is
                // the text "model".
                default:
                    throw new ArgumentException(nameof(model));
            }
        }

        private IEnumerable<SoftStarter> GetAllAsFanEnabled(IEnumerable<SoftStarter> softStarterList,
            IEnumerable<string> modelList)
        {
            // Matches by model string, so the result can contain several clones when several
            // starters share a model.
            return softStarterList.Where(s => modelList.Any(id => id == s.Model)).Select(CloneAsAdditionalFanEnabled);
        }

        /// <summary>
        /// Eligible only if the starter is 3RW40, its Size is below Constants.StarterSize48 and it
        /// does not already have the fan, so clones are never re-cloned.
        /// </summary>
        private bool AdditionalFanPossible(SoftStarter starter) =>
            starter.Family == SoftStarterFamily._3RW40 && starter.Size < Constants.StarterSize48 && !starter.HasAdditionalFan;

        private SoftStarter CloneAsAdditionalFanEnabled(SoftStarter starter)
        {
            // The copy is changed, leaving the original starter in the list unchanged.
            var clone = starter.Clone();
            clone.HasAdditionalFan = true;
            return clone;
        }

        private bool IsNotTestSoftStarter(SoftStarter starter) =>
            includeTestStarters || !starter.Model.Contains("test");

        public IEnumerable<SoftStarter> GetSoftStarters() => starters;
    }
}
