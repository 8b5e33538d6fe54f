using RALRANOR_3RW.Data;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Model.ThermalData;
using Xunit;

namespace Ralranor.Tests
{
    /// <summary>
    /// ThermalValidator over the program's ThermalDllInvoker and the native stand-in
    /// (stubs/Thermal, built as libThermal.so beside the tests): a 20.4 A catalogue motor drives a
    /// pump whose moment of inertia sets the starting time, on starters of the shipped catalogue.
    /// </summary>
    public class ThermalValidatorTests
    {
        private static readonly string StarterCataloguePath = WriteCatalogue("RALRANOR_3RW.DBFiles.SoftStarters.xml");
        private static readonly string MotorCataloguePath = WriteCatalogue("RALRANOR_3RW.DBFiles.Motors.xml");

        /// <summary>
        /// The repositories read files, so the catalogues are written out of the core's resources
        /// under names of this class (another test class may hold its own copies open).
        /// </summary>
        private static string WriteCatalogue(string resource)
        {
            var path = Path.Combine(Path.GetTempPath(), nameof(ThermalValidatorTests) + "." + resource);
            using (var stream = typeof(Repository).Assembly.GetManifestResourceStream(resource))
            using (var file = File.Create(path))
            {
                stream.CopyTo(file);
            }
            return path;
        }

        /// <summary>A fresh starter, since validation writes its results onto it.</summary>
        private static SoftStarter Starter(string model)
        {
            using var repository = new SoftStarterRepository(StarterCataloguePath);
            return repository.GetSoftStarters().First(s => s.Model == model && !s.IsInsideDelta && !s.HasAdditionalFan);
        }

        private static bool Validate(SoftStarter starter, double loadInertia, double ambient, double rampDownTime = 0)
        {
            var model = new CalculationModel(MetricSystem.SI);
            using (var motors = new SiemensMotorRepository(MotorCataloguePath))
            {
                model.SetMotor(motors.GetByOrderNo("1LE1003-1CB02-2AA4"));
            }
            var load = Load.PredefinedLoadTypes.Single(l => l.LoadType == LoadType.Pump);
            load.UpdateProperty(l => l.MomentOfInertia, loadInertia);
            model.SetLoad(load);
            model.EnvironmentalCondition.UpdateProperty(e => e.Temperature, ambient);
            var validator = new ThermalValidator(new ThermalDllInvoker(RalranorApplicationPlatform.Console));
            return validator.ValidateAndSearchForMaximum(model, starter, rampDownTime);
        }

        [Fact]
        public void MaximumStartsPerHourFallsWithALongerStartAndAHotterAmbient()
        {
            int MaximumStartsPerHour(double loadInertia, double ambient)
            {
                var starter = Starter("3RW4026");
                Assert.True(Validate(starter, loadInertia, ambient));
                return starter.MaxNumStartsPerHour;
            }

            int reference = MaximumStartsPerHour(1, 40);
            // Three times the inertia takes about three times as long to start.
            Assert.True(MaximumStartsPerHour(3, 40) < reference);
            Assert.True(MaximumStartsPerHour(1, 50) < reference);
        }

        /// <summary>
        /// At 60 °C the 25 A starters are rated below the motor's 20.4 A, so the cycle fails.
        /// </summary>
        [Theory]
        [InlineData("3RW3026", 40, true)]
        [InlineData("3RW3026", 60, false)]
        [InlineData("3RW4026", 40, true)]
        [InlineData("3RW4026", 60, false)]
        [InlineData("3RW5F15", 40, true)]
        [InlineData("3RW5F15", 60, false)]
        public void Only3RW30ComesOutWithoutAnOverloadClassWhetherItPassesOrFails(string model, double ambient, bool passes)
        {
            var starter = Starter(model);

            Assert.Equal(passes, Validate(starter, 1, ambient));
            Assert.Equal(starter.Family == SoftStarterFamily._3RW30, starter.OverloadClass == OverloadClassType.Class_NotApplicable);
        }

        [Fact]
        public void ACycleWhoseStartAndStopOutlastTheOnTimeFails()
        {
            // One start an hour at the default on-period of 60 % leaves 2160 s for the start, the
            // run and a ramp-down of an hour.
            Assert.False(Validate(Starter("3RW4026"), 1, 40, rampDownTime: 3600));
        }
    }
}
