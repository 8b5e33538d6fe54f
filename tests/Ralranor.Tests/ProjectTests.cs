using System.Runtime.Serialization.Formatters.Binary;
using RALRANOR_3RW.Model;
using Xunit;
using static Ralranor.Tests.EngineTests;
using static Ralranor.Tests.ProjectTests;
using static Ralranor.Tests.ReportTests;

namespace Ralranor.Tests
{
    /// <summary>
    /// Projects, the language and the unit system as the page drives them through the host program.
    /// A project is saved by one app and opened by another, as on a second device: the file the
    /// user picks there is the one the first app wrote to its Download folder.
    /// </summary>
    public class ProjectTests
    {
        [Fact]
        public void AProjectIsSavedUnderTheNameThePageGaveAndNotOverwritten()
        {
            using var app = StartWithMotorAndPump(out _);
            app.Send("SaveProjectFilename", "pumps");

            var output = app.Send("Update.ProjectFile.Save");
            var file = ProjectFile(app, "pumps");
            Assert.Contains(Notifications(output), n => n.Message == NotificationMessage.ProjectSaved(Path.GetDirectoryName(file)).Message);
            var saved = File.ReadAllBytes(file);

            output = app.Send("Update.ProjectFile.Save");
            Assert.Contains(Notifications(output), n => n.Type == "Error" && n.Message == NotificationMessage.DuplicateProject().Message);
            Assert.Equal(saved, File.ReadAllBytes(file));
        }

        /// <summary>
        /// A large fan starts so long that the opened list has starters below the cap of starts
        /// per hour, which the thermal check runs on again.
        /// </summary>
        [Fact]
        public void AnOpenedProjectBringsBackItsEntriesItsStarterAndItsUserDefinedMotor()
        {
            using var saving = AppHost.Start();
            saving.Call("UIReady");
            saving.Send("Update.DataTab.RatedPower", "11");
            saving.Send("Update.DataTab.LoadType", Load.PredefinedLoadTypes.Single(l => l.LoadType == LoadType.LargeVentilatorFanBlower).Id.ToString());
            var starters = Starters(saving.Send("Update.DataTab.Temperature", "50"));
            saving.Send("Update.SelectionTab.SelectedStarterId", StarterId(saving, "3RW5524"));
            saving.Send("Update.SelectionTab.TerminalsType", "SpringLoaded");
            saving.Send("Update.ReportTab.ProjectName", "Pumps");
            var entries = Values(saving);
            var file = Save(saving, "pumps");
            // As the motor editor marks the motors it makes.
            Rewrite(file, save =>
            {
                save.CalculationModel.Motor.IsUserDefined = true;
                save.ViewMotor.IsUserDefined = true;
                return save;
            });

            using var app = Opening(file);
            var output = app.Send("Update.ProjectFile.Open");

            Assert.Contains("presentersReset", AppHost.Events(output));
            Assert.Equal(starters, Starters(output));
            var motor = entries["DataTab.MotorLabel"];
            entries["DataTab.MotorLabel"] = motor + " (user-defined)";
            Assert.Equal(entries, Values(app));
            Assert.StartsWith("3RW5524-", entries["SelectionTab.FinalMLFB"]);
            Assert.Contains(Notifications(output), n => n.Message == NotificationMessage.CustomMotorImported(motor).Message);
            Assert.Contains(motor, File.ReadAllText(Directory.GetFiles(app.Storage, "CustomMotors.xml", SearchOption.AllDirectories).Single()));
        }

        [Fact]
        public void AnOldProjectIsUpdatedAndTheUpdateTold()
        {
            using var saving = StartWithMotorAndPump(out _);
            saving.Send("Update.DataTab.IsSimulationBasedOnLoadClass", "true");
            saving.Send("Update.DataTab.SelectedLoadClass", "Class_10A");
            var file = Save(saving, "pumps");
            Rewrite(file, save => WithVersion(save, "01.18"));

            using var app = Opening(file);
            var output = app.Send("Update.ProjectFile.Open");

            Assert.Equal(true, Pushed(output, "UserInteraction.Message", "visible")?.GetBoolean());
            Assert.StartsWith(NotificationMessage.ProjectSaveFileIsOldNotice.Message, Pushed(output, "UserInteraction.Message"));
            // Load class simulations came after 01.18, so the project is one of a load type.
            Assert.Equal("false", app.Element("DataTab.IsSimulationBasedOnLoadClass").GetProperty("value").GetString());
        }

        [Fact]
        public void TheLanguageChangeBuildsANewEngineThatTakesUpTheSameProject()
        {
            using var app = StartWithMotorAndPump(out _);
            app.Send("Update.SelectionTab.SelectedStarterId", StarterId(app, "3RW5524"));
            var entries = Values(app);

            var output = app.Send("Update.Engine.Language", "de");
            Assert.Contains("validLanguageChange", AppHost.Events(output));
            // The new engine's handler tells the page its number format.
            Assert.Contains(output, line => line.StartsWith("var RalranorEngineDecimalSeparator", StringComparison.Ordinal));
            Assert.Equal("de", app.Preference("UILanguage"));
            Assert.Contains("presentersReset", AppHost.Events(app.Send("ReloadSimulationState")));

            Assert.Equal(entries, Values(app));
            // German has no texts, so the labels stay English.
            Assert.Equal("Rated power", app.Element("DataTab.RatedPower").GetProperty("label").GetString());
        }

        [Fact]
        public void AnotherUnitSystemStartsANewSimulationInItsUnits()
        {
            using var app = StartWithMotorAndPump(out _);

            var output = app.Send("Update.ProjectFile.ActiveMetricSystem", "ASMS");
            Assert.Contains("newSimulation", AppHost.Events(output));
            Assert.Equal("ASMS", app.Preference("MetricSystem"));
            // The defaults of the US units; the motor entered before is gone.
            var elements = app.Elements();
            Assert.Equal(new[] { "460", "60", "104", "" }, new[] { "Voltage", "Frequency", "Temperature", "RatedPower" }.Select(m => Value(elements, "DataTab." + m)));
            Assert.Equal("°F", app.Element("DataTab.Temperature").GetProperty("unit").GetString());

            app.Send("Update.ProjectFile.ActiveMetricSystem", "SI");
            Assert.Equal("40", app.Element("DataTab.Temperature").GetProperty("value").GetString());
        }

        internal static string ProjectFile(AppHost app, string name)
        {
            return Path.Combine(app.Storage, "external", "Download", name + ".ralranor");
        }

        /// <summary>
        /// Saves the simulation of the app under the name and returns the file.
        /// </summary>
        internal static string Save(AppHost app, string name)
        {
            app.Send("SaveProjectFilename", name);
            app.Send("Update.ProjectFile.Save");
            return ProjectFile(app, name);
        }

        /// <summary>
        /// An app in which the user picks the file to open.
        /// </summary>
        internal static AppHost Opening(string file)
        {
            var app = AppHost.Start(environment: new Dictionary<string, string> { ["ANDROID_PICK_FILE"] = file });
            app.Call("UIReady");
            return app;
        }

        /// <summary>
        /// Changes a project file as another program version would have written it.
        /// </summary>
        internal static void Rewrite(string file, Func<SaveModel, SaveModel> change)
        {
            var formatter = new BinaryFormatter();
            SaveModel save;
            using (var stream = File.OpenRead(file))
            {
                save = (SaveModel)formatter.Deserialize(stream);
            }
            // The filterer subscribes to this process's events when it is read.
            save.Filterer.Unsubscribe();
            using (var stream = File.Create(file))
            {
                formatter.Serialize(stream, change(save));
            }
        }

        internal static SaveModel WithVersion(SaveModel save, string version)
        {
            return new SaveModel(version, save.MinimumRequiredApplicationVersion, save.CalculationModel, save.ViewMotor, save.Filterer, save.ReportHeaderData, save.QualityModel, save.IsAutoSelectionWrtRatedCurrent);
        }

        /// <summary>
        /// The values of the fields a project keeps and the curves drawn from them, by id.
        /// </summary>
        internal static Dictionary<string, string> Values(AppHost app)
        {
            var kept = new[]
            {
                "DataTab.Voltage", "DataTab.Frequency", "DataTab.Temperature", "DataTab.RatedPower", "DataTab.MotorLabel", "DataTab.LoadType",
                "DataTab.MomentOfInertia", "GraphTab.RealStartingTime", "SelectionTab.FinalMLFB", "ReportTab.ProjectName", "DataQuality.DataQualityPercentage"
            };
            var elements = app.Elements();
            return kept.ToDictionary(id => id, id => Value(elements, id))
                .Concat(new[] { "DataTab.MotorTorqueCurve", "GraphTab.TorqueOverSpeedCurve" }.ToDictionary(id => id, id => elements.Single(e => e.GetProperty("id").GetString() == id).GetProperty("series").GetRawText()))
                .ToDictionary(v => v.Key, v => v.Value);
        }
    }

    /// <summary>
    /// The rules opening a project rests on.
    /// </summary>
    public class ProjectRuleTests
    {
        [Theory]
        [InlineData("01.99")]
        [InlineData(null)]
        public void AProjectOfANewerProgramOrADamagedFileIsNotOpened(string version)
        {
            using var saving = StartWithMotorAndPump(out _);
            var file = Save(saving, "pumps");
            var refusal = NotificationMessage.OpenProjectFailed;
            if (version == null)
            {
                File.WriteAllBytes(file, File.ReadAllBytes(file).Take(500).ToArray());
            }
            else
            {
                Rewrite(file, save =>
                {
                    refusal = NotificationMessage.IncompatibleSaveVersion(save.MinimumRequiredApplicationVersion);
                    return WithVersion(save, version);
                });
            }

            using var app = Opening(file);
            var output = app.Send("Update.ProjectFile.Open");

            Assert.Contains(Notifications(output), n => n.Type == "Error" && n.Message == refusal.Message);
            Assert.DoesNotContain("presentersReset", AppHost.Events(output));
            Assert.Equal("", app.Element("DataTab.RatedPower").GetProperty("value").GetString());
        }

        [Theory]
        [InlineData("No", "SI", "400", "")]
        [InlineData("Yes", "ASMS", "460", "10")]
        public void AProjectInTheOtherUnitSystemOpensOnlyIfTheUserAgrees(string answer, string metric, string voltage, string power)
        {
            using var saving = AppHost.Start();
            saving.Call("UIReady");
            saving.Send("Update.ProjectFile.ActiveMetricSystem", "ASMS");
            saving.Send("Update.DataTab.RatedPower", "10");
            var file = Save(saving, "pumps");

            using var app = Opening(file);
            Assert.Equal(true, Pushed(app.Send("Update.ProjectFile.Open"), "UserInteraction.Question", "visible")?.GetBoolean());
            app.Send("Update.UserInteraction." + answer);

            Assert.Equal(metric, app.Preference("MetricSystem") ?? "SI");
            var elements = app.Elements();
            Assert.Equal(new[] { metric, voltage, power }, new[] { "ProjectFile.ActiveMetricSystem", "DataTab.Voltage", "DataTab.RatedPower" }.Select(id => Value(elements, id)));
        }
    }
}
