/*
 * Tests drive a host program through text messages: Send posts an "Update.Tab.Member" change and
 * returns the output lines, Call runs a named function and returns its JSON result, and Element
 * reads an element's current state. Each test starts its own program with a motor and pump already
 * entered. It picks a starter by model from the listed rows, then changes options or report fields
 * and checks the pushed article numbers, the order list, the "android:" lines and the report HTML.
 * StarterId and Options are static so other test classes can share them.
 */
using RALRANOR_3RW.Model;
using Xunit;
using static Ralranor.Tests.EngineTests;
using static Ralranor.Tests.ReportTests;

namespace Ralranor.Tests
{
    /// <summary>
    /// The chosen starter, the order list and the report as the page drives them through the host
    /// program. The 7.5 kW motor on a pump lists the 3RW5524 among others.
    /// </summary>
    public class ReportTests
    {
        [Fact]
        public void AChosenStarterAndItsOptionsGiveTheArticleNumbersFeederComponentsAndContactors()
        {
            // Each test gets a fresh program, which is disposed at the end of the test, so no
            // selection or order list carries over between tests.
            using var app = StartWithMotorAndPump(out _);

            // Starter ids change after every filter, so the id is looked up from the current rows
            // right before it is sent.
            var output = app.Send("Update.SelectionTab.SelectedStarterId", StarterId(app, "3RW5524"));
            Assert.Equal("3RW5524-1HA14", Pushed(output, "SelectionTab.FinalMLFB"));
            // The contactor of the article numbers comes from the report model of the selection.
            Assert.Contains(("Optional line contactor", "3RT2036"), Options(output, "SelectionTab.ArticleNumbers_new"));
            Assert.Contains(("Contactor", "3RT2036"), Options(output, "SelectionTab.ContactorsListDetails"));
            Assert.Contains(("motorStarterProtectorMLFB", "3RV2031-4VA10"), Options(output, "SelectionTab.FeederComponentsCoordinationType1Details"));

            // The option changes build on each other: each later article number still carries the
            // changes made before it, and only one part differs at each step.
            Assert.Equal("3RW5524-1HA04", Pushed(app.Send("Update.SelectionTab.ControlSupplyVoltage", "AC_DC_24V"), "SelectionTab.FinalMLFB"));
            Assert.Equal("3RW5524-3HA04", Pushed(app.Send("Update.SelectionTab.TerminalsType", "SpringLoaded"), "SelectionTab.FinalMLFB"));
            output = app.Send("Update.SelectionTab.MainSupplyVoltage", "AC 200 - 600 V");
            Assert.Equal("3RW5524-3HA05", Pushed(output, "SelectionTab.FinalMLFB"));
            Assert.Contains(("Softstarter", "3RW5524-3HA05"), Options(output, "SelectionTab.ArticleNumbers_new"));
        }

        [Fact]
        public void AnAccessoryPickedInTheArticleListIsTheArticleNumberToOrder()
        {
            using var app = StartWithMotorAndPump(out _);
            // The additional-functions form is opened, filled in and confirmed with Ok before the
            // starter is picked, so the accessory is part of that starter's article list.
            app.Send("Update.SelectionTab.SelectAdditionalFunctions");
            app.Send("Update.AdditionalFunctionsForm.ExternalDisplay", "true");
            app.Send("Update.AdditionalFunctionsForm.DisplayConnectionCable", "Round1");
            app.Send("Update.AdditionalFunctionsForm.Ok");
            app.Send("Update.SelectionTab.SelectedStarterId", StarterId(app, "3RW5224"));

            // The value sent is the key of an entry in the article list, not an article number,
            // and picking it makes that accessory's number the FinalMLFB.
            var output = app.Send("Update.SelectionTab.ArticleNumber_old", "ExternalDisplayConnectionCableMLFB");
            Assert.Equal("3UF7937-0BA00-0", Pushed(output, "SelectionTab.FinalMLFB"));
        }

        [Fact]
        public void TheOrderListOpensTheShopOfEachQueuedArticleNumber()
        {
            using var app = StartWithMotorAndPump(out _);
            // The number is read from the element's state, because no update has been sent yet
            // that would push it.
            var mlfb = app.Element("SelectionTab.FinalMLFB").GetProperty("value").GetString();

            Assert.True(app.Call("AddToOrderList", mlfb).GetBoolean());
            // Adding a number that is already queued returns false, so the list holds each number
            // once.
            Assert.False(app.Call("AddToOrderList", mlfb).GetBoolean());
            Assert.True(app.Call("AddToOrderList", "3RT2026").GetBoolean());
            Assert.True(app.Call("RemoveFromOrderList", "3RT2026").GetBoolean());

            // After the removal only the starter's number is queued, so Order must give exactly
            // one "android:" line, a view intent whose address ends with that number.
            var intent = Assert.Single(app.Send("Update.SelectionTab.Order"), line => line.StartsWith("android:"));
            Assert.StartsWith("android: intent android.intent.action.VIEW https://", intent);
            Assert.Contains("/en/", intent);
            Assert.EndsWith("/" + mlfb, intent);
        }

        [Fact]
        public void TheHeaderTheLanguageAndTheFeederStandardGoIntoThePreview()
        {
            using var app = StartWithMotorAndPump(out _);
            // The angle brackets, ampersand and umlauts entered here must come out as HTML
            // entities in the report.
            app.Send("Update.ReportTab.ProjectName", "Pump station <North>");
            app.Send("Update.ReportTab.CustomerCompany", "Müller & Söhne");
            app.Send("Update.ReportTab.ProjectDate", "2024-02-03");
            // A known language raises no notification; compare the unknown language in the next
            // test.
            Assert.DoesNotContain(AppHost.Pushes(app.Send("Update.ReportTab.ReportLanguage", "de")), p => p.Id == "Engine.Notifications");
            app.Send("Update.ReportTab.CoordinationType", "Type2");

            var report = app.Call("GetReportContent").GetString();
            Assert.StartsWith("<!DOCTYPE html><html lang=\"de\">", report);
            Assert.Contains("Pump station &lt;North&gt;", report);
            Assert.Contains("M&#252;ller &amp; S&#246;hne", report);
            Assert.Contains("2024", report);
            Assert.Contains("Feeder components (IEC), coordination type 2", report);

            // UL switches IEC off.
            Assert.Equal("None", Pushed(app.Send("Update.ReportTab.SCCRType", "High"), "ReportTab.CoordinationType"));
            // The report is fetched again because its content follows the latest SCCR choice.
            report = app.Call("GetReportContent").GetString();
            Assert.Contains("Feeder components (UL), High SCCR", report);
            Assert.DoesNotContain("(IEC)", report);

            // "None" for IEC, which is off already, leaves UL as it is.
            app.Send("Update.ReportTab.CoordinationType", "None");
            // Only the IEC heading is controlled by CoordinationType, so the UL line must still be
            // there.
            Assert.Contains("Feeder components (UL), High SCCR", app.Call("GetReportContent").GetString());
        }

        [Fact]
        public void TheGeneratedReportIsWrittenToTheCacheAndPrintedOnceItsLanguageIsOnTheDevice()
        {
            using var app = StartWithMotorAndPump(out _);
            app.Send("Update.ReportTab.ProjectName", "Pumps");

            // With an unknown language the error names the language, and GenerateReport then
            // prints nothing.
            var output = app.Send("Update.ReportTab.ReportLanguage", "xx-Nope");
            Assert.Contains(Notifications(output), n => n.Type == "Error" && n.Message.Contains("language"));
            Assert.DoesNotContain(app.Send("Update.ReportTab.GenerateReport"), line => line.StartsWith("android:"));

            app.Send("Update.ReportTab.ReportLanguage", "en");
            var print = Assert.Single(app.Send("Update.ReportTab.GenerateReport"), line => line.StartsWith("android:"));
            // The print job is named from the project name, an 8-digit and a 4-digit number and
            // the report suffix, with A4 paper, followed by the file path.
            Assert.Matches(@"^android: print Pumps_\d{8}_\d{4}_RALRANOR_Report \(ISO_A4\): ", print);
            // Adding 3 skips the "): " separator, which leaves only the path.
            var file = print.Substring(print.IndexOf("): ", StringComparison.Ordinal) + 3);
            Assert.StartsWith(Path.Combine(app.Storage, "external"), file);
            // The printed file must match the preview text exactly.
            Assert.Equal(app.Call("GetReportContent").GetString(), File.ReadAllText(file));

            // A template that can't be written is told, and nothing is printed.
            File.Delete(file);
            // A directory with the same path as the file makes the next write fail.
            Directory.CreateDirectory(file);
            output = app.Send("Update.ReportTab.GenerateReport");
            Assert.Contains(Notifications(output), n => n.Message == NotificationMessage.CanNotRunReport.Message);
            Assert.DoesNotContain(output, line => line.StartsWith("android:"));
        }

        /// <summary>
        /// The id of the listed starter of that model; ids are new after every filter.
        /// </summary>
        internal static string StarterId(AppHost app, string model)
        {
            // First throws if no listed row has this model, which fails the test at the lookup.
            return app.Element("SelectionTab.Starters").GetProperty("rows").EnumerateArray().First(s => s.GetProperty("mlfb").GetString() == model).GetProperty("id").GetString();
        }

        /// <summary>
        /// The pushed options of an element as (key, text).
        /// </summary>
        internal static IEnumerable<(string, string)> Options(IEnumerable<string> output, string id)
        {
            return Pushed(output, id, "options").Value.EnumerateArray().Select(o => (o.GetProperty("key").GetString(), o.GetProperty("value").GetString()));
        }
    }

    /// <summary>
    /// The rules the report and the order list rest on.
    /// </summary>
    public class ReportRuleTests
    {
        [Fact]
        public void TheReportHoldsTheValuesEntered()
        {
            using var app = StartWithMotorAndPump(out _);
            app.Send("Update.DataTab.Temperature", "50");
            app.Send("Update.GraphTab.IsCurrentLimiting", "false");
            app.Send("Update.GraphTab.StartingVoltage", "40");
            app.Send("Update.SelectionTab.StartingProfileEnabled", "true");
            app.Send("Update.SelectionTab.MinimumStartsPerHour", "12");
            app.Send("Update.SelectionTab.SelectedStarterId", StarterId(app, "3RW5524"));
            app.Send("Update.SelectionTab.MainSupplyVoltage", "AC 200 - 600 V");

            var report = app.Call("GetReportContent").GetString();
            Assert.Contains("<th>Ambient temperature</th><td>50 &#176;C</td>", report);
            Assert.Contains("<th>Relative starting voltage</th><td>40 %</td>", report);
            Assert.Contains("<th>Starts per hour</th><td>12</td>", report);
            // Only the main supply was changed from the default here, so the number ends in 15
            // where the default ends in 14.
            Assert.Contains("<th>Article number</th><td>3RW5524-1HA15</td>", report);
            Assert.Contains("<th>Optional line contactor</th><td>3RT2036</td>", report);
            // Splitting on "<svg" gives one more piece than there are matches, so this asserts
            // exactly two charts in the report.
            Assert.Equal(2, report.Split("<svg").Length - 1);
        }

        [Theory]
        [InlineData("SelectedStarterId", null)]
        [InlineData("ControlSupplyVoltage", "AC_DC_24V")]
        [InlineData("TerminalsType", "SpringLoaded")]
        [InlineData("MainSupplyVoltage", "AC 200 - 600 V")]
        public void TheOrderListEmptiesWhenTheStarterOrAnOptionChanges(string member, string value)
        {
            using var app = StartWithMotorAndPump(out _);
            app.Send("Update.SelectionTab.SelectedStarterId", StarterId(app, "3RW5524"));
            Assert.True(app.Call("AddToOrderList", "3RW5524-1HA14").GetBoolean());

            // For the null case, the id of another listed model is sent in place of a value.
            app.Send("Update.SelectionTab." + member, value ?? StarterId(app, "3RW5515"));

            // No "android:" line on Order means the order list is empty after the change.
            Assert.DoesNotContain(app.Send("Update.SelectionTab.Order"), line => line.StartsWith("android:"));
        }
    }
}
