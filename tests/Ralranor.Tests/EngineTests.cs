/*
 * Drives the main tabs through an AppHost and reads what the engine pushes back. Most tests start
 * from StartWithMotorAndPump, which gives a ready page, a 7.5 kW motor and the pump load. They
 * then send "Update.<Tab>.<Member>" messages and check pushed values, events or notifications in
 * the returned output lines. The static helpers here read those outputs and element snapshots, and
 * DialogTests imports them statically. EngineRuleTests covers rejected entries, suppressed
 * unchanged pushes and locale-dependent number formatting.
 */
using System.Text.Json;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;
using Xunit;
using static Ralranor.Tests.EngineTests;

namespace Ralranor.Tests
{
    /// <summary>
    /// The main tabs as the page drives them: messages into the host program (MainActivity,
    /// JsBridge and the engine as on Android), the injected answers, pushes and events out. The
    /// catalogue has 400 V / 50 Hz and 460 V / 60 Hz motors; 7.5 kW at 400 V is 1LE1003-1BB42-2AA4.
    /// </summary>
    public class EngineTests
    {
        /// <summary>
        /// The id of the one predefined load of type Pump. Single throws unless exactly one exists.
        /// </summary>
        internal static readonly string PumpId = Load.PredefinedLoadTypes.Single(l => l.LoadType == LoadType.Pump).Id.ToString();

        [Fact]
        public void TheAppStartsWithTheUserDefaultsAndTellsChangesOnceTheUIIsReady()
        {
            var defaults = new ApplicationDefaults(MetricSystem.SI) { MotorSelectionTypeIsRatedCurrent = true, LoadId = PumpId };
            defaults.Supply.UpdateProperty(s => s.Voltage, 460);
            defaults.Supply.UpdateProperty(s => s.Frequency, 60);
            defaults.EnvironmentalCondition.UpdateProperty(e => e.Temperature, 50);
            // The defaults are stored, serialized as an ApplicationDefaultsDto under the
            // "UserDefaults.SI" key, before the host starts, so that the engine starts from them.
            var saved = new Dictionary<string, string> { ["UserDefaults.SI"] = JsonSerializer.Serialize(new ApplicationDefaultsDto(defaults)) };
            using var app = AppHost.Start(saved);

            // Before UIReady an update produces no pushes at all.
            Assert.Empty(AppHost.Pushes(app.Send("Update.DataTab.RatedCurrent", "12.3")));
            Assert.False(app.Call("UIReady").GetBoolean());
            // After UIReady the same kind of update pushes changes, here a new motor label.
            Assert.Contains(AppHost.Pushes(app.Send("Update.DataTab.RatedCurrent", "18")), p => p.Id == "DataTab.MotorLabel");

            var elements = app.Elements();
            Assert.Equal(new[] { "460", "60", "50", "true", PumpId },
                new[] { "Voltage", "Frequency", "Temperature", "IsAutoSelectionWrtRatedCurrent", "LoadType" }.Select(m => Value(elements, "DataTab." + m)));
            Assert.Equal("1LE1003-1CB23-3AA4", Value(elements, "DataTab.MotorLabel"));
            var ids = elements.Select(e => e.GetProperty("id").GetString()).ToList();
            // Every element id appears exactly once, and each has the form "Tab.Member".
            Assert.Equal(ids.Count, ids.Distinct().Count());
            Assert.All(ids, id => Assert.Matches(@"^[A-Za-z]+\.[A-Za-z0-9_]+$", id));
        }

        [Theory]
        [InlineData("DataTab.Voltage", "230", true)]
        [InlineData("DataTab.Frequency", "60", true)]
        [InlineData("DataTab.Temperature", "60", true)]
        [InlineData("DataTab.Altitude", "3000", true)]
        [InlineData("DataTab.RelStartingCurrentLimit", "2", true)]
        [InlineData("DataTab.IsITNetwork", "true", false)]
        public void SupplyAndSiteChangeTheSuitableStarters(string id, string value, bool changesTheList)
        {
            using var app = StartWithMotorAndPump(out var starters);

            var output = app.Send("Update." + id, value);

            Assert.Contains("filterHappened", AppHost.Events(output));
            // A list counts as changed only when one was pushed and differs from the starting
            // list. For IsITNetwork the filter runs but the list stays the same.
            Assert.Equal(changesTheList, Starters(output) != null && !Starters(output).SequenceEqual(starters));
        }

        [Theory]
        [InlineData("false", "RatedPower", "7.5", "1LE1003-1BB42-2AA4", "ActualRatedCurrent", "14.2")]
        [InlineData("true", "RatedCurrent", "20", "1LE1003-1CB02-2AA4", "ActualRatedPower", "11")]
        public void ARatedPowerOrCurrentSelectsACatalogueMotor(string byCurrent, string member, string value, string motor, string actual, string actualValue)
        {
            using var app = AppHost.Start();
            app.Call("UIReady");
            // The selection mode is set first, because it decides whether the rated power or the
            // rated current picks the catalogue motor.
            app.Send("Update.DataTab.IsAutoSelectionWrtRatedCurrent", byCurrent);

            var output = app.Send("Update.DataTab." + member, value);

            Assert.Equal(motor, Pushed(output, "DataTab.MotorLabel"));
            Assert.Equal(actualValue, Pushed(output, "DataTab." + actual));
            Assert.Equal("Siemens", Pushed(output, "DataTab.Manufacturer"));
            // The catalogue motor's torque and current curves each carry a DOL series of 14
            // points.
            Assert.Equal(14, Points(output, "DataTab.MotorTorqueCurve", "DOL"));
            Assert.Equal(14, Points(output, "DataTab.MotorCurrentCurve", "DOL"));
            Assert.Contains(Notifications(output), n => n.Type == "Warning" && n.Message.Contains("selected"));
        }

        [Fact]
        public void TheLoadGivesItsCurveAndTheInertiaFromTheEstimation()
        {
            using var app = StartWithMotorAndPump(out _);
            var pump = app.Elements();
            Assert.Equal("0.2", Value(pump, "DataTab.MomentOfInertia"));
            // The pump load curve is drawn with 21 points.
            Assert.Equal(21, pump.Single(e => e.GetProperty("id").GetString() == "DataTab.LoadTorqueCurve").GetProperty("series")[0].GetProperty("points").GetArrayLength());

            // Choosing the estimator with a known starting time must make the StartingTime field
            // visible.
            Assert.Equal(true, Pushed(app.Send("Update.DataTab.EstimationMethod", "MomentOfInertiaEstimatorWithKnownStartingTime"), "DataTab.StartingTime", "visible")?.GetBoolean());
            var starDelta = double.Parse(Pushed(app.Send("Update.DataTab.StartingTime", "8"), "DataTab.MomentOfInertia"));
            var directOnLine = double.Parse(Pushed(app.Send("Update.DataTab.IsDOLStartingType", "true"), "DataTab.MomentOfInertia"));
            // With the same 8 s start, the inertia estimated after switching to DOL must exceed
            // the one estimated before.
            Assert.True(directOnLine > starDelta);

            app.Send("Update.DataTab.EstimationMethod", "None");
            // With no estimation the entered inertia stands. With 2 kgm² the real starting time
            // comes out as 9 s.
            var output = app.Send("Update.DataTab.MomentOfInertia", "2");
            Assert.Equal("9", Pushed(output, "GraphTab.RealStartingTime"));
            Assert.NotEmpty(Starters(output));
            Assert.NotNull(Pushed(app.Send("Update.DataTab.TorqueAtRatedSpeed", "80"), "DataTab.LoadTorqueCurve", "series"));
        }

        [Theory]
        [InlineData("Class_10A", "Class 10A")]
        [InlineData("Class_30E", "Class 30E")]
        public void ALoadClassSimulationListsTheStartersOfTheClass(string loadClass, string overloadClass)
        {
            using var app = StartWithMotorAndPump(out var loadTypeStarters);

            var output = app.Send("Update.DataTab.IsSimulationBasedOnLoadClass", "true");
            Assert.Contains(Notifications(output), n => n.Type == "Information");
            // Switching to load-class mode replaces the load with the predefined load of type
            // None.
            Assert.Equal(Load.PredefinedLoadTypes.Single(l => l.LoadType == LoadType.None).Id.ToString(), Pushed(output, "DataTab.LoadType"));
            app.Send("ResetAdditionalFunctions", "true");
            output = app.Send("Update.DataTab.SelectedLoadClass", loadClass);

            var starters = Pushed(output, "SelectionTab.Starters", "rows").Value.EnumerateArray().ToList();
            Assert.NotEmpty(starters);
            Assert.All(starters, s => Assert.Equal(overloadClass, s.GetProperty("overloadClass").GetString()));
            // In load-class mode the real starting time equals the entered starting time.
            Assert.Equal("8", Pushed(app.Send("Update.DataTab.StartingTime", "8"), "GraphTab.RealStartingTime"));

            // Back in the load-type simulation the load class no longer limits the thermal check.
            app.Send("Update.DataTab.IsSimulationBasedOnLoadClass", "false");
            app.Send("ResetAdditionalFunctions", "false");
            // Switching back and reselecting the pump must restore exactly the starter list from
            // the start of the test.
            Assert.Equal(loadTypeStarters, Starters(app.Send("Update.DataTab.LoadType", PumpId)));
        }

        [Fact]
        public void TheApplicationParametersGiveTheCurvesAndTheRealStartingTime()
        {
            using var app = StartWithMotorAndPump(out _);

            var output = app.Send("Update.GraphTab.IsCurrentLimiting", "false");
            // Without current limiting, this setup starts in 3.9 s at a starting voltage of 50.
            Assert.Equal("3.9", Pushed(output, "GraphTab.RealStartingTime"));
            Assert.Equal("50", Pushed(output, "GraphTab.StartingVoltage"));
            output = app.Send("Update.GraphTab.StartingVoltage", "40");
            // A lower starting voltage must lengthen the start beyond 3.9 s.
            Assert.True(double.Parse(Pushed(output, "GraphTab.RealStartingTime")) > 3.9);
            Assert.True(Points(output, "GraphTab.TorqueOverSpeedCurve", "SOST") > 0);

            app.Send("Update.GraphTab.IsCurrentLimiting", "true");
            output = app.Send("Update.GraphTab.RelStartingCurrent", "3");
            // A relative starting current of 3 times the motor's 14.2 A gives an absolute starting
            // current of 42.6.
            Assert.Equal("42.6", Pushed(output, "GraphTab.AbsStartingCurrent"));
            Assert.True(Points(output, "GraphTab.CurrentOverSpeedCurve", "SOST") > 0);
        }

        [Fact]
        public void StartsPerHourAndOnPeriodRunTheThermalCheck()
        {
            using var app = StartWithMotorAndPump(out _);
            app.Send("Update.DataTab.EstimationMethod", "None");
            // A fixed inertia of 2 gives a known set of starters, against which the filtered list
            // is compared.
            var all = Starters(app.Send("Update.DataTab.MomentOfInertia", "2"));
            app.Send("Update.SelectionTab.StartingProfileEnabled", "true");

            var output = app.Send("Update.SelectionTab.MinimumStartsPerHour", "100");
            // The limit of 100 starts per hour must drop some starters. Every remaining one must
            // allow at least 100.
            var rows = Pushed(output, "SelectionTab.Starters", "rows").Value.EnumerateArray().ToList();
            Assert.True(rows.Count < all.Length);
            Assert.All(rows, s => Assert.True(s.GetProperty("maxNumStartsPerHour").GetInt32() >= 100));

            // 100 starts an hour at 70 % on: 25.2 s on, of which the start takes about 9 s, and 10.8 s off.
            app.Send("Update.SelectionTab.OnPeriod", "70");
            var elements = app.Elements();
            var phases = new[] { "StartingPhase", "OperationalPhase", "OffPhase" }.Select(phase => double.Parse(Value(elements, "SelectionTab.SoftStartCycle" + phase + "Label"))).ToList();
            // 100 starts an hour is a 3600 / 100 = 36 s cycle. The starting and operational phases
            // together fill the on part, checked to two decimals.
            Assert.Equal(25.2, phases[0] + phases[1], 2);
            Assert.Equal(10.8, phases[2]);
            // Precision 0 compares the starting phase rounded to whole seconds.
            Assert.Equal(9, phases[0], 0);
        }

        [Fact]
        public void AChosenStarterGivesItsArticleNumbersAndItsInfo()
        {
            using var app = StartWithMotorAndPump(out _);
            // First throws when no row has model 3RW5524.
            var starter = app.Element("SelectionTab.Starters").GetProperty("rows").EnumerateArray().First(s => s.GetProperty("mlfb").GetString() == "3RW5524");
            var id = starter.GetProperty("id").GetString();

            var output = app.Send("Update.SelectionTab.SelectedStarterId", id);
            Assert.StartsWith("3RW5524-", Pushed(output, "SelectionTab.FinalMLFB"));
            Assert.Equal("3RW5524", app.Call("GetStarterInfo", id).GetProperty("general").GetProperty("model").GetProperty("value").GetString());
            // Every listed starter id must give its info as a JSON object.
            Assert.All(app.Element("SelectionTab.Starters").GetProperty("rows").EnumerateArray(), s => Assert.Equal(JsonValueKind.Object, app.Call("GetStarterInfo", s.GetProperty("id").GetString()).ValueKind));

            // The ids are new after every filter.
            app.Send("Update.DataTab.Temperature", "50");
            // Refiltering issues new ids, so the old id now returns JSON null.
            Assert.Equal(JsonValueKind.Null, app.Call("GetStarterInfo", id).ValueKind);
        }

        [Fact]
        public void TheDataQualityFollowsTheEntriesAndANewSimulationStartsAgain()
        {
            using var app = AppHost.Start();
            app.Call("UIReady");
            Assert.Equal("0", app.Element("DataQuality.DataQualityPercentage").GetProperty("value").GetString());
            // The simulation is one of a load type before any calculation.
            Assert.DoesNotContain("load class", app.Element("DataQuality.InfoMessage").GetProperty("rows").GetRawText());
            var motor = int.Parse(Pushed(app.Send("Update.DataTab.RatedPower", "7.5"), "DataQuality.DataQualityPercentage"));
            var load = int.Parse(Pushed(app.Send("Update.DataTab.LoadType", PumpId), "DataQuality.DataQualityPercentage"));
            // Entering the load after the motor must raise the quality further, and both steps
            // must lie above zero.
            Assert.True(load > motor && motor > 0);

            var output = app.Send("NewSimulation");
            Assert.Contains("newSimulation", AppHost.Events(output));
            Assert.Equal("0", Pushed(output, "DataQuality.DataQualityPercentage"));
            var elements = app.Elements();
            // A new simulation clears these values to empty strings; Value maps a null value to
            // "".
            Assert.Equal(new[] { "", "", "", "", "" }, new[] { "DataTab.RatedPower", "DataTab.MotorLabel", "SelectionTab.FinalMLFB", "SelectionTab.SelectedStarterId", "SelectionTab.SoftStartCycleStartingPhaseLabel" }.Select(e => Value(elements, e)));
            Assert.Empty(elements.Single(e => e.GetProperty("id").GetString() == "SelectionTab.ContactorsListDetails").GetProperty("options").EnumerateArray());
            Assert.DoesNotContain("load class", elements.Single(e => e.GetProperty("id").GetString() == "DataQuality.InfoMessage").GetProperty("rows").GetRawText());
            // After a new simulation the soft-start cycle curve holds just two points.
            Assert.Equal(2, elements.Single(e => e.GetProperty("id").GetString() == "SelectionTab.SoftStartCycleCurve").GetProperty("series")[0].GetProperty("points").GetArrayLength());
        }

        [Fact]
        public void ThePlatformFunctionsAndDeviceEventsReachAndroidAndThePage()
        {
            using var app = AppHost.Start();
            app.Call("UIReady");

            // Platform calls show up in the output as "android: …" lines, which lets each call be
            // matched against what the host received.
            Assert.Contains("android: clipboard 3RW5524-1HA04", app.Send("CopyToClipboard", "3RW5524-1HA04"));
            Assert.Contains("android: intent android.intent.action.VIEW https://example.org/help", app.Send("HandleUrl", "https://example.org/help"));
            app.Send("SaveProjectFilename", "pump station");
            // The project name is stored as a preference rather than pushed to the page.
            Assert.Equal("pump station", app.Preference("saveProjectFilename"));
            var opened = app.Press("keyboard 900");
            Assert.Equal(new[] { "keyboardOpen" }, AppHost.Events(opened));
            Assert.Contains("'keyboardHeight':342", opened.Single());
            Assert.Equal(new[] { "hardwareBackButtonClicked" }, AppHost.Events(app.Press("back")));
            Assert.Equal(new[] { "keyboardClosed" }, AppHost.Events(app.Press("keyboard 0")));
            Assert.Contains("android: exit 0", app.Send("ExitApp"));
        }

        /// <summary>
        /// Ready, with the 7.5 kW motor driving a pump, which gives a list of starters.
        /// </summary>
        internal static AppHost StartWithMotorAndPump(out string[] starters)
        {
            // The caller owns the returned host and disposes it, here through using.
            var app = AppHost.Start();
            app.Call("UIReady");
            app.Send("Update.DataTab.RatedPower", "7.5");
            // The pump is chosen last. Its output carries the starter list that callers keep as
            // their reference.
            starters = Starters(app.Send("Update.DataTab.LoadType", PumpId));
            Assert.NotEmpty(starters);
            return app;
        }

        internal static string Value(IEnumerable<JsonElement> elements, string id)
        {
            // Single throws unless exactly one element has the id. A null value reads as "".
            return elements.Single(e => e.GetProperty("id").GetString() == id).GetProperty("value").GetString() ?? "";
        }

        internal static string Pushed(IEnumerable<string> output, string id)
        {
            // Returns null when the element or its value was not pushed in this step.
            return AppHost.Pushed(output, id, "value")?.GetString();
        }

        internal static JsonElement? Pushed(IEnumerable<string> output, string id, string property)
        {
            return AppHost.Pushed(output, id, property);
        }

        /// <summary>
        /// The pushed starters as "model rated current starts per hour", null when none was pushed.
        /// </summary>
        internal static string[] Starters(IEnumerable<string> output)
        {
            // Returns null when no starter list was pushed. Each row becomes e.g. "3RW5215 25
            // 200".
            return Pushed(output, "SelectionTab.Starters", "rows")?.EnumerateArray()
                .Select(s => $"{s.GetProperty("mlfb")} {s.GetProperty("ratedCurrent")} {s.GetProperty("maxNumStartsPerHour")}").ToArray();
        }

        internal static int Points(IEnumerable<string> output, string chart, string series)
        {
            // Throws when the chart was not pushed, or when it has no single series of that name.
            return Pushed(output, chart, "series").Value.EnumerateArray().Single(s => s.GetProperty("name").GetString() == series).GetProperty("points").GetArrayLength();
        }

        internal static IEnumerable<(string Message, string Type, string FieldId)> Notifications(IEnumerable<string> output)
        {
            // Value throws when this step pushed no notifications.
            return Notifications(Pushed(output, "Engine.Notifications", "rows").Value);
        }

        internal static IEnumerable<(string Message, string Type, string FieldId)> Notifications(JsonElement rows)
        {
            // Each notification becomes a tuple of message, type and field id, in that order.
            return rows.EnumerateArray().Select(n => (n.GetProperty("message").GetString(), n.GetProperty("type").GetString(), n.GetProperty("fieldId").GetString()));
        }
    }

    /// <summary>
    /// The rules the jobs rest on: wrong entries, what is told to the page, the number culture.
    /// </summary>
    public class EngineRuleTests
    {
        [Theory]
        [InlineData("SelectionTab.StartingProfileEnabled", "true", "SelectionTab.MinimumStartsPerHour", "500", "100", "ModelPropertyDescription_NumberOfStartsPerHour")]
        [InlineData("GraphTab.IsCurrentLimiting", "false", "GraphTab.StartingTime", "500", "20", "ApplicationParameters_StartingTime_Description")]
        [InlineData("DataTab.RatedPower", "7.5", "DataTab.RatedPower", "no number", "7.5", "RatedPower_Description")]
        public void AWrongEntryIsAnErrorOfItsFieldAndLeavesNoStarterUntilPutRight(string setUp, string setUpValue, string id, string wrong, string right, string field)
        {
            using var app = StartWithMotorAndPump(out _);
            // The set-up value is sent first, before the wrong entry. For the first two cases it
            // turns on the condition under which the field is checked.
            app.Send("Update." + setUp, setUpValue);

            var output = app.Send("Update." + id, wrong);
            Assert.Contains(Notifications(output), n => n.Type == "Error" && n.FieldId == field);
            // The wrong entry still pushes a list, but an empty one. Assert.Empty would fail on
            // the null that Starters returns when nothing is pushed.
            Assert.Empty(Starters(output));

            // Putting the value right restores the starters and removes the field's error from the
            // notifications.
            output = app.Send("Update." + id, right);
            Assert.NotEmpty(Starters(output));
            Assert.DoesNotContain(Notifications(app.Element("Engine.Notifications").GetProperty("rows")), n => n.FieldId == field);
        }

        [Fact]
        public void OnlyAValueThatChangesIsTold()
        {
            // The flag is set to the value it already has, so no element changes and nothing may
            // be pushed.
            using var app = StartWithMotorAndPump(out _);

            // The data tab writes all its fields and draws its curves again, all as they were.
            Assert.Empty(AppHost.Pushes(app.Send("Update.DataTab.IsAutoSelectionWrtRatedCurrent", "false")));
        }

        [Fact]
        public void NumbersFollowTheDeviceLocaleAndTextsWithoutTranslationAreEnglish()
        {
            // Both locale variables are set to German, so the engine takes its number culture from
            // them.
            using var app = AppHost.Start(environment: new Dictionary<string, string> { ["LANG"] = "de_DE.UTF-8", ["LC_ALL"] = "de_DE.UTF-8" });
            app.Call("UIReady");

            // The script the host starts with announces the comma as the decimal separator to the
            // page.
            Assert.Contains("var RalranorEngineDecimalSeparator = \",\";", app.Started);
            // Input is parsed with a comma, and output is formatted with one.
            var output = app.Send("Update.DataTab.RatedPower", "7,5");
            Assert.Equal("14,2", Pushed(output, "DataTab.ActualRatedCurrent"));
            Assert.Equal("de", app.Preference("UILanguage"));
            // The language preference is German, yet the label stays in English.
            Assert.Equal("Rated power", app.Element("DataTab.RatedPower").GetProperty("label").GetString());
        }

    }
}
