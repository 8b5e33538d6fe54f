using RALRANOR_3RW.Data;
using RALRANOR_3RW.Model;
using Xunit;

namespace Ralranor.Tests
{
    /// <summary>
    /// Each repository reads the catalogue shipped in the core (DBFiles) and answers a query the
    /// program makes.
    /// </summary>
    public class RepositoryTests : IDisposable
    {
        private const string SoftStarterCatalogue = "RALRANOR_3RW.DBFiles.SoftStarters.xml";
        private const string MotorCatalogue = "RALRANOR_3RW.DBFiles.Motors.xml";
        private const string LineContactorTable = "RALRANOR_3RW.DBFiles.LineContactors.csv";
        private const string FeederComponentTable = "RALRANOR_3RW.DBFiles.FeederComponents.csv";

        /// <summary>The supply voltages the data tab offers.</summary>
        private static readonly double[] SupplyVoltages =
            { 200, 208, 220, 230, 240, 346, 380, 400, 415, 440, 460, 480, 500, 525, 550, 575, 600, 660, 690 };

        private readonly List<string> writtenFiles = new List<string>();

        /// <summary>
        /// The XML catalogues are read by path, so they are written out of the core's resources
        /// first, as the engine does at start; each test gets its own file (runs may overlap, and
        /// a repository keeps its file locked).
        /// </summary>
        private string WriteCatalogue(string resource)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            using (var stream = typeof(Repository).Assembly.GetManifestResourceStream(resource))
            using (var file = File.Create(path))
            {
                stream.CopyTo(file);
            }
            writtenFiles.Add(path);
            return path;
        }

        public void Dispose()
        {
            writtenFiles.ForEach(File.Delete);
        }

        [Fact]
        public void SoftStarterCatalogueListsEveryFamilyAndTheFanVariantsOfSmall3RW40()
        {
            using var repository = new SoftStarterRepository(WriteCatalogue(SoftStarterCatalogue));
            var starters = repository.GetSoftStarters().ToList();

            // 3RW44 starters are met only in old projects, which keep them as they were saved.
            Assert.Equal(Enum.GetValues<SoftStarterFamily>().Where(f => f != SoftStarterFamily._3RW44).OrderBy(f => f),
                starters.Select(s => s.Family).Distinct().OrderBy(f => f));
            // Every 3RW40 below size 48 is listed once more with the additional fan, and no other.
            var small3RW40 = starters.Where(s => s.Family == SoftStarterFamily._3RW40 && s.Size < 48 && !s.HasAdditionalFan);
            Assert.NotEmpty(small3RW40);
            Assert.Equal(small3RW40.Select(s => (s.Model, s.RbId)), starters.Where(s => s.HasAdditionalFan).Select(s => (s.Model, s.RbId)));
        }

        [Fact]
        public void SiemensMotorRepositoryGivesMotorsFor400V50Hz4PolesWithCurvesFromStandstill()
        {
            using var repository = new SiemensMotorRepository(WriteCatalogue(MotorCatalogue));
            var motors = repository.GetMotors(MetricSystem.SI, 400, 50, 4).ToList();

            Assert.Contains(motors, m => m.Manufacturer == "Siemens");
            Assert.Contains(motors, m => m.Manufacturer != "Siemens");
            Assert.All(motors, m =>
            {
                Assert.Equal(0, m.DOLTorqueOverSpeedCurve.Points.First().XValue);
                Assert.Equal(1500, m.DOLCurrentOverSpeedCurve.Points.Last().XValue);
                Assert.Contains(m.DOLCurrentOverSpeedCurve.Points, p => p.XValue == m.RatedSpeed && p.YValue == m.RatedCurrent);
                Assert.True(m.DOLStartingCurrentFactor > 5);
            });
        }

        /// <summary>
        /// GetLineContactor uses Single, so every starter needs exactly one row for every supply
        /// voltage it supports; the feeder tables give parts for both coordination types and UL up
        /// to 600 V.
        /// </summary>
        [Fact]
        public void EveryStarterFindsItsContactorsAndFeederPartsAtEverySupportedVoltage()
        {
            using var starters = new SoftStarterRepository(WriteCatalogue(SoftStarterCatalogue));
            using var contactors = new LineContactorRepository(LineContactorTable);
            using var feeder = new FeederComponentRepository(FeederComponentTable);

            foreach (var starter in starters.GetSoftStarters())
            {
                foreach (var voltage in SupplyVoltages.Where(starter.SupportsVoltage))
                {
                    starter.SetSupplyVoltage(voltage);
                    var contactor = contactors.GetLineContactor(starter, voltage).Split(';');
                    Assert.NotEqual("", contactor[0]);
                    Assert.Equal(starter.IsInsideDelta, contactor[1] != "");
                    Assert.Contains(feeder.GetIECComponents(starter, CoordinationType.Type1), p => p != "");
                    Assert.Contains(feeder.GetIECComponents(starter, CoordinationType.Type2), p => p != "");
                    Assert.Equal(voltage <= 600, feeder.GetCircuitBreakers(starter, SCCRType.Standard, voltage) != null);
                }
            }
        }
    }
}
