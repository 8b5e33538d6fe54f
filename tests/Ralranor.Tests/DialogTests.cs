/*
 * Drives each dialog end to end through an AppHost. A test opens a form by updating the element
 * that opens it, fills fields with further "Update.<Form>.<Member>" messages, then sends Ok,
 * Cancel or another action. Each Send returns the output lines of that one step; the static
 * helpers read pushed properties from those lines, while Elements and Element give the whole
 * current state. MotorRow and LoadRow build spreadsheet rows that Xlsx.Write turns into template
 * files. DialogRuleTests reuses the same helpers for rejected imports, confirmations and Cancel.
 */
using System.Text.Json;
using Xunit;
using static Ralranor.Tests.EngineTests;

namespace Ralranor.Tests
{
    /// <summary>
    /// The dialogs as the page drives them through the host: a dialog's elements are shown while
    /// its "Form" element is visible; buttons are updates of their action elements. The template
    /// files are written by the tests and picked through ANDROID_PICK_FILE.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// The catalogue order number that the catalogue pick test selects and then expects back as
        /// the data tab's motor label.
        /// </summary>
        internal const string Motor = "1LE1003-1BB42-2AA4";

        [Fact]
        public void TheAdditionalFunctionsChangeTheSuitableStarters()
        {
            using var app = StartWithMotorAndPump(out var starters);

            // Opening the dialog must push its Form as visible. The five settings after it are
            // then written one by one into the still open form.
            Assert.True(Opened(app.Send("Update.SelectionTab.SelectAdditionalFunctions"), "AdditionalFunctionsForm"));
            app.Send("Update.AdditionalFunctionsForm.StoppingMode", "PumpStop");
            app.Send("Update.AdditionalFunctionsForm.CommunicationModule", "ProfinetStandard");
            app.Send("Update.AdditionalFunctionsForm.ExternalDisplay", "true");
            app.Send("Update.AdditionalFunctionsForm.ThermistorMotorProtection", "true");
            app.Send("Update.AdditionalFunctionsForm.SafetyFunctionality", "true");
            // Ok both closes the form and refilters. The test expects the filter count to equal
            // the five settings sent above.
            var output = app.Send("Update.AdditionalFunctionsForm.Ok");

            Assert.False(Opened(output, "AdditionalFunctionsForm"));
            Assert.Equal("5", Pushed(output, "SelectionTab.ActiveFilterCount"));
            // The exact starter strings come from the Starters helper, which formats each row as
            // model, rated current and starts per hour.
            Assert.Equal(new[] { "3RW5215 25 200", "3RW5224 47 200", "3RW5515 Failsafe 25 200", "3RW5524 Failsafe 47 200" }, Starters(output));
        }

        [Fact]
        public void TheLoadClassResetSetsTheMotorOverloadProtectionWithoutLeavingTheDialogOpen()
        {
            using var app = StartWithMotorAndPump(out _);
            // Load-class mode is turned on before the reset. The reset under test depends on that
            // mode.
            app.Send("Update.DataTab.IsSimulationBasedOnLoadClass", "true");

            // With "true" the reset must not open the additional functions form, unlike the
            // SelectAdditionalFunctions update sent next.
            Assert.False(Opened(app.Send("ResetAdditionalFunctions", "true"), "AdditionalFunctionsForm"));
            app.Send("Update.SelectionTab.SelectAdditionalFunctions");
            // After the reset, motor overload protection is forced on and locked. Its value is
            // "true" and its enabled flag is false.
            var overload = app.Element("AdditionalFunctionsForm.MotorOverloadProtection");
            Assert.Equal("true", overload.GetProperty("value").GetString());
            Assert.False(overload.GetProperty("enabled").GetBoolean());
            Assert.Equal("true", Value(app.Elements(), "AdditionalFunctionsForm.AtexCertificationWithMotorOverloadProtection"));
        }

        [Fact]
        public void AMotorPickedFromTheCatalogueIsTheMotorOfTheDataTab()
        {
            using var app = AppHost.Start();
            app.Call("UIReady");

            // Opening the picker pushes the catalogue rows, keyed by orderNo, so the constant can
            // be looked up before any selection.
            var output = app.Send("Update.DataTab.SelectMotor");
            Assert.True(Opened(output, "MotorSelectionForm"));
            Assert.Contains(Motor, Keys(output, "MotorSelectionForm.Motors", "orderNo"));
            // The selection is sent as a JSON array of order numbers. Here it holds a single
            // catalogue motor.
            app.Send("Update.MotorSelectionForm.SelectedMotors", JsonSerializer.Serialize(new[] { Motor }));
            output = app.Send("Update.MotorSelectionForm.Ok");

            Assert.False(Opened(output, "MotorSelectionForm"));
            Assert.Equal(Motor, Pushed(output, "DataTab.MotorLabel"));
            // The data tab takes the picked motor's rated current as its actual rated current.
            Assert.Equal("14.2", Pushed(output, "DataTab.ActualRatedCurrent"));
        }

        [Fact]
        public void CustomMotorsAreCreatedCopiedEditedAndDeletedAndKeptAcrossRestarts()
        {
            // This host is not in a using block. It is replaced by Restart below, which yields the
            // host that the using then owns.
            var first = AppHost.Start();
            first.Call("UIReady");
            first.Send("Update.DataTab.SelectMotor");
            first.Send("Update.MotorSelectionForm.CreateNew");
            // EnterMotor returns the output of the editor's Ok. The motor list pushed there must
            // hold only the new custom motor.
            Assert.Equal(new[] { "AC-7.5" }, Keys(EnterMotor(first, "AC-7.5", "14.2"), "MotorSelectionForm.Motors", "orderNo"));

            // The custom motor created above has to be listed again after the restart, which is
            // what makes it persist.
            using var app = first.Restart();
            app.Call("UIReady");
            app.Send("Update.DataTab.SelectMotor");
            // Switches to the same tab that the import pushes as active, before a custom motor is
            // selected for copying.
            app.Send("Update.MotorSelectionForm.ActiveTab", "2");
            app.Send("Update.MotorSelectionForm.SelectedMotors", "[\"AC-7.5\"]");
            // CreateCopy opens the editor for a copy of the selected motor. EnterMotor then gives
            // it a new order number.
            app.Send("Update.MotorSelectionForm.CreateCopy");
            Assert.Equal(new[] { "AC-7.5", "AC-7.6" }, Keys(EnterMotor(app, "AC-7.6", "14.2"), "MotorSelectionForm.Motors", "orderNo"));

            app.Send("Update.MotorSelectionForm.Edit");
            // Saving an edit under an order number that already exists must fail with an Error
            // notification. The editor stays open, because the next EnterMotor writes into it
            // again.
            Assert.Contains(Notifications(EnterMotor(app, "AC-7.5", "15.1")), n => n.Type == "Error" && n.Message.Contains("already exists"));
            var edited = EnterMotor(app, "AC-7.6", "15.1");
            // The second try uses a free order number, and the list must then show the edited
            // rated current of 15.1.
            Assert.Contains(15.1, Rows(edited, "MotorSelectionForm.Motors").Select(m => m.GetProperty("ratedCurrent").GetDouble()));

            // Delete does not remove at once. It first pushes the UserInteraction question as
            // visible, and Yes confirms the deletion.
            Assert.True(AppHost.Pushed(app.Send("Update.MotorSelectionForm.Delete"), "UserInteraction.Question", "visible")?.GetBoolean());
            Assert.Equal(new[] { "AC-7.5" }, Keys(app.Send("Update.UserInteraction.Yes"), "MotorSelectionForm.Motors", "orderNo"));
        }

        [Fact]
        public void MotorsAreImportedFromATemplate()
        {
            // A blank row ends the motors; the note below it is no motor.
            var template = Xlsx.Write(new object[] { 2.0, "2.0" }, MotorRow("Motor A", "AC-1", "Design A", 50.0), MotorRow("Motor B", "AC-2", "Design B/C/E", 50.0),
                MotorRow("Motor C", "AC-3", "Design B/C/E", 50.0, 980.0), new object[0], new object[] { "Values in SI units" });
            // The template path is handed to the host through its environment, so the Import below
            // reads this file.
            using var app = AppHost.Start(environment: new Dictionary<string, string> { ["ANDROID_PICK_FILE"] = template });
            app.Call("UIReady");
            app.Send("Update.DataTab.SelectMotor");

            var output = app.Send("Update.MotorSelectionForm.Import");

            // Motor C is missing at first. Its rated speed of 980 rpm at 50 Hz fits a 6-pole
            // machine (synchronous speed 120 × 50 / 6 = 1000), whereas the default rows run at
            // 1460 rpm.
            Assert.Equal(new[] { "AC-1", "AC-2" }, Keys(output, "MotorSelectionForm.Motors", "orderNo"));
            Assert.Equal("2", Pushed(output, "MotorSelectionForm.ActiveTab"));
            Assert.Empty(Rows(app.Elements(), "MotorSelectionForm.ImportErrors"));
            // A successful import must not leave a notification with an empty message.
            Assert.DoesNotContain(Rows(app.Elements(), "Engine.Notifications"), n => n.GetProperty("message").GetString() == "");
            // Choosing 6 poles refilters the imported motors, so that only the 980 rpm motor is
            // left.
            Assert.Equal(new[] { "AC-3" }, Keys(app.Send("Update.MotorSelectionForm.NumberOfPoles", "6"), "MotorSelectionForm.Motors", "orderNo"));
            File.Delete(template);
        }

        [Fact]
        public void ALoadCreatedInTheLibraryIsPickedForTheDataTab()
        {
            using var app = StartWithMotorAndPump(out _);

            // Opening the load library with SelectLoad must push LoadSelectionForm as visible.
            Assert.True(Opened(app.Send("Update.DataTab.SelectLoad"), "LoadSelectionForm"));
            app.Send("Update.LoadSelectionForm.CreateNew");
            var output = EnterLoad(app, "Fan A", "1450");
            Assert.Equal(new[] { "Fan A" }, Keys(output, "LoadSelectionForm.Loads", "designation"));
            // Saving a new load also selects it. The selection is pushed as a JSON array of
            // designations.
            Assert.Equal("[\"Fan A\"]", Pushed(output, "LoadSelectionForm.SelectedCustomLoads"));
            output = app.Send("Update.LoadSelectionForm.Ok");

            // The data tab's load type options must contain an entry whose key is the pushed
            // selection and whose text starts with the new load's name.
            Assert.Contains(AppHost.Pushed(output, "DataTab.LoadType", "options").Value.EnumerateArray(),
                o => o.GetProperty("key").GetString() == Pushed(output, "DataTab.LoadType") && o.GetProperty("value").GetString().StartsWith("Fan A"));
            // The inertia of 0.8 entered by EnterLoad becomes the data tab's moment of inertia.
            Assert.Equal("0.8", Pushed(output, "DataTab.MomentOfInertia"));
        }

        [Fact]
        public void CustomLoadsAreCopiedEditedAndDeleted()
        {
            using var app = StartWithMotorAndPump(out _);
            app.Send("Update.DataTab.SelectLoad");
            app.Send("Update.LoadSelectionForm.CreateNew");
            EnterLoad(app, "Fan A", "1450");

            app.Send("Update.LoadSelectionForm.CreateCopy");
            // A null name keeps the name the copy was given. The copy's name is then found as the
            // one designation other than "Fan A".
            var copy = Keys(EnterLoad(app, null, "1450"), "LoadSelectionForm.Loads", "designation");
            Assert.Equal(2, copy.Length);
            var name = copy.Single(n => n != "Fan A");
            app.Send("Update.LoadSelectionForm.SelectedCustomLoads", JsonSerializer.Serialize(new[] { name }));
            app.Send("Update.LoadSelectionForm.Edit");
            // Renaming the copy to an existing designation is an Error. The editor remains open
            // for the next EnterLoad.
            Assert.Contains(Notifications(EnterLoad(app, "Fan A", "980")), n => n.Type == "Error" && n.Message.Contains("already exists"));
            Assert.Contains(980, Rows(EnterLoad(app, name, "980"), "LoadSelectionForm.Loads").Select(l => l.GetProperty("ratedSpeed").GetDouble()));

            app.Send("Update.LoadSelectionForm.Delete");
            // Delete asks first. Yes removes the selected copy and leaves only the original load.
            Assert.Equal(new[] { "Fan A" }, Keys(app.Send("Update.UserInteraction.Yes"), "LoadSelectionForm.Loads", "designation"));
        }

        [Fact]
        public void ALoadCurveIsEditedPointByPoint()
        {
            using var app = StartWithMotorAndPump(out _);
            app.Send("Update.DataTab.SelectLoad");
            app.Send("Update.LoadSelectionForm.CreateNew");
            // A new load's curve editor starts from the default points. Its values are torques 0,
            // 1, 4, … 100, i.e. the square of the point index.
            Assert.True(Opened(app.Send("Update.LoadDataForm.EditCurve"), "CurveDataForm"));
            var torques = app.Element("CurveDataForm.ActualPoints").GetProperty("values").EnumerateArray().Select(v => v.GetString()).ToArray();
            Assert.Equal(new[] { "0", "1", "4", "9", "16", "25", "36", "49", "64", "81", "100" }, torques);

            // Index 5 is the point drawn at x = 50. Its torque changes from 25 to 70, which must
            // turn the curve type into Custom.
            torques[5] = "70";
            var output = app.Send("Update.CurveDataForm.ActualPoints", JsonSerializer.Serialize(torques));
            Assert.Equal("Custom", Pushed(output, "CurveDataForm.CurveType"));
            Assert.Contains(AppHost.Pushed(output, "CurveDataForm.LoadTorqueCurve", "series").Value[0].GetProperty("points").EnumerateArray(),
                p => p.GetProperty("x").GetDouble() == 50 && p.GetProperty("y").GetDouble() == 70);

            // Ok carries the Custom curve back into the load editor's curve type.
            output = app.Send("Update.CurveDataForm.Ok");
            Assert.False(Opened(output, "CurveDataForm"));
            Assert.Equal("Custom", Pushed(output, "LoadDataForm.LoadCurveType"));
        }

        [Fact]
        public void ALoadIsImportedFromATemplate()
        {
            // One LoadRow gives a single-load template. Its values are then expected field by
            // field in the load editor.
            var template = Xlsx.Write(LoadRow("Imported fan", "SmallVentilatorFanBlower"));
            using var app = AppHost.Start(environment: new Dictionary<string, string> { ["ANDROID_PICK_FILE"] = template });
            app.Call("UIReady");
            app.Send("Update.DataTab.SelectLoad");

            var output = app.Send("Update.LoadSelectionForm.Import");
            // Importing a load opens its editor filled from the row, rather than saving it
            // directly. The Ok below is what adds it to the list.
            Assert.True(Opened(output, "LoadDataForm"));
            Assert.Equal(new[] { "Imported fan", "1450", "5.5", "0.8" }, new[] { "LoadName", "RatedSpeed", "RatedPower", "MomentOfInertia" }.Select(m => Pushed(output, "LoadDataForm." + m)));
            Assert.Equal(new[] { "Imported fan" }, Keys(app.Send("Update.LoadDataForm.Ok"), "LoadSelectionForm.Loads", "designation"));
            File.Delete(template);
        }

        [Fact]
        public void SavedDefaultsAreWhereANewSimulationStarts()
        {
            using var app = AppHost.Start();
            app.Call("UIReady");

            var output = app.Send("Update.Engine.OpenApplicationDefaults");
            Assert.True(Opened(output, "ApplicationsDefaultsForm"));
            var defaults = app.Elements();
            Assert.Equal("400", Value(defaults, "DataTabDefaults.Voltage"));
            // Reads the unit and the first option key of the temperature and altitude defaults,
            // and joins each pair with a space.
            Assert.Equal(new[] { "°C -10", "m 1000" }, new[] { "Temperature", "Altitude" }.Select(m => defaults.Single(e => e.GetProperty("id").GetString() == "DataTabDefaults." + m))
                .Select(e => e.GetProperty("unit").GetString() + " " + e.GetProperty("options")[0].GetProperty("key").GetString()));
            app.Send("Update.DataTabDefaults.Frequency", "60");
            app.Send("Update.DataTabDefaults.Voltage", "460");
            // In the defaults form the flag is named IsRatedCurrentSelection. In a new simulation
            // it appears as DataTab.IsAutoSelectionWrtRatedCurrent.
            app.Send("Update.DataTabDefaults.IsRatedCurrentSelection", "true");
            app.Send("Update.DataTabDefaults.LoadType", PumpId);
            Assert.False(Opened(app.Send("Update.ApplicationsDefaultsForm.Save"), "ApplicationsDefaultsForm"));

            // A new simulation must start from the saved defaults rather than from the values
            // shown before Save.
            app.Send("NewSimulation");
            var elements = app.Elements();
            Assert.Equal(new[] { "60", "460", "true", PumpId },
                new[] { "Frequency", "Voltage", "IsAutoSelectionWrtRatedCurrent", "LoadType" }.Select(m => Value(elements, "DataTab." + m)));
        }

        [Fact]
        public void TheAboutBoxShowsTheVersion()
        {
            using var app = AppHost.Start();
            app.Call("UIReady");

            Assert.True(Opened(app.Send("Update.Engine.OpenAbout"), "AboutForm"));
            Assert.Equal("1.0", Value(app.Elements(), "AboutForm.Version"));
            Assert.False(Opened(app.Send("Update.AboutForm.Close"), "AboutForm"));
        }

        internal static bool Opened(IEnumerable<string> output, string form)
        {
            // A form counts as opened only when its Form element is pushed with visible true. "Not
            // pushed" also yields false, so Assert.False passes when the step pushes nothing for
            // the form.
            return AppHost.Pushed(output, form + ".Form", "visible")?.GetBoolean() == true;
        }

        internal static JsonElement[] Rows(IEnumerable<string> output, string list)
        {
            // Reads the rows of a list pushed in this step. Value throws when the list was not
            // pushed.
            return AppHost.Pushed(output, list, "rows").Value.EnumerateArray().ToArray();
        }

        internal static JsonElement[] Rows(IEnumerable<JsonElement> elements, string list)
        {
            // Reads the rows from a full element snapshot. Single throws unless exactly one
            // element has this id.
            return elements.Single(e => e.GetProperty("id").GetString() == list).GetProperty("rows").EnumerateArray().ToArray();
        }

        internal static string[] Keys(IEnumerable<string> output, string list, string key)
        {
            // Projects each row onto one string property, such as orderNo or designation, in row
            // order.
            return Rows(output, list).Select(r => r.GetProperty(key).GetString()).ToArray();
        }

        /// <summary>
        /// Fills the open motor editor with a 7.5 kW motor and saves it; the output of the save.
        /// </summary>
        internal static IReadOnlyList<string> EnterMotor(AppHost app, string orderNo, string ratedCurrent)
        {
            // Each pair is sent as its own update to the motor editor. Only the order number and
            // the rated current vary between calls.
            foreach (var (member, value) in new[] { ("Manufacturer", "Acme"), ("ArticleNo", orderNo), ("RatedPower", "7.5"), ("RatedSpeed", "1460"), ("RatedTorque", "49.1"),
                ("RatedCurrent", ratedCurrent), ("StartingCurrentFactor", "7"), ("MomentOfInertia", "0.035"), ("RelativeStartingTorque", "2.3"), ("RelativeBreakdownTorque", "3"),
                ("RelativeBreakdownSpeed", "85"), ("RelativePullUpTorque", "2"), ("RelativePullUpSpeed", "30") })
            {
                app.Send("Update.MotorDataForm." + member, value);
            }
            return app.Send("Update.MotorDataForm.Ok");
        }

        /// <summary>
        /// Fills the open load editor (a name, when given, the speed, 5.5 kW, 0.8 kgm²) and saves
        /// it; the output of the save.
        /// </summary>
        internal static IReadOnlyList<string> EnterLoad(AppHost app, string name, string ratedSpeed)
        {
            // With a null name the editor keeps its current name, which is how a copy keeps the
            // name it was given.
            if (name != null)
            {
                app.Send("Update.LoadDataForm.LoadName", name);
            }
            app.Send("Update.LoadDataForm.RatedSpeed", ratedSpeed);
            app.Send("Update.LoadDataForm.RatedPower", "5.5");
            app.Send("Update.LoadDataForm.MomentOfInertia", "0.8");
            return app.Send("Update.LoadDataForm.Ok");
        }

        /// <summary>
        /// A motor of the template: 7.5 kW, 400 V, 1460 rpm unless another rated speed is given.
        /// </summary>
        internal static object[] MotorRow(string name, string orderNo, string design, object frequency, double ratedSpeed = 1460.0)
        {
            // Fields are positional. Frequency sits at index 15 and rated speed at index 17, so
            // frequency can be any object and a bad value can be written into the template.
            return new object[] { null, null, name, "Acme", orderNo, design, 49.1, 2.3, 3.0, 85.0, 2.0, 30.0, 14.2, 7.0, 7.5, frequency, 400.0, ratedSpeed, 0.035, "IE3" };
        }

        /// <summary>
        /// A load of the template given by its power at 1450 rpm, with its inertia and a quadratic
        /// curve.
        /// </summary>
        internal static object[] LoadRow(string name, string loadType)
        {
            // Eleven speeds: 0, 10, … 100.
            var speeds = Enumerable.Range(0, 11).Select(i => (object)(i * 10.0));
            // Torque is the square of the index, so 0, 1, 4, … 100, giving a quadratic curve.
            var torques = Enumerable.Range(0, 11).Select(i => (object)(i * i * 1.0));
            // Fourteen fixed fields, then the 11 speeds, then the 11 torques: 36 cells in all.
            return new object[] { 2.0, "2.0", name, loadType, 1450.0, 1.0, 5.5, null, 0.8, 2.0, 5.0, 10.0, 1460.0, 7.5 }.Concat(speeds).Concat(torques).ToArray();
        }
    }

    /// <summary>
    /// The rules the dialogs rest on: a bad template row, deleting the load in use, Cancel.
    /// </summary>
    public class DialogRuleTests
    {
        /// <summary>
        /// A frequency that is no option, or no number at all.
        /// </summary>
        [Theory]
        [InlineData(55.0)]
        [InlineData("fifty")]
        public void ABadTemplateRowIsListedAndNoMotorIsImported(object frequency)
        {
            // Motor A is valid and Motor B carries the bad frequency. The test expects that
            // neither motor is imported.
            var template = Xlsx.Write(new object[] { 2.0, "2.0" }, DialogTests.MotorRow("Motor A", "AC-1", "Design A", 50.0), DialogTests.MotorRow("Motor B", "AC-2", "Design A", frequency));
            using var app = AppHost.Start(environment: new Dictionary<string, string> { ["ANDROID_PICK_FILE"] = template });
            app.Call("UIReady");
            app.Send("Update.DataTab.SelectMotor");

            var output = app.Send("Update.MotorSelectionForm.Import");

            // Exactly one import error row, naming the Frequency field and Motor B.
            var error = Assert.Single(DialogTests.Rows(output, "MotorSelectionForm.ImportErrors"));
            Assert.Contains("Frequency", error.GetProperty("errorMessage").GetString());
            Assert.Equal("Motor B", error.GetProperty("motorName").GetString());
            Assert.Contains(Notifications(output), n => n.Type == "Error" && n.Message.Contains("Motor B"));
            app.Send("Update.MotorSelectionForm.ActiveTab", "2");
            // After switching to the custom motor tab, the list is empty: the valid Motor A was
            // rejected along with the bad row.
            Assert.Empty(DialogTests.Rows(app.Elements(), "MotorSelectionForm.Motors"));
            File.Delete(template);
        }

        [Fact]
        public void DeletingTheLoadInUseAsksFirstAndTellsItWillNotBeAvailable()
        {
            using var app = StartWithMotorAndPump(out _);
            app.Send("Update.DataTab.SelectLoad");
            app.Send("Update.LoadSelectionForm.CreateNew");
            DialogTests.EnterLoad(app, "Fan A", "1450");
            // Ok makes the new load the data tab's load before the library is opened again, so the
            // delete hits the load in use.
            app.Send("Update.LoadSelectionForm.Ok");
            app.Send("Update.DataTab.SelectLoad");

            app.Send("Update.LoadSelectionForm.Delete");
            // Answering No must keep the load.
            app.Send("Update.UserInteraction.No");
            Assert.Single(DialogTests.Rows(app.Elements(), "LoadSelectionForm.Loads"));
            app.Send("Update.LoadSelectionForm.Delete");
            var output = app.Send("Update.UserInteraction.Yes");

            Assert.Empty(DialogTests.Rows(output, "LoadSelectionForm.Loads"));
            // The second delete, confirmed with Yes, removes the load and warns that it can no
            // longer be selected.
            Assert.Contains(Notifications(output), n => n.Message.Contains("can no longer be selected"));
        }

        [Theory]
        [InlineData("SelectionTab.SelectAdditionalFunctions", "AdditionalFunctionsForm.StoppingMode", "PumpStop", "AdditionalFunctionsForm", "SelectionTab.ActiveFilterCount")]
        [InlineData("DataTab.SelectMotor", "MotorSelectionForm.SelectedMotors", "[\"1LE1003-1BB22-2AA4\"]", "MotorSelectionForm", "DataTab.MotorLabel")]
        public void CancelLeavesTheModelAsItWas(string open, string field, string value, string form, string result)
        {
            using var app = StartWithMotorAndPump(out var starters);
            // Takes a snapshot of the result element before the dialog is opened, for comparison
            // after Cancel.
            var before = Value(app.Elements(), result);
            app.Send("Update." + open);
            app.Send("Update." + field, value);

            var output = app.Send("Update." + form + ".Cancel");

            Assert.False(DialogTests.Opened(output, form));
            // Cancel must not push a starter list, so Starters returns null.
            Assert.Null(Starters(output));
            Assert.Equal(before, Value(app.Elements(), result));
        }
    }
}
