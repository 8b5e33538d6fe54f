/*
 * Turns a ReportModel into one HTML string and passes that string, on a pool thread, to the report
 * handler. GetReportHtmlContent creates one Page and calls Start first. It then calls a fixed run
 * of Add methods, each writing one part of the model, and calls End last, which closes the
 * document and returns the text. Each Add method works only through the Page: Section opens a
 * titled table, Row adds a labelled value, and EndSection closes the table or erases it when no
 * row was written. Notice and Chart write paragraphs and SVG outside any table, and since the Page
 * keeps the growing text and the open section's start, a Page serves one report and sections must
 * not overlap.
 */
using System.Globalization;
using System.Net;
using System.Text;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.View.ViewModel;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The report of a selection as one self-contained HTML page (inline style, the curves as
    /// inline SVG), built from the ReportModel: the header, the supply and the site, the motor,
    /// the load, the application, the selected starter with its article numbers, settings and
    /// contactors, the feeder components, the data quality and the notices. Texts are in the
    /// model's culture where the program has them, and every value is HTML-encoded (none of the
    /// model's values carries markup of its own). Running the report hands the page to the app's
    /// report handler, which writes and prints it.
    /// </summary>
    public sealed class ReportRunner : IReportRunner
    {
        /// <summary>
        /// Start puts this text into the style element as it stands, without encoding. The error
        /// and warning classes colour notices of those kinds, while info notices have no rule of
        /// their own and get only the notice style. The columns class sets the customer and author
        /// blocks side by side, and th takes 45% of each table's width.
        /// </summary>
        private const string Style =
            "body{font:12px/1.35 sans-serif;color:#222;margin:24px;}" +
            "h1{font-size:20px;margin:0 0 4px;}h2{font-size:14px;margin:18px 0 6px;padding:3px 6px;background:#e6ecf3;}" +
            "table{border-collapse:collapse;width:100%;}th,td{text-align:left;vertical-align:top;padding:2px 6px;border-bottom:1px solid #e3e3e8;}" +
            "th{width:45%;font-weight:normal;color:#555;}.columns{display:flex;gap:24px;}.columns>div{flex:1;}" +
            ".error{color:#a00;}.warning{color:#8a5a00;}.notice{margin:6px 0;white-space:pre-wrap;}.footer{margin-top:24px;color:#777;font-size:10px;}" +
            "svg{width:100%;max-width:640px;height:auto;}svg text{font:10px sans-serif;}";

        /// <summary>
        /// The colours of the curves by series id: the motor direct on line, with the soft
        /// starter, the load.
        /// </summary>
        private static readonly string[] SeriesColours = { "#1f5fa8", "#d0561b", "#2e8b3d" };

        private readonly IReportHandler reportHandler;

        public ReportRunner(IReportHandler reportHandler)
        {
            this.reportHandler = reportHandler;
        }

        /// <summary>
        /// The page is built here; the handler runs on a thread of its own, since it waits until
        /// the app has loaded the page and started the print job, which the app does on its UI
        /// thread. A handler that fails calls the error action.
        /// </summary>
        public void RunReport(ReportModel reportModel, Action errorAction)
        {
            // The page is built on the caller's thread before the task starts, so an exception
            // while building reaches the caller and not errorAction; only exceptions from the
            // handler are caught. The task is neither awaited nor returned, so RunReport returns
            // before the handler has finished.
            var content = GetReportHtmlContent(reportModel);
            Task.Run(() =>
            {
                try
                {
                    reportHandler.HandleReportContent(reportModel.ProjectName, content, reportModel, errorAction);
                }
                catch (Exception)
                {
                    // This runs on the pool thread, not on the caller's thread; with a null
                    // errorAction a failure has no effect at all.
                    errorAction?.Invoke();
                }
            });
        }

        /// <summary>
        /// The calls run in page order. Start must come first because it writes the document head,
        /// and End must come last because it closes body and html and returns the text. Each Add in
        /// between appends after the one before it, and sections left without rows vanish, so a
        /// model whose values are mostly empty still gives a complete page with fewer headings.
        /// </summary>
        public string GetReportHtmlContent(ReportModel reportModel)
        {
            var page = new Page(reportModel.Culture);
            page.Start(reportModel.ProjectName);
            AddHeader(page, reportModel);
            AddSupply(page, reportModel);
            AddMotor(page, reportModel.MotorData);
            AddLoad(page, reportModel.LoadData);
            AddApplication(page, reportModel.CalculationData, reportModel.MotorData);
            AddStarter(page, reportModel);
            AddAccessories(page, reportModel.AccessoryArticleNumbers);
            AddRecommendedSettings(page, reportModel.SoftStarterRecommendedSettings);
            AddFeederComponents(page, reportModel.FeederIECComponentArticleNumbers, reportModel.FeederULComponentOptions);
            AddDataQuality(page, reportModel.QualityMessages);
            // The footer shows the version followed by the platform in brackets, e.g. version V
            // and platform P give "V (P)".
            return page.End(reportModel.ApplicationVersion + " (" + reportModel.ApplicationPlatform + ")");
        }

        /// <summary>
        /// Writes the project table first, then a columns block that holds one block per person,
        /// customer before author, so the two tables stand side by side.
        /// </summary>
        private static void AddHeader(Page page, ReportModel m)
        {
            page.Section("Project");
            page.Row("Project name", m.ProjectName);
            page.Row("Date", m.ProjectDate);
            page.EndSection();

            // The person arrays are paired with these labels by index. Each array must list its
            // nine values in this same order and have at least nine entries; reordering one list
            // without the others puts values under the wrong labels.
            var labels = new[] { "Name", "Company", "Department", "Street", "City, post code", "Country", "Phone", "Email", "Reference no." };
            page.Block("columns");
            foreach (var (title, person) in new[]
                     {
                         ("Customer", new[] { m.CustomerName, m.CustomerCompany, m.CustomerDepartment, m.CustomerStreet, m.CustomerCityPostCode, m.CustomerCountry, m.CustomerPhone, m.CustomerEmail, m.CustomerReferenceNo }),
                         ("Author", new[] { m.AuthorName, m.AuthorCompany, m.AuthorDepartment, m.AuthorStreet, m.AuthorCityPostCode, m.AuthorCountry, m.AuthorPhone, m.AuthorEmail, m.AuthorReferenceNo })
                     })
            {
                // Each person gets a div of its own inside the columns div. When all nine values
                // are empty, EndSection erases that person's heading and table, but the empty div
                // stays and still takes its flex share.
                page.Block();
                page.Section(title);
                for (var i = 0; i < labels.Length; i++)
                {
                    page.Row(labels[i], person[i]);
                }
                page.EndSection();
                page.EndBlock();
            }
            page.EndBlock();
        }

        /// <summary>
        /// The IT network row always has Yes or No as its value, so this section is never erased,
        /// even when every other value is empty.
        /// </summary>
        private static void AddSupply(Page page, ReportModel m)
        {
            page.Section("Supply and site");
            page.Row(page.Text("Voltage_Description"), m.SupplyVoltage, m.SupplyVoltageUnit);
            page.Row(page.Text("Frequency_Description"), m.SupplyFrequency, m.SupplyFrequencyUnit);
            page.Row("IT network", m.IsITNetworkEnabled ? "Yes" : "No");
            page.Row(page.Text("Temperature_Description"), m.EnvironmentTemperature, m.EnvironmentTemperatureUnit);
            page.Row(page.Text("Altitude_Description"), m.EnvironmentSiteAltitude, m.EnvironmentSiteAltitudeUnit);
            page.EndSection();
        }

        private static void AddMotor(Page page, MotorDto motor)
        {
            // A hidden motor writes nothing, not even its error notices; a visible one drops rows
            // without a value one by one and writes its errors after the table.
            if (!motor.IsVisible)
            {
                return;
            }
            page.Section("Motor");
            page.Row(page.Text("Manufacturer_Description"), motor.Manufacturer);
            page.Row(page.Text("OrderNoColumn_Description"), motor.OrderNo);
            page.Row(page.Text("RatedPower_Description"), motor.RatedPower, motor.RatedPowerUnit);
            page.Row(page.Text("RatedCurrent_Description"), motor.RatedCurrent, motor.RatedCurrentUnit);
            page.Row(page.Text("RatedSpeed_Description"), motor.RatedSpeed, motor.RatedSpeedUnit);
            page.Row(page.Text("RatedTorque_Description"), motor.RatedTorque, motor.RatedTorqueUnit);
            page.Row(page.Text("NumberOfPoles_Description"), motor.NumberOfPoles);
            // The model's own service-factor label is used when there is one; the localized text
            // replaces it only when it is null, so an empty label is kept.
            page.Row(motor.ServiceFactorDescription ?? page.Text("MotorServiceFactor_Description"), motor.ServiceFactor);
            page.Row(page.Text("StartingCurrentFactorColumn_Description"), motor.StartingCurrentFactor);
            page.Row(page.Text("EfficiencyClassColumn_Description"), motor.EfficiencyClass);
            page.Row(page.Text("MomentOfInertiaColumn_Description"), motor.MomentOfInertia, motor.MomentOfInertiaUnit);
            page.Row(page.Text("CurveType_Description"), motor.TorqueCurveType);
            page.Row(page.Text("ModelPropertyDescription_RelativeStartingTorque"), motor.RelStartingTorque);
            page.Row(page.Text("RelativeBreakdownTorque_Description"), motor.RelBreakdownTorque);
            page.Row(page.Text("RelativeBreakdownSpeed_Description"), motor.RelBreakdownSpeed, motor.RelBreakdownSpeedUnit);
            // These labels come from the model, and when one is null Row drops the line even if a
            // value is present.
            page.Row(motor.RelPullUpTorqueDescription, motor.RelPullUpTorque);
            page.Row(motor.RelPullUpSpeedDescription, motor.RelPullUpSpeed, motor.RelPullUpSpeedUnit);
            page.EndSection();
            page.Notice(motor.ErrorNotifications, "error");
        }

        private static void AddLoad(Page page, LoadDto load)
        {
            if (!load.IsVisible)
            {
                return;
            }
            page.Section("Load");
            page.Row(load.Title, load.Type);
            page.Row(page.Text("RatedPower_Description"), load.RatedPower, load.RatedPowerUnit);
            page.Row(page.Text("RatedSpeed_Description"), load.RatedSpeed, load.RatedSpeedUnit);
            page.Row(page.Text("RatedTorque_Description"), load.RatedTorque, load.RatedTorqueUnit);
            page.Row(page.Text("LoadTorqueAtRatedSpeed_Description"), load.TorqueAtRatedSpeed, load.TorqueAtRatedSpeedUnit);
            // The unit cell joins the unit and the estimation method, e.g. unit U and method M
            // give "U M", and with no unit it shows only "M".
            page.Row(page.Text("ModelPropertyDescription_MomentOfInertiaLoad"), load.MomentOfInertia, Join(load.MomentOfInertiaUnit, load.MomentOfInertiaEstimationMethod));
            // The starting time is the one the inertia was estimated from on a load type, and the
            // one the user gave on a load class.
            if (!load.IsSimulationBasedOnLoadClass || load.IsEstimatedBasedOnStartingTime)
            {
                page.Row(load.StartingTimeDescription, load.EstimationStartingTime, Join(load.EstimationStartingTimeUnit, load.EstimationStartingTimeType));
            }
            if (load.IsSimulationBasedOnLoadClass)
            {
                page.Row(page.Text("ModelPropertyDescription_RelativeStartingCurrent"), load.RelativeStartingCurrentLimit);
            }
            page.EndSection();
            page.Notice(load.ErrorNotifications, "error");
        }

        private static void AddApplication(Page page, CalculationDataDto calculation, MotorDto motor)
        {
            // Unlike the motor and load parts, a hidden calculation still writes its errors, so a
            // failed calculation leaves a notice where the application section would have been.
            if (!calculation.IsVisible)
            {
                page.Notice(calculation.ErrorNotifications, "error");
                return;
            }
            page.Section("Application");
            page.Row("Starting mode", calculation.IsCurrentLimiting ? "Current limiting" : "Voltage ramp");
            // The load class row appears only for load-class simulations; every other
            // SimulationType skips it.
            if (calculation.SimulationType == SimulationType.BasedOnLoadClass)
            {
                page.Row(page.Text("ModelPropertyDescription_LoadClass"), calculation.LoadClass);
            }
            page.Row(page.Text("ModelPropertyDescription_RelativeStartingVoltage"), calculation.StartingVoltage, calculation.StartingVoltageUnit);
            page.Row(page.Text("ApplicationParameters_StartingTime_Description"), calculation.StartingTime, calculation.StartingTimeUnit);
            page.Row(page.Text("ApplicationParameters_RealStartingTime_Description"), calculation.RealStartingTime, calculation.RealStartingTimeUnit);
            page.Row(page.Text("ModelPropertyDescription_RelativeStartingTorque"), calculation.RelativeStartingTorque);
            page.Row(page.Text("ModelPropertyDescription_AbsoluteStartingTorque"), calculation.AbsoluteStartingTorque, calculation.AbsoluteStartingTorqueUnit);
            page.Row(page.Text("ModelPropertyDescription_RelativeStartingCurrent"), calculation.RelativeStartingCurrentLimit);
            page.Row(page.Text("ModelPropertyDescription_AbsoluteStartingCurrentLimit"), calculation.AbsoluteStartingCurrentLimit, calculation.AbsoluteStartingCurrentLimitUnit);
            page.Row("Motor current at rated speed", calculation.MotorCurrentAtRatedSpeed, calculation.MotorCurrentAtRatedSpeedUnit);
            page.EndSection();
            // The charts follow the table, each under a heading of its own. The x axis uses the
            // motor's rated-speed unit, and the y axis uses the unit of the starting torque or of
            // the current limit.
            page.Chart("Torque over speed", calculation.TorqueOverSpeedPoints, motor.RatedSpeedUnit, calculation.AbsoluteStartingTorqueUnit);
            page.Chart("Current over speed", calculation.CurrentOverSpeedPoints, motor.RatedSpeedUnit, calculation.AbsoluteStartingCurrentLimitUnit);
            page.Notice(calculation.ErrorNotifications, "error");
        }

        private static void AddStarter(Page page, ReportModel m)
        {
            var starter = m.SoftStarterReportData;
            // Errors are written before the visibility check, so they appear even when the starter
            // section is left out because the starter is hidden or the model has an error.
            page.Notice(starter.ErrorNotifications, "error");
            if (!starter.IsVisible || m.HasError)
            {
                return;
            }
            page.Section(page.Text("Softstarter_Description"));
            page.Row(page.Text("OrderNoColumn_Description"), starter.MLFB);
            page.Row(page.Text("SelectionTab_ControlSupplyVoltage_Description"), starter.ControlSupplyVoltage);
            page.Row(page.Text("Terminal_Options_Text"), starter.TerminalType);
            page.Row(page.Text("Supported_Voltages_Text"), starter.MainSupplyVoltage);
            page.Row(page.Text("RatedCurrentColumn_Description"), starter.RatedCurrent, starter.RatedCurrentUnit);
            page.Row("Overload class", starter.OverloadClass);
            page.Row("Thermal load", starter.ThermalLoadPercentage);
            page.Row(page.Text("Max_No_Starts/h_AtAnyPeriod_Text"), starter.MaximumStartsPerHour);
            page.Row(page.Text("ModelPropertyDescription_NumberOfStartsPerHour"), starter.MinimumStartsPerHour);
            page.Row(page.Text("ModelPropertyDescription_OnPeriod"), starter.OnPeriod, starter.OnPeriodUnit);
            page.Row("Stopping mode", starter.StoppingMode);
            page.Row(page.Text("RampDownTime_Description"), starter.RampDownTime);
            page.Row(page.Text("AdditionalForm_CommunicationModule_Description"), starter.CommunicationModule);
            page.Row(page.Text("HMI_Description"), starter.HMIType);
            page.Row(page.Text("Report_DisplayConnectionCable_Description"), starter.DisplayConnectionCable);
            page.Row("Safety level", starter.SafetyLevel);
            // Only functions that are switched on are listed, separated by commas; with none
            // switched on the joined text is empty and Row leaves the line out.
            page.Row("Additional functions", string.Join(", ", AdditionalFunctions(page, starter)));
            // LineContactorTitle returns null when a failsafe contactor takes the line contactor's
            // place, and Row then drops this line.
            page.Row(LineContactorTitle(page, starter), starter.RequiredLineContactor);
            // The external bypass contactor gets a row here only when the accessories carry no
            // first bypass option; the first option itself is listed among the accessories when
            // that section is shown.
            if (starter.ExternalBypassOperation && string.IsNullOrEmpty(m.AccessoryArticleNumbers.BypassContactorOption1))
            {
                page.Row(page.Text("Report_OptionalExternalBypassContactor_Description"), starter.ExternalBypassContactor);
            }
            if (starter.IsFailsafeContactorRequired)
            {
                // The failsafe starters name their failsafe contactor; the others switch off
                // through their bypass or line contactors.
                var failsafe = starter.Family == SoftStarterFamily._3RW5F.ToString() ? starter.RequiredFailsafeContactor : starter.ExternalBypassContactor;
                page.Row(page.Text("Report_RequiredFailsafeContactor_Description"), failsafe);
            }
            page.EndSection();
            // These warnings come after the table and are written even when EndSection erased it,
            // because notices are not part of the section.
            if (starter.IsWarningFor3RW30)
            {
                page.Notice(page.Text("Warning_DeviceProtectionFor3RW30"), "warning");
            }
            if (starter.Show3RW40IsolatedNetworkNotification)
            {
                page.Notice("Check the use of the soft starter in an isolated network at a supply voltage above 600 V.", "warning");
            }
            // This is an info notice; when there is no text, Notice writes nothing.
            page.Notice(starter.MinimumSupportedCurrentNotification, "info");
        }

        /// <summary>
        /// The title of the line contactor as the selection tab gives it: a reversing contactor,
        /// one that ATEX requires, or an optional one; none where the failsafe contactor stands
        /// in its place.
        /// </summary>
        private static string LineContactorTitle(Page page, SoftStarterReportDto starter)
        {
            // The checks run in order, so reversing wins over failsafe: a starter with full-speed
            // reverse and a required failsafe contactor still gets the reversing title.
            if (starter.FullSpeedReverse || starter.IsStoppingModeReverseBraking)
            {
                return page.Text("Report_RequiredReversingContactor_Description");
            }
            if (starter.IsFailsafeContactorRequired)
            {
                return null;
            }
            // The ATEX title needs the certification to be both chosen and required; if either is
            // false, the optional-line-contactor text is used.
            return page.Text(starter.ATEXCertification && starter.ATEXCertificationRequired ? "RequiredLineContactorATEX_Description" : "Report_OptionalLineContactorATEX_Description");
        }

        private static IEnumerable<string> AdditionalFunctions(Page page, SoftStarterReportDto starter)
        {
            // Every text, localized lookups included, is computed when the array is built, for
            // each entry whether it is on or off. The filter below then keeps the entries that are
            // on, in array order, and that is the order of the printed list.
            var functions = new (bool IsOn, string Text)[]
            {
                (starter.SideBySideMounting, "Side-by-side mounting"),
                (starter.HorizontalMounting, starter.HorizontalMountingDescription),
                (starter.MotorOverloadProtection, page.Text("AdditionalFunctions_WithMotorOverloadProtection_Description")),
                (starter.ThermistorMotorProtection, page.Text("AdditionalFunctions_WithThermistorMotorProtection_Description")),
                (starter.DeviceOverloadProtection, "Device overload protection"),
                (starter.MotorHeating, page.Text("AdditionalForm_MotorHeating_Description")),
                (starter.SlowSpeedMode, page.Text("Slow_Speed_Mode_Text")),
                (starter.Autoparameterization, page.Text("AdditionalForm_Autoparameterization_Description")),
                (starter.PumpCleaning, page.Text("AdditionalForm_PumpCleaning_Description")),
                (starter.AnalogOutput, page.Text("AdditionalForm_AnalogOutput_Description")),
                (starter.ConditionMonitoring, page.Text("AdditionalForm_ConditionMonitoring_Description")),
                (starter.FullSpeedReverse, starter.FullSpeedReverseDescription),
                (starter.ExternalBypassOperation, page.Text("AdditionalForm_ExternalBypassOperation_Description")),
                (starter.IntegratedDisplay, starter.IntegratedDisplayDescription),
                (starter.ExternalDisplay, page.Text("AdditionalForm_ExternalDisplay_Description")),
                (starter.IP65DoorMountingKit, starter.IP65DoorMountingKitDescription),
                (starter.ATEXCertification, starter.ATEXCertificationDescription),
                (starter.OpcUaServer, page.Text("AdditionalForm_OpcUaServer_Description")),
                (starter.WebServer, page.Text("AdditionalForm_WebServer_Description")),
                (starter.TorqueControl, page.Text("AdditionalForm_TorqueControl_Description")),
                (starter.BreakawayTorque, page.Text("AdditionalForm_BreakawayTorque_Description")),
                (starter.SoftTorque, page.Text("AdditionalForm_SoftTorque_Description")),
                (starter.AlternativeStoppingFunction, page.Text("AdditionalForm_AlternativeStoppingFunction_Description"))
            };
            // Filtering is lazy and runs only when the caller enumerates the result, here inside
            // string.Join.
            return functions.Where(f => f.IsOn).Select(f => f.Text);
        }

        private static void AddAccessories(Page page, AccessoryMLFBDto accessories)
        {
            // A hidden accessory list writes nothing; otherwise rows without an article number
            // drop out one by one.
            if (!accessories.IsVisible)
            {
                return;
            }
            page.Section("Accessories");
            page.Row(page.Text("AdditionalForm_CommunicationModule_Description"), accessories.CommunicationModuleMLFB);
            page.Row(page.Text("Report_ComConnectionCable_Description"), accessories.ComConnectionCableMLFB);
            page.Row(page.Text("AdditionalForm_ExternalDisplay_Description"), accessories.ExternalDisplayMLFB);
            // The label comes from the model and already includes the cable length; a null label
            // drops the row.
            page.Row(accessories.ExternalDisplayConnectionCableDescriptionWithLength, accessories.ExternalDisplayConnectionCableMLFB);
            page.Row(page.Text("AdditionalForm_IntegratedDisplay_Description"), accessories.IntegratedDisplayMLFB);
            page.Row(page.Text("Report_DisplayConnectionCable_Description"), accessories.IntegratedDisplayConnectionCableMLFB);
            page.Row(page.Text("AdditionalForm_IP65DoorMountingKit_Description"), accessories.IP65DoorMountingKitMLFB);
            page.Row("Hinged lid", accessories.HingedLidMLFB);
            page.Row(page.Text("AdditionalForm_AdditionalFan_Description"), accessories.AdditionalFanMLFB);
            page.Row(page.Text("Report_PushInLugsForWallMounting_Description"), accessories.PushInLugsForWallMountingMLFB);
            page.Row(page.Text("Report_BrakingContractorQ91_Description"), accessories.Q91BrakingContactorMLFB);
            page.Row(page.Text("Report_BrakingContractorQ92_Description"), accessories.Q92BrakingContactorMLFB);
            page.Row(page.Text("Report_BrakingContractorQ93_Description"), accessories.Q91BrakingContactorMLFBOption2);
            page.Row("Bypass contactor, option 1", accessories.BypassContactorOption1);
            page.Row("Bypass contactor, option 2", accessories.BypassContactorOption2);
            page.EndSection();
        }

        private static void AddRecommendedSettings(Page page, RecommendedSettingsDto settings)
        {
            if (!settings.IsVisible)
            {
                return;
            }
            page.Section("Recommended settings");
            // These values are passed without a unit argument, so any unit has to be part of the
            // model's text already.
            page.Row(page.Text("ModelPropertyDescription_RelativeStartingVoltage"), settings.StartingVoltage);
            page.Row(page.Text("ModelPropertyDescription_RelativeStartingTorque"), settings.StartingTorque);
            page.Row("Limiting torque", settings.LimitingTorque);
            page.Row(page.Text("ApplicationParameters_StartingTime_Description"), settings.StartingTime);
            page.Row(page.Text("ModelPropertyDescription_RelativeStartingCurrent"), settings.RelativeStartingCurrent);
            page.Row("Rated operational current", settings.RatedOperationalCurrent);
            page.Row("Overload class", settings.OverloadClass);
            page.EndSection();
        }

        /// <summary>
        /// The IEC components of the chosen coordination type, or the UL options of the chosen
        /// SCCR; neither when none is chosen.
        /// </summary>
        private static void AddFeederComponents(Page page, FeederIECComponentDto iec, FeederULComponentDto ul)
        {
            // The two checks are independent, so the IEC and UL sections can both appear, one
            // after the other. A visible part with an empty coordination type or SCCR writes
            // nothing, not even its notices.
            if (iec.IsVisible && !string.IsNullOrEmpty(iec.CoordinationType))
            {
                page.Section("Feeder components (IEC), coordination type " + iec.CoordinationType);
                page.Row("Motor starter protector", iec.MotorStarterProtectorMLFB);
                page.Row("Motor starter protector, Iq", iec.IqMotorStarterProtector);
                page.Row("Semiconductor fuse", iec.SemiconductorFuseMLFB);
                page.Row("Line protection fuse", iec.LineProtectionFuseMLFB);
                page.Row("All-range fuse", iec.AllRangeFuseMLFB);
                page.Row("Fuses, Iq", iec.IqAllFuse);
                page.EndSection();
                // The disclaimer is written even when the table above was erased for having no
                // rows.
                page.Notice(iec.MotorStarterProtector3rv3vaDisclaimer, "info");
            }
            if (ul.IsVisible && !string.IsNullOrEmpty(ul.SCCRType))
            {
                page.Section("Feeder components (UL), " + ul.SCCRType);
                if (ul.NotApplicable)
                {
                    // An empty label, as opposed to a null one, passes Row's check, so this row
                    // appears with an empty header cell.
                    page.Row("", page.Text("NotApplicable_Description"));
                }
                // Each option travels with its circuit-breaker flag, and the loop index gives the
                // 1-based number filled into the localized format, e.g. the third entry is
                // formatted with 3.
                var options = new[] { (ul.Option1, ul.IsOption1CircuitBreaker), (ul.Option2, ul.IsOption2CircuitBreaker), (ul.Option3, ul.IsOption3CircuitBreaker), (ul.Option4, ul.IsOption4CircuitBreaker) };
                for (var i = 0; i < options.Length; i++)
                {
                    var option = options[i].Item1;
                    // The suffix goes only on a non-empty option that is flagged as a circuit
                    // breaker. An empty option stays empty and Row drops it, so with only options
                    // 1 and 3 set, the page shows 1 and 3 without renumbering.
                    page.Row(string.Format(page.Text("Report_FeederMainComponentsOption_Description"), i + 1), string.IsNullOrEmpty(option) || !options[i].Item2 ? option : option + " (circuit breaker)");
                }
                page.EndSection();
                if (ul.ContactTechnicalAssistance)
                {
                    page.Notice(page.Text("Report_ContactTechnical_Notice"), "info");
                }
            }
        }

        private static void AddDataQuality(Page page, DataQualityMessageDto quality)
        {
            if (!quality.IsVisible)
            {
                return;
            }
            // Heading is used instead of Section because no rows follow, so this heading stays
            // even when all four messages are empty.
            page.Heading("Data quality");
            page.Notice(quality.Total, "info");
            page.Notice(quality.Motor, "info");
            page.Notice(quality.Load, "info");
            page.Notice(quality.Inertia, "info");
        }

        /// <summary>
        /// The non-empty parts, space-separated.
        /// </summary>
        private static string Join(params string[] parts)
        {
            // For example ("kg", null, "", "est.") gives "kg est."; when every part is empty the
            // result is an empty string, which Row treats as no unit.
            return string.Join(" ", parts.Where(p => !string.IsNullOrEmpty(p)));
        }

        /// <summary>
        /// The page being written, in the report's culture.
        /// </summary>
        private sealed class Page
        {
            /// <summary>
            /// The axes start Margin in from the edges of the SVG viewBox, which leaves a plot area
            /// 552 wide (640 − 2·44) and 212 high (300 − 2·44).
            /// </summary>
            private const double ChartWidth = 640;
            private const double ChartHeight = 300;
            private const double Margin = 44;

            /// <summary>
            /// Everything is appended here, and EndSection rewinds the builder's Length to erase a
            /// section that has no rows.
            /// </summary>
            private readonly StringBuilder html = new StringBuilder();
            private readonly CultureInfo culture;
            /// <summary>
            /// These two fields hold where the open section began in html and how many rows it has
            /// so far. Section resets both, so calling Section again before EndSection loses the
            /// earlier start, and only the newest section can be erased.
            /// </summary>
            private int sectionStart;
            private int sectionRows;

            public Page(CultureInfo culture)
            {
                this.culture = culture;
            }

            /// <summary>
            /// The program's text in the report's language.
            /// </summary>
            public string Text(string key)
            {
                return LocalizationHelper.GetString(key, culture);
            }

            public void Start(string projectName)
            {
                // A null culture, or the invariant culture whose Name is empty, gives lang "en";
                // otherwise the culture name, e.g. "de-DE", is used as it stands.
                var language = culture == null || string.IsNullOrEmpty(culture.Name) ? "en" : culture.Name;
                // The h1 is fixed English text, and the title falls back to that same text only
                // when the project name is null or empty.
                html.Append("<!DOCTYPE html><html lang=\"").Append(Encode(language)).Append("\"><head><meta charset=\"utf-8\"><title>")
                    .Append(Encode(string.IsNullOrEmpty(projectName) ? "Soft starter selection" : projectName))
                    .Append("</title><style>").Append(Style).Append("</style></head><body><h1>Soft starter selection</h1>");
            }

            public string End(string version)
            {
                html.Append("<div class=\"footer\">").Append(Encode(version)).Append("</div></body></html>");
                return html.ToString();
            }

            public void Heading(string title)
            {
                html.Append("<h2>").Append(Encode(title)).Append("</h2>");
            }

            public void Section(string title)
            {
                // The position is taken before the heading is written, so a rewind removes the h2
                // and the table tag together.
                sectionStart = html.Length;
                sectionRows = 0;
                Heading(title);
                html.Append("<table>");
            }

            /// <summary>
            /// A section without a row is left out.
            /// </summary>
            public void EndSection()
            {
                // Truncating the builder drops the h2 and the open table tag, so, for example, a
                // Motor section whose values are all empty leaves no trace in the page.
                if (sectionRows == 0)
                {
                    html.Length = sectionStart;
                    return;
                }
                html.Append("</table>");
            }

            public void Block(string cssClass = null)
            {
                // With no class given this writes a plain div; otherwise the class name is
                // inserted as passed.
                html.Append(cssClass == null ? "<div>" : "<div class=\"" + cssClass + "\">");
            }

            public void EndBlock()
            {
                html.Append("</div>");
            }

            /// <summary>
            /// A value the model doesn't hold (null or empty), or one without a title, is left out.
            /// </summary>
            public void Row(string label, string value, string unit = null)
            {
                // Only rows actually written are counted, so EndSection treats a section as empty
                // when every value was null or empty or every label was null.
                if (string.IsNullOrEmpty(value) || label == null)
                {
                    return;
                }
                sectionRows++;
                html.Append("<tr><th>").Append(Encode(label)).Append("</th><td>").Append(Encode(value));
                if (!string.IsNullOrEmpty(unit))
                {
                    // The unit follows the value after one space, e.g. "400" and "V" give "400 V".
                    html.Append(' ').Append(Encode(unit));
                }
                html.Append("</td></tr>");
            }

            public void Notice(string text, string kind)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    // The kind becomes a second class next to notice, and that class picks the
                    // error or warning colour from Style.
                    html.Append("<p class=\"notice ").Append(kind).Append("\">").Append(Encode(text)).Append("</p>");
                }
            }

            /// <summary>
            /// The curves as lines over the speed, in the colours of their series, with the
            /// marked points and their values. Points that aren't finite numbers are left out.
            /// </summary>
            public void Chart(string title, IReadOnlyCollection<ChartSeriePoint> points, string xUnit, string yUnit)
            {
                // Infinite and NaN points are removed before the scale is worked out, so one NaN
                // cannot spoil the maximum. When no point is left, neither a heading nor an SVG is
                // written.
                var drawn = (points ?? Array.Empty<ChartSeriePoint>())
                    .Where(p => double.IsFinite(p.XValue) && double.IsFinite(p.YValue)).ToList();
                if (drawn.Count == 0)
                {
                    return;
                }
                // Both maxima are floored at 1 so the scale never divides by zero; for example,
                // all-zero currents give maxY 1 and the curve lies on the x axis.
                var maxX = Math.Max(drawn.Max(p => p.XValue), 1);
                var maxY = Math.Max(drawn.Max(p => p.YValue), 1);
                // Maps speed to pixels: with maxX 1500, x 750 lands at 44 + 0.5·552 = 320.
                double X(double x) => Margin + x / maxX * (ChartWidth - 2 * Margin);
                // SVG y grows downward, so the value is flipped: y equal to maxY gives 44 at the
                // top, y equal to 0 gives 256 on the axis, and negative values are clamped to the
                // axis.
                double Y(double y) => ChartHeight - Margin - Math.Max(y, 0) / maxY * (ChartHeight - 2 * Margin);

                Heading(title);
                // The path draws both axes as one L shape. Coordinates are formatted invariantly
                // because SVG needs a dot as decimal mark, while the max labels go through Number
                // and use the report culture.
                html.Append(FormattableString.Invariant($"<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 {ChartWidth} {ChartHeight}\">"))
                    .Append(FormattableString.Invariant($"<path d=\"M{Margin} {Margin}V{ChartHeight - Margin}H{ChartWidth - Margin}\" fill=\"none\" stroke=\"#444\"/>"))
                    .Append(FormattableString.Invariant($"<text x=\"{Margin}\" y=\"{Margin - 8}\">{Encode(yUnit)} (max. {Encode(Number(maxY))})</text>"))
                    .Append(FormattableString.Invariant($"<text x=\"{ChartWidth - Margin}\" y=\"{ChartHeight - Margin + 16}\" text-anchor=\"end\">{Encode(xUnit)} (max. {Encode(Number(maxX))})</text>"));
                var legend = 0;
                // Series come in the order in which their ids first appear, and the polyline joins
                // the points of a series in their input order.
                foreach (var series in drawn.GroupBy(p => p.SerieId))
                {
                    // Ids 1, 2 and 3 take the first, second and third colour; id 4 wraps to the
                    // first, and id 0 takes the third, since (0 − 1 + 3) % 3 = 2.
                    var colour = SeriesColours[(series.Key - 1 + SeriesColours.Length) % SeriesColours.Length];
                    html.Append("<polyline fill=\"none\" stroke-width=\"2\" stroke=\"").Append(colour).Append("\" points=\"")
                        .Append(string.Join(" ", series.Select(p => FormattableString.Invariant($"{X(p.XValue):0.#},{Y(p.YValue):0.#}"))))
                        .Append("\"/>");
                    // A point with ShowValue set but no Value text still gets its marker circle,
                    // just without a label.
                    foreach (var point in series.Where(p => p.ShowMarker || p.ShowValue))
                    {
                        html.Append(FormattableString.Invariant($"<circle cx=\"{X(point.XValue):0.#}\" cy=\"{Y(point.YValue):0.#}\" r=\"3\" fill=\"{colour}\"/>"));
                        if (point.ShowValue && !string.IsNullOrEmpty(point.Value))
                        {
                            html.Append(FormattableString.Invariant($"<text x=\"{X(point.XValue) + 5:0.#}\" y=\"{Y(point.YValue) - 5:0.#}\">{Encode(point.Value)}</text>"));
                        }
                    }
                    // Legend entries run along the bottom, 200 apart, at x 54, 254 and 454 for the
                    // first three series; each name is taken from the series' first point.
                    html.Append(FormattableString.Invariant($"<text x=\"{Margin + 10 + legend++ * 200}\" y=\"{ChartHeight - 8}\" fill=\"{colour}\">{Encode(series.First().SerieName)}</text>"));
                }
                html.Append("</svg>");
            }

            private string Number(double value)
            {
                // The value is rounded to one decimal and written with the culture's decimal mark,
                // e.g. 12.34 gives "12.3" invariantly and "12,3" in a culture that uses a comma; a
                // null culture falls back to the current culture.
                return Math.Round(value, 1).ToString(culture);
            }

            /// <summary>
            /// Line breaks of the model's texts (error lists, contactor options) are kept.
            /// </summary>
            private static string Encode(string text)
            {
                // The text is encoded first and the line breaks are swapped afterwards, so the
                // inserted br tags stay markup while a "<" in the text becomes "&lt;". CRLF is
                // replaced before LF so that each CRLF yields one br and leaves no stray carriage
                // return. Null becomes an empty string.
                return WebUtility.HtmlEncode(text ?? "").Replace("\r\n", "<br>").Replace("\n", "<br>");
            }
        }
    }
}
