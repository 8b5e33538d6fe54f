/*
 * Connects the soft-starter selection view to a SoftStarterFilterer. It turns the user's inputs
 * into filter values, runs the filter over the starters from the repository, and fills the view
 * with the input limits, the suggested starters, the selected starter's option lists, its article
 * numbers and its feeder and contactor details. UpdateView is the central pass: it filters, raises
 * notifications, rebuilds suggestedStarters (view id to model starter) and then restores the
 * selection. GetReportModel fills the lineContactor and bypassContactor lists and their titles,
 * and the desktop and details article lists read them back. Article numbers queued through
 * AddToOrderList are ordered on mobile platforms, and the queue is cleared whenever the starter or
 * one of its options changes.
 */
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Presenter.Commands;
using RALRANOR_3RW.Presenter.Events;
using RALRANOR_3RW.Presenter.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using RALRANOR_3RW.View.ViewModel;


namespace RALRANOR_3RW.Presenter
{
    /// <summary>
    /// Implements IVisitablePresenter. AcceptVisitor refreshes the suggestions before handing the
    /// filterer to a visitor; AcceptVisitorForReportModel hands it over as it is.
    /// </summary>
    public class SelectionTabPresenter : PresenterBase, IVisitablePresenter
    {
        /// <summary>
        /// Source of the full starter list. InvokeFilter queries it only while baseStarterList is
        /// null or empty.
        /// </summary>
        private readonly Data.ISoftStarterRepository starterRepo;
        /// <summary>
        /// Maps each ViewSoftStarter.Id shown in the view to the model starter behind it.
        /// PopulateSuggestedStarterList rebuilds it, and selection, the curve and GetStarterInfo
        /// look ids up in it, so an id from an older list may be missing.
        /// </summary>
        private readonly Dictionary<string, Model.SoftStarter> suggestedStarters;
        private readonly ViewAbstraction.ISelectionTabControl view;
        /// <summary>
        /// Holds the filter inputs, the filtered starters, the selected starter and the
        /// notifications that this presenter raises and clears.
        /// </summary>
        private readonly Model.SoftStarterFilterer filterer;
        private readonly Core.IApplicationController applicationController;
        private readonly IApplicationSettings applicationSettings;
        private readonly Model.IMLFBCalculator mlfbCalculator;
        /// <summary>
        /// When true, each value change runs ApplyAdditionalMaximizationFilter after UpdateView.
        /// The flag is also passed into every SelectAdditionalFunctionsCommandData.
        /// </summary>
        private readonly bool shouldValidateAddFunc;
        /// <summary>
        /// Article numbers queued for a mobile order. Being a HashSet, a repeated number is stored
        /// once. It is cleared on starter selection and on every option change.
        /// </summary>
        private HashSet<string> orderList;
        private readonly ILineContactorRepository repoLineContactor;
        private readonly IFeederComponentRepository repoFeederComponent;
        /// <summary>
        /// Each constant serves as a key in the article-number dictionaries and is compared with
        /// view.ArticleNumber_old in SelectFinalMLFBforOrder, so the keys and that comparison have
        /// to stay in step.
        /// </summary>
        private const string SoftStarterId = "Softstarter";
        private const string CommunicationModule = "CommunicationModule";
        private const string HMI = "HMI";
        private const string AdditionalFanMLFB = "AdditionalFanMLFB";
        private const string ComConnectionCableMLFB = "ComConnectionCableMLFB";
        private const string ExternalDisplayConnectionCableMLFB = "ExternalDisplayConnectionCableMLFB";
        private const string IP65DoorMountingKitMLFB = "IP65DoorMountingKitMLFB";
        private const string PushInLugsForWallMountingMLFB = "PushInLugsForWallMountingMLFB";
        /// <summary>
        /// Cache of the repository list, reused by every filter pass; see InvokeFilter.
        /// </summary>
        private List<Model.SoftStarter> baseStarterList;
        /// <summary>
        /// Written by AddAdditionalDetailsForContactors while GetContactorsDetails builds its
        /// dictionary, and read straight afterwards as the second argument to
        /// UpdateContactorsListDetails.
        /// </summary>
        private bool isContactorMandatory;
        /// <summary>
        /// Overwritten by every GetFeederComponentsCoordinationTypeDetails call, so the Type1 and
        /// Type2 updates each pass the flag computed from their own repository result.
        /// </summary>
        private bool isCoordinationTypeEnabled;
        /// <summary>
        /// Raised after each filter pass in UpdateView, before notifications are raised.
        /// </summary>
        public event EventHandler FilterHappened;
        /// <summary>
        /// Raised when the user selects a starter and when the starters title is clicked.
        /// </summary>
        public event EventHandler SelectionChanged;
        /// <summary>
        /// These strings are keys in both the desktop and the details lists, so an MLFB entry and
        /// its description share one key.
        /// </summary>
        private readonly string Q91BrakingContactorOption1 = "Q91 BrakingContactor Option1";
        private readonly string Q92BrakingContactorOption1 = "Q92 BrakingContactor Option1";
        private readonly string Q93BrakingContactorOption2 = "Q93 BrakingContactor Option2";
        /// <summary>
        /// Key prefix for line contactor entries. GetLineContactorString replaces it with localized
        /// text, and the last value stays when the next call returns an empty string.
        /// </summary>
        private string lineContactorTitle = "LineContactor";
        private string bypassContactorTitle = "BypassContactor";
        /// <summary>
        /// Contactor article numbers parsed from the last report model. Each Get...Contactors call
        /// replaces its list with a new one, so the lists are never null. Until GetReportModel
        /// runs, they are empty and no contactor entries appear.
        /// </summary>
        private List<string> lineContactor = new List<string>();
        private List<string> bypassContactor = new List<string>();
        /// <summary>
        /// Chooses which of the two lists the Extract methods append to.
        /// </summary>
        private enum ContactorType
        {
            LineContactor,
            BypassContactor
        }
        /// <summary>
        /// Resolves the repositories and the calculator and subscribes to
        /// AdditionalFunctionsSelected before InitView. InitView already runs a full UpdateView, so
        /// every dependency must be in place by then.
        /// </summary>
        public SelectionTabPresenter(ViewAbstraction.ISelectionTabControl view, Model.SoftStarterFilterer filterer, Core.IDependencyContainer container, IApplicationSettings settings
            , bool shouldValidateAddFuncChanges = false)
        {
            this.view = view;
            view.Presenter = this;
            this.filterer = filterer;
            shouldValidateAddFunc = shouldValidateAddFuncChanges;

            suggestedStarters = new Dictionary<string, Model.SoftStarter>();

            this.starterRepo = container.GetInstance<Data.ISoftStarterRepository>();
            this.applicationController = container.GetInstance<IApplicationController>();
            this.applicationSettings = settings;
            this.mlfbCalculator = container.GetInstance<Model.IMLFBCalculator>();
            repoLineContactor = container.GetInstance<ILineContactorRepository>();
            repoFeederComponent = container.GetInstance<IFeederComponentRepository>();
            orderList = new HashSet<string>();
            // No unsubscribe happens in this class. The handler runs for every published
            // AdditionalFunctionsSelected, including those published by ResetAdditionalFunctions
            // in this same presenter.
            EventAggregator.Instance.Subscribe<AdditionalFunctionsSelected>(HandleAdditionalFunctionsSelection);

            InitView();
        }
        /// <summary>
        /// Sets up units, text box callbacks, empty inputs and limits, draws the fixed curve, then
        /// runs the first UpdateView. The loading indicator is turned off only after that pass
        /// finishes.
        /// </summary>
        private void InitView()
        {
            view.InsertUnitIntoRatedCurrentHeader("A");


            SetTextBoxProperties();

            // An empty string means nothing has been entered yet.
            // PopulateStartCharacteristicsFields keeps this text while the filterer value is NaN.
            view.MinimumStartsPerHour = "";
            view.MinimumStartsPerHourLowerLimit = filterer.GetLowerLimit<double>(s => s.MinimumStartsPerHour);
            view.MinimumStartsPerHourUpperLimit = filterer.GetUpperLimit<double>(s => s.MinimumStartsPerHour);

            view.OnPeriodLowerLimit= filterer.GetLowerLimit<double>(s => s.OnPeriod);
            view.OnPeriodUpperLimit = filterer.GetUpperLimit<double>(s => s.OnPeriod);
            view.OnPeriod = ""; 

            // Draws the curve shape once at start-up. HandleSoftStartCycleCurve later clears it
            // and redraws it only when a listed starter is selected.
            GenerateSoftStartCycleCurveData();

            UpdateView();
            view.LoadingElement = false;
           
        }
        /// <summary>
        /// Registers each text box with the sign and scale the filterer reports for that field,
        /// plus the presenter method the view calls when the value changes.
        /// </summary>
        private void SetTextBoxProperties()
        {
            view.SetTextBoxProperties(v => v.MinimumStartsPerHour,
                                      filterer.GetSign(f => f.MinimumStartsPerHour),
                                      filterer.GetScale(f => f.MinimumStartsPerHour),
                                      MinimumStartsPerHourValueChanged);

            view.SetTextBoxProperties(v => v.OnPeriod,
                filterer.GetSign(f => f.OnPeriod),
                filterer.GetScale(f => f.OnPeriod),
                OnPeriodValueChanged);

        }
        /// <summary>
        /// Full refresh. It pushes the input limits, filters, raises and then clears notifications,
        /// applies filterer.Modify, and then rebuilds the list, the input fields and the selection.
        /// That last step is skipped while the filterer is auto-adjusting the relative starting
        /// current.
        /// </summary>
        public void UpdateView()
        {
            view.MinimumStartsPerHourLowerLimit = filterer.GetLowerLimit<double>(s => s.MinimumStartsPerHour);
            view.MinimumStartsPerHourUpperLimit = filterer.GetUpperLimit<double>(s => s.MinimumStartsPerHour);

            view.OnPeriodLowerLimit = filterer.GetLowerLimit<double>(s => s.OnPeriod);
            view.OnPeriodUpperLimit = filterer.GetUpperLimit<double>(s => s.OnPeriod);



            // Notifications are raised before clearNotifications, so each one reaches listeners
            // once per pass and is not raised again by the next UpdateView.
            InvokeFilter();
            FilterHappened?.Invoke(this, new EventArgs());
            RaiseNotifyEvent(filterer);
            filterer.clearNotifications();

            filterer.Modify();
            // While this flag is set, the view keeps its previous list, selection, sub-headers and
            // filter count.
            if (!filterer.IsAdjustingRelStartingCurrent)
            {
                PopulateSuggestedStarterList();
                PopulateStartCharacteristicsFields();
                SetSelectedStarter();
                
                // The sub-headers show the safety level, and the counter shows how many additional
                // functions differ from their defaults according to CountModifiedItems.
                view.UpdateSubHeaders(filterer.AdditionalFunctions.SafetyLevel.ToString());
                view.ActiveFilterCount(filterer.AdditionalFunctions.CountModifiedItems().ToString());

            }
        }
        /// <summary>
        /// Both the series and the labels are cleared first. The curve is redrawn only when the
        /// selected id is non-empty and present in the current suggestions. An id left over from an
        /// earlier list disables the curve instead.
        /// </summary>
        private void HandleSoftStartCycleCurve()
        {
            view.ClearSoftStartCycleCurve();
            view.ClearSoftStartCycleCurveLabels();

            if (string.IsNullOrEmpty(view.SelectedStarterId) || !suggestedStarters.ContainsKey(view.SelectedStarterId))
            {
                view.DisableSoftStartCycleCurve();
                return;
            }

            view.EnableSoftStartCycleCurve();
            GenerateSoftStartCycleCurveData();
            GenerateSoftStartCycleCurveLabels();
        }

        /// <summary>
        /// A fixed, normalized cycle with x in phase units and y from 0 to 1. The start ramps from
        /// 0 to 1 at x=1, the operational phase stays at 1 until x=2, the stop ramps back to 0 at
        /// x=3, and the off phase stays at 0 until x=4. A second start begins there and reaches 0.5
        /// at x=4.5. Adjacent series share their end points, so the segments join.
        /// </summary>
        private void GenerateSoftStartCycleCurveData()
        {
            view.AddDataPointToFirstStartingPhaseSeriesSoftStartCycle(0d, 0d, true);
            view.AddDataPointToFirstStartingPhaseSeriesSoftStartCycle(1d, 1d, true);

            view.AddDataPointToOperationalPhaseSeriesSoftStartCycle(1d, 1d, true);
            view.AddDataPointToOperationalPhaseSeriesSoftStartCycle(2d, 1d, true);

            view.AddDataPointToStoppingPhaseSeriesSoftStartCycle(2d, 1d, true);
            view.AddDataPointToStoppingPhaseSeriesSoftStartCycle(3d, 0d, true);

            view.AddDataPointToOffPhaseSeriesSoftStartCycle(3d, 0d, true);
            view.AddDataPointToOffPhaseSeriesSoftStartCycle(4d, 0d, true);

            // The on-period series runs along the x axis from 0 to 3, which covers the start,
            // operational and stopping phases.
            view.AddDataPointToOnPeriodPhaseSeriesSoftStartCycle(0d, 0d, false);
            view.AddDataPointToOnPeriodPhaseSeriesSoftStartCycle(3d, 0d, false);

            view.AddDataPointToSecondStartingPhaseSeriesSoftStartCycle(4d, 0d, true);
            view.AddDataPointToSecondStartingPhaseSeriesSoftStartCycle(4.5, 0.5, false);
        }
        /// <summary>
        /// Only four phases get labels, each the filterer's scaled value as text. The on-period and
        /// second-start series have none.
        /// </summary>
        private void GenerateSoftStartCycleCurveLabels()
        {
            view.SetSoftStartCycleStartingPhaseLabel(filterer.GetScaledValueAsString(f => f.RampUpTime));
            view.SetSoftStartCycleOperationalPhaseLabel(filterer.GetScaledValueAsString(f => f.OperationalTime));
            view.SetSoftStartCycleStoppingPhaseLabel(filterer.GetScaledValueAsString(f => f.RampDownTime));
            view.SetSoftStartCycleOffPhaseLabel(filterer.GetScaledValueAsString(f => f.OffTime));
        }
        /// <summary>
        /// Each filtered starter is wrapped in a ViewSoftStarter. Its Id becomes the key for the
        /// model starter. Dictionary.Add throws if two starters produce the same Id.
        /// </summary>
        private void PopulateSuggestedStarterList()
        {
            suggestedStarters.Clear();
            List<ViewSoftStarter> sList = new List<ViewSoftStarter>();

            foreach (var starter in filterer.FilteredSoftStarters)
            {
                ViewSoftStarter viewSoftStarter = ViewSoftStarter.Create(starter);
                suggestedStarters.Add(viewSoftStarter.Id, starter);
                sList.Add(viewSoftStarter);
            }

            view.SetList(sList);
        }
        /// <summary>
        /// The enabled flag drives both the checkbox state and whether the start-characteristic
        /// inputs can be edited.
        /// </summary>
        private void PopulateStartCharacteristicsFields()
        {
            view.StartingProfileEnabled = filterer.IsMinimumStartsPerHourEnabled;

            if (filterer.IsMinimumStartsPerHourEnabled)
            {
                view.EnableStartCharacteristicFields();
            }
            else
            {
                view.DisableStartCharacteristicFields();
            }

            // A NaN in the filterer leaves the view's current text unchanged. Any other value
            // replaces the text with the culture-formatted number.
            view.MinimumStartsPerHour = double.IsNaN(filterer.MinimumStartsPerHour) ? view.MinimumStartsPerHour : filterer.MinimumStartsPerHour.ToStringCultureSpecific();
            view.OnPeriod = double.IsNaN(filterer.OnPeriod) ? view.OnPeriod : filterer.OnPeriod.ToStringCultureSpecific();
        }
        /// <summary>
        /// With no suggestions, the view's selected id is left alone, but the option fields are
        /// still refreshed from filterer.SelectedSoftStarter. When the selected starter matches no
        /// listed entry, DefaultIfEmpty yields "" and the view shows no selection.
        /// </summary>
        private void SetSelectedStarter()
        {
            if (suggestedStarters.Any())
            {
                if (filterer.SelectedSoftStarter == null)
                {
                    //Selects no Starter
                    view.SelectedStarterId = "";
                }
                else
                {
                    // Matching uses SoftStarter.Equals. The selected starter is the result of
                    // Clone in SoftStarterSelectionChanged, so whether it is found here depends on
                    // how Equals compares the two objects.
                    view.SelectedStarterId = suggestedStarters.Where(s => s.Value.Equals(filterer.SelectedSoftStarter)).Select(s => s.Key).DefaultIfEmpty("").First();
                }
            }
            UpdateSelectedSoftStarterFields();
        }
        /// <summary>
        /// Fills every option and detail list for the selected starter, sets FinalMLFB and enables
        /// ordering. Without a selection, each option list gets a single empty entry, FinalMLFB is
        /// cleared and ordering is disabled.
        /// </summary>
        private void UpdateSelectedSoftStarterFields()
        {
            if (filterer.SelectedSoftStarter != null)
            {
                view.UpdateControlSupplyVoltageOptions(filterer.SelectedSoftStarter.GetControlSupplyVoltageOptions());
                view.UpdateTypeOfTerminalsOptions(filterer.SelectedSoftStarter.GetTypeOfTerminalsOptions());
                view.UpdateMainSupplyVoltageOptions(filterer.SelectedSoftStarter.GetAvailableVoltageRanges());

                // The mobile list is built before the desktop list, so both read the same
                // contactor lists and titles left by the last GetReportModel.
                view.UpdateArticleNumbersOptions_old(GetMLFBListOptionsMobile(filterer.SelectedSoftStarter));
                view.UpdateArticleNumbersOptions_new(GetMLFBListOptionsDesktop(filterer.SelectedSoftStarter));
                view.UpdateArticleNumbersOptionDetails_new(GetMLFBListOptionsDetails(filterer.SelectedSoftStarter));
                // C# evaluates arguments left to right, so each Get call updates
                // isCoordinationTypeEnabled or isContactorMandatory before that flag is read as
                // the next argument.
                view.UpdateFeederComponentsCoordinationType1Details(GetFeederComponentsCoordinationTypeDetails(filterer.SelectedSoftStarter, Model.CoordinationType.Type1), isCoordinationTypeEnabled);
                view.UpdateFeederComponentsCoordinationType2Details(GetFeederComponentsCoordinationTypeDetails(filterer.SelectedSoftStarter, Model.CoordinationType.Type2), isCoordinationTypeEnabled);
                view.UpdateContactorsListDetails(GetContactorsDetails(filterer.SelectedSoftStarter), isContactorMandatory);

                view.SetMaxCurrentValue(filterer.MaxCurrentLimitOfSelectedSoftStarter);
                view.IsSelectedSoftStarterInsideDeltaElement = filterer.SelectedSoftStarter.IsInsideDelta;

                // ArticleNumber_old is set to the starter's own key, which matches FinalMLFB
                // holding the exact starter MLFB. This is what SelectFinalMLFBforOrder returns for
                // that key.
                view.ControlSupplyVoltage = filterer.SelectedSoftStarter.ControlSupplyVoltage.ToString();
                view.FinalMLFB = mlfbCalculator.CalculateExactMLFB(filterer.SelectedSoftStarter);
                view.TerminalsType = filterer.SelectedSoftStarter.Terminals.ToString();
                view.MainSupplyVoltage = filterer.SelectedSoftStarter.VoltageConfiguration.ToString(null);
                view.ArticleNumber_old = SoftStarterId;

                view.EnableOrder();
            }
            else
            {
                // In this branch, the details, feeder and contactor lists keep whatever they last
                // showed.
                view.UpdateControlSupplyVoltageOptions(new Dictionary<String, String> { { "", "" } });
                view.UpdateTypeOfTerminalsOptions(new Dictionary<String, String> { { "", "" } });
                view.UpdateMainSupplyVoltageOptions(new Dictionary<String, String> { { "", "" } });
                view.UpdateArticleNumbersOptions_old(new Dictionary<String, String> { { "", "" } });
                view.UpdateArticleNumbersOptions_new(new Dictionary<String, String> { { "", "" } });

                view.FinalMLFB = "";
                view.DisableOrder();
            }
        }
        /// <summary>
        /// The repository returns the IEC components for one coordination type as a positional
        /// array. Entries 0 to 5 map in order to the six keys below, so a non-null result needs at
        /// least six entries. A null result gives an empty dictionary and disables the section. An
        /// array of only empty strings gives the keys but still disables it.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> GetFeederComponentsCoordinationTypeDetails(Model.SoftStarter selectedSoftStarter, Model.CoordinationType coordinationType)
        {
            var feederComponentsCoordinationTypeDetails = new Dictionary<string, string>();
            var coordinationTypeDetails = repoFeederComponent.GetIECComponents(selectedSoftStarter, coordinationType);
            isCoordinationTypeEnabled = coordinationTypeDetails != null && !coordinationTypeDetails.All(string.IsNullOrEmpty);
            if (coordinationTypeDetails != null)
            {
                feederComponentsCoordinationTypeDetails.Add("motorStarterProtectorIq", coordinationTypeDetails[0]);
                feederComponentsCoordinationTypeDetails.Add("fuseIq", coordinationTypeDetails[1]);
                feederComponentsCoordinationTypeDetails.Add("motorStarterProtectorMLFB", coordinationTypeDetails[2]);
                feederComponentsCoordinationTypeDetails.Add("semiconductorFuseMLFB", coordinationTypeDetails[3]);
                feederComponentsCoordinationTypeDetails.Add("lineProtectionFuseMLFB", coordinationTypeDetails[4]);
                feederComponentsCoordinationTypeDetails.Add("allRangeFuseMLFB", coordinationTypeDetails[5]);
            }

            return feederComponentsCoordinationTypeDetails;

        }
        /// <summary>
        /// The bypass or failsafe entries are added first and the line entries second, all into one
        /// dictionary. Their key sets do not overlap, so Add does not collide. As a side effect,
        /// isContactorMandatory is set.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> GetContactorsDetails(Model.SoftStarter selectedSoftStarter)
        {
            var contactorsDetails = new Dictionary<string, string>();
            BypassOrFailsafeContactorString(selectedSoftStarter, ref contactorsDetails);
            RequiredLineContactorString(selectedSoftStarter, ref contactorsDetails);
            return contactorsDetails;
        }

        /// <summary>
        /// Builds the mobile list. Each value is a localized description and the MLFB, joined by
        /// three spaces. The starter entry is always first, and each accessory appears only when
        /// the calculator returned a non-empty MLFB for it.
        /// </summary>
        public Dictionary<string, string> GetMLFBListOptionsMobile(Model.SoftStarter starter)
        {
            var softStarterMLFB = mlfbCalculator.CalculateExactMLFB(starter);
            var accessoryMLFBs = mlfbCalculator.CalculateAccessoryMLFB(starter); ;

            Dictionary<string, string> finalMLFBList = new Dictionary<string, string>();
            finalMLFBList.Add(SoftStarterId, LocalizationHelper.GetString("Softstarter_Description") + "   " + softStarterMLFB);

            if (!string.IsNullOrEmpty(accessoryMLFBs.CommunicationModuleMLFB))
            {
                finalMLFBList.Add(CommunicationModule, LocalizationHelper.GetString("AdditionalForm_CommunicationModule_Description") + "   " + accessoryMLFBs.CommunicationModuleMLFB);
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.ExternalDisplayMLFB))
            {
                // The HMI type is read from filterer.SelectedSoftStarter, not from the starter
                // parameter. A starter with an external display therefore needs a non-null
                // selection here.
                var hmiString = filterer.SelectedSoftStarter.AdditionalFunctions.HMIType == Model.HMIType.Standard
                    ? LocalizationHelper.GetString("HMIType.Standard_Description")
                    : LocalizationHelper.GetString("HMIType.HighFeature_Description");
                finalMLFBList.Add(HMI, LocalizationHelper.GetString("HMI_Description") + "  " + hmiString + "   " + accessoryMLFBs.ExternalDisplayMLFB);
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.AdditionalFanMLFB))
            {
                finalMLFBList.Add(AdditionalFanMLFB, LocalizationHelper.GetString("AdditionalForm_AdditionalFan_Description") + "   " + accessoryMLFBs.AdditionalFanMLFB);
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.ComConnectionCableMLFB))
            {
                finalMLFBList.Add(ComConnectionCableMLFB, LocalizationHelper.GetString("Report_ComConnectionCable_Description") + "   " + accessoryMLFBs.ComConnectionCableMLFB);
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.IP65DoorMountingKitMLFB))
            {
                finalMLFBList.Add(IP65DoorMountingKitMLFB, LocalizationHelper.GetString("AdditionalForm_IP65DoorMountingKit_Description") + "   " + accessoryMLFBs.IP65DoorMountingKitMLFB);
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.ExternalDisplayConnectionCableMLFB))
            {
                finalMLFBList.Add(ExternalDisplayConnectionCableMLFB, LocalizationHelper.GetString("Report_DisplayConnectionCable_Description") + "   " + accessoryMLFBs.ExternalDisplayConnectionCableMLFB);
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.PushInLugsForWallMountingMLFB))
            {
                finalMLFBList.Add(PushInLugsForWallMountingMLFB, LocalizationHelper.GetString("Report_PushInLugsForWallMounting_Description") + "   " + accessoryMLFBs.PushInLugsForWallMountingMLFB);
            }
            return finalMLFBList;
        }


        /// <summary>
        /// Fills the line and bypass contactor lists and titles from report data. The desktop and
        /// details lists show contactors only from the latest call.
        /// </summary>
        public void GetReportModel(ReportModel reportModel)
        {
           
            GetContactorMLFB(reportModel);

        }
        public void GetContactorMLFB(ReportModel reportModel)
        {
            GetLineContactors(reportModel);
            GetExternalBypassContactors(reportModel);
           
        }

        /// <summary>
        /// Always starts a new list, so an empty contactor string clears earlier entries. Text
        /// mentioning inside-delta or the infeed without "3RA" goes to the inside-delta parser; IEC
        /// or ISO text is split on '/'; anything else is split on spaces. The first test wins when
        /// both match.
        /// </summary>
        private void GetLineContactors(ReportModel reportModel)
        {
            string ContactorString = GetLineContactorString(reportModel);
            lineContactor = new List<string>();

            if (!string.IsNullOrEmpty(ContactorString))
            {
                if ((ContactorString.Contains("inside-delta", StringComparison.OrdinalIgnoreCase) || ContactorString.Contains("in the infeed", StringComparison.OrdinalIgnoreCase))
                    && !ContactorString.Contains("3RA", StringComparison.OrdinalIgnoreCase))
                {
                    ExtractInsideDeltaContactorString(ContactorType.LineContactor, ContactorString);

                }
                else if (ContactorString.Contains("IEC", StringComparison.OrdinalIgnoreCase) || ContactorString.Contains("ISO", StringComparison.OrdinalIgnoreCase))
                {
                    ExtractFailSafeContactorString(ContactorType.LineContactor, ContactorString);

                }
                else
                {
                    ExtractOtherContactorString(ContactorType.LineContactor, ContactorString);

                }

            }
        }
        /// <summary>
        /// Same dispatch as the line contactors, except that text containing "3RA" still goes to
        /// the inside-delta parser.
        /// </summary>
        private void GetExternalBypassContactors(ReportModel reportModel)
        {
            string ContactorString = GetExternalBypassContactorString(reportModel);
            bypassContactor = new List<string>();

            if (!string.IsNullOrEmpty(ContactorString))
            {
                if (ContactorString.Contains("inside-delta", StringComparison.OrdinalIgnoreCase) || ContactorString.Contains("in the infeed", StringComparison.OrdinalIgnoreCase))
                {
                    ExtractInsideDeltaContactorString(ContactorType.BypassContactor, ContactorString);

                }
                else if (ContactorString.Contains("IEC", StringComparison.OrdinalIgnoreCase) || ContactorString.Contains("ISO", StringComparison.OrdinalIgnoreCase))
                {
                    ExtractFailSafeContactorString(ContactorType.BypassContactor,ContactorString);

                }
                else
                {
                    ExtractOtherContactorString(ContactorType.BypassContactor,ContactorString);

                }

            }
        }
        /// <summary>
        /// A token is kept when it starts with "3R" or "3T" after trimming, case-insensitive, but
        /// it is stored untrimmed. For a line contactor containing "2 x", the text is split on
        /// spaces: "2 x 3RTA in the infeed" keeps only "3RTA". Otherwise the text is split into
        /// lines, and the empty pieces between "\r" and "\n" fail the prefix test.
        /// </summary>
        private void ExtractInsideDeltaContactorString(ContactorType contactorType, string contactorString)
        {
            if (contactorType == ContactorType.LineContactor)
            {
                if (contactorString.Contains("2 x".Trim()))
                {


                    foreach (var item in contactorString.Split(' '))
                    {
                        if (item.Trim().StartsWith("3R", StringComparison.OrdinalIgnoreCase) || item.Trim().StartsWith("3T", StringComparison.OrdinalIgnoreCase))
                        {
                            lineContactor.Add(item);

                        }

                    }
                }
                else
                {
                    foreach (var item in contactorString.Split('\r', '\n'))
                    {
                        if (item.Trim().StartsWith("3R", StringComparison.OrdinalIgnoreCase) || item.Trim().StartsWith("3T", StringComparison.OrdinalIgnoreCase))
                        {
                            lineContactor.Add(item);

                        }

                    }
                }

            }
            else
            {
                foreach (var item in contactorString.Split('\r', '\n'))
                {
                    if (item.Trim().StartsWith("3R", StringComparison.OrdinalIgnoreCase) || item.Trim().StartsWith("3T", StringComparison.OrdinalIgnoreCase))
                    {
                        bypassContactor.Add(item);

                    }

                }
            }
        }
        /// <summary>
        /// Split on '/'. Segments keep their surrounding spaces, so "IEC text / 3RTA / 3RTB" stores
        /// " 3RTA " and " 3RTB ". The prefix test trims, but the stored value does not.
        /// </summary>
        private void ExtractFailSafeContactorString(ContactorType contactorType, string contactorString)
        {
            if (contactorType == ContactorType.LineContactor)
            {

                foreach (var item in contactorString.Split('/'))
                {
                    if (item.Trim().StartsWith("3R", StringComparison.OrdinalIgnoreCase) || item.Trim().StartsWith("3T", StringComparison.OrdinalIgnoreCase))
                    {
                        lineContactor.Add(item);

                    }

                }
            }
            else
            {
                foreach (var item in contactorString.Split('/'))
                {
                    if (item.Trim().StartsWith("3R", StringComparison.OrdinalIgnoreCase) || item.Trim().StartsWith("3T", StringComparison.OrdinalIgnoreCase))
                    {
                        bypassContactor.Add(item);

                    }

                }
            }
        }
        /// <summary>
        /// Split on spaces and '\n' only. A token at the end of a "\r\n" line keeps its trailing
        /// '\r' in the stored value.
        /// </summary>
        private void ExtractOtherContactorString(ContactorType contactorType, string contactorString)
        {
            if (contactorType == ContactorType.LineContactor)
            {

                foreach (var item in contactorString.Split(' ', '\n'))
                {
                    if (item.Trim().StartsWith("3R", StringComparison.OrdinalIgnoreCase) || item.Trim().StartsWith("3T", StringComparison.OrdinalIgnoreCase))
                    {
                        lineContactor.Add(item);

                    }

                }
            }
            else
            {
                foreach (var item in contactorString.Split(' ', '\n'))
                {
                    if (item.Trim().StartsWith("3R", StringComparison.OrdinalIgnoreCase) || item.Trim().StartsWith("3T", StringComparison.OrdinalIgnoreCase))
                    {
                        bypassContactor.Add(item);

                    }

                }
            }
        }
        /// <summary>
        /// Picks the line contactor text and sets its title, in priority order. Reversing
        /// (full-speed reverse or reverse braking) comes first. Next is ATEX, when certification is
        /// both set and required and no failsafe contactor is needed. Otherwise, with no failsafe
        /// contactor and a non-empty RequiredLineContactor, the optional title is used. Anything
        /// else returns "" and keeps the old title. For example, with ATEX required and a failsafe
        /// contactor needed, the ATEX branch falls through, and the final check, which also
        /// requires no failsafe contactor, returns "".
        /// </summary>
        private string GetLineContactorString(ReportModel reportModel)
        {
            if (reportModel.SoftStarterReportData.FullSpeedReverse ||
        reportModel.SoftStarterReportData.IsStoppingModeReverseBraking)
            {
                lineContactorTitle = LocalizationHelper.GetString("Report_RequiredReversingContactor_Description");
                return reportModel.SoftStarterReportData.RequiredLineContactor;

            }
            

            else if (reportModel.SoftStarterReportData.ATEXCertification)
            {
                if (reportModel.SoftStarterReportData.ATEXCertificationRequired)
                {
                    if (!reportModel.SoftStarterReportData.IsFailsafeContactorRequired)
                    {
                        lineContactorTitle = LocalizationHelper.GetString("RequiredLineContactorATEX_Description");
                        return reportModel.SoftStarterReportData.RequiredLineContactor;
                    }

                }


            }

            if (!reportModel.SoftStarterReportData.IsFailsafeContactorRequired)
            {
                // Equals is called on RequiredLineContactor itself, so it must not be null when
                // this line is reached.
                if (!reportModel.SoftStarterReportData.RequiredLineContactor.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    lineContactorTitle = LocalizationHelper.GetString("Report_OptionalLineContactorATEX_Description");
                    return reportModel.SoftStarterReportData.RequiredLineContactor;
                }

            }

            return string.Empty;
        }
        /// <summary>
        /// An external bypass with no BypassContactorOption1 article returns
        /// ExternalBypassContactor under the optional title. Otherwise a failsafe contactor is
        /// needed for any result. 3RW5F takes RequiredFailsafeContactor and every other family
        /// takes ExternalBypassContactor, both under the failsafe title. The family is matched by
        /// comparing the report's string with the enum name, ignoring case.
        /// </summary>
        private string GetExternalBypassContactorString(ReportModel reportModel)
        {
            if (reportModel.SoftStarterReportData.ExternalBypassOperation)
            {
                if (string.IsNullOrEmpty(reportModel.AccessoryArticleNumbers.BypassContactorOption1))
                {
                    bypassContactorTitle = LocalizationHelper.GetString("Report_OptionalExternalBypassContactor_Description");
                    return reportModel.SoftStarterReportData.ExternalBypassContactor;
                }
            }

            if (!reportModel.SoftStarterReportData.IsFailsafeContactorRequired)
            {
                return string.Empty;
            }

            if (reportModel.SoftStarterReportData.Family.Equals(Model.SoftStarterFamily._3RW5F.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                bypassContactorTitle = LocalizationHelper.GetString("Report_RequiredFailsafeContactor_Description");
                return reportModel.SoftStarterReportData.RequiredFailsafeContactor;
            }
            else
            {
                bypassContactorTitle = LocalizationHelper.GetString("Report_RequiredFailsafeContactor_Description");
                return reportModel.SoftStarterReportData.ExternalBypassContactor;
            }

            




        }


        /// <summary>
        /// Builds the desktop list. Values are raw MLFBs under the same keys as the details list,
        /// in this order: the starter, the accessories, the braking contactors, then the line and
        /// bypass contactors from the last GetReportModel.
        /// </summary>
        public Dictionary<string, string> GetMLFBListOptionsDesktop(Model.SoftStarter starter)
        {
            var softStarterMLFB = mlfbCalculator.CalculateExactMLFB(starter);

            var accessoryMLFBs = mlfbCalculator.CalculateAccessoryMLFB(starter); ;

            Dictionary<string, string> finalMLFBList = new Dictionary<string, string>();
            finalMLFBList.Add(SoftStarterId, softStarterMLFB);

            AddCommunicationModuleMlfb(accessoryMLFBs, finalMLFBList);

            AddExternalDisplayMlfb(accessoryMLFBs, finalMLFBList);

            AddAdditionalFanMlfb(accessoryMLFBs, finalMLFBList);

            AddComConnectionCableMlfb(accessoryMLFBs, finalMLFBList);

            AddIp65DoorMountingKitMlfb(accessoryMLFBs, finalMLFBList);

            AddExternalDisplayConnectionCableMlfb(accessoryMLFBs, finalMLFBList);

            AddPushInLugsForWallMountingMlfb(accessoryMLFBs, finalMLFBList);

            AddQ91BrakingContactorMlfbOption1(accessoryMLFBs, finalMLFBList);

            AddQ92BrakingContactorMlfbOption1(accessoryMLFBs, finalMLFBList);

            AddQ91BrakingContactorMlfbOption2(accessoryMLFBs, finalMLFBList);

            AddLineContactorDetails(finalMLFBList, starter);
            AddByPassContactorDetails(finalMLFBList);
          
            return finalMLFBList;

        }

        /// <summary>
        /// One contactor uses the bare title as its key. Several contactors get "title 1", "title
        /// 2" and so on from the 0-based index plus one. An empty value is skipped, but it still
        /// uses up its number.
        /// </summary>
        private void AddByPassContactorDetails(Dictionary<string, string> finalMLFBList)
        {
            if (bypassContactor == null || bypassContactor.Count == 0)
            {
                return;
            }

            var cList = bypassContactor.Select((value, i) => new { i, value });


            foreach (var c in cList)
            {
                if (!string.IsNullOrEmpty(c.value))
                {
                    finalMLFBList.Add(bypassContactor.Count == 1 ? bypassContactorTitle : bypassContactorTitle + " " + (c.i + 1), c.value);
                }
            }

        }

        /// <summary>
        /// Uses the same key numbering as the bypass list. For an inside-delta starter that is
        /// reversing, the localized "in the infeed" text is appended to each value.
        /// </summary>
        private void AddLineContactorDetails(Dictionary<string, string> finalMLFBList, Model.SoftStarter starter)
        {


            if (lineContactor == null || lineContactor.Count == 0)
            {
                return;
            }

            var cList = lineContactor.Select((value, i) => new { i, value });

            foreach (var c in cList)
            {
                if (!string.IsNullOrEmpty(c.value))
                {
                    if (starter.IsInsideDelta && GetIsReverseRelated(starter))
                    {
                        finalMLFBList.Add(lineContactor.Count == 1 ? lineContactorTitle : lineContactorTitle + " " + (c.i + 1), c.value + " " + LocalizationHelper.GetString("Contactor_InTheInfeed_Description"));

                    }
                    else
                    {
                        finalMLFBList.Add(lineContactor.Count == 1 ? lineContactorTitle : lineContactorTitle + " " + (c.i + 1), c.value);

                    }

                }
                   
            }

        }

        /// <summary>
        /// Each braking-contactor helper adds its entry only when the calculator returned a
        /// non-empty MLFB. The helpers read instance key fields, which is why they are not static.
        /// </summary>
        private void AddQ92BrakingContactorMlfbOption1(Model.AccessoryMLFBResult accessoryMLFBs, Dictionary<string, string> finalMLFBList)
        {
            if (!string.IsNullOrEmpty(accessoryMLFBs.Q92BrakingContactorMLFBOption1))
            {
                finalMLFBList.Add(Q92BrakingContactorOption1, accessoryMLFBs.Q92BrakingContactorMLFBOption1);
            }
        }

        private void AddQ91BrakingContactorMlfbOption2(Model.AccessoryMLFBResult accessoryMLFBs, Dictionary<string, string> finalMLFBList)
        {
            if (!string.IsNullOrEmpty(accessoryMLFBs.Q91BrakingContactorMLFBOption2))
            {
                // The Option2 MLFB is stored under the Q93 key, matching the key the details list
                // uses for it.
                finalMLFBList.Add(Q93BrakingContactorOption2, accessoryMLFBs.Q91BrakingContactorMLFBOption2);
            }
        }

        private void AddQ91BrakingContactorMlfbOption1(Model.AccessoryMLFBResult accessoryMLFBs, Dictionary<string, string> finalMLFBList)
        {
            if (!string.IsNullOrEmpty(accessoryMLFBs.Q91BrakingContactorMLFBOption1))
            {
                finalMLFBList.Add(Q91BrakingContactorOption1, accessoryMLFBs.Q91BrakingContactorMLFBOption1);
            }
        }

        /// <summary>
        /// The static helpers use the same guard: an empty or null MLFB adds nothing.
        /// </summary>
        private static void AddPushInLugsForWallMountingMlfb(Model.AccessoryMLFBResult accessoryMLFBs, Dictionary<string, string> finalMLFBList)
        {
            if (!string.IsNullOrEmpty(accessoryMLFBs.PushInLugsForWallMountingMLFB))
            {
                finalMLFBList.Add(PushInLugsForWallMountingMLFB, accessoryMLFBs.PushInLugsForWallMountingMLFB);
            }
        }

        private static void AddExternalDisplayConnectionCableMlfb(Model.AccessoryMLFBResult accessoryMLFBs, Dictionary<string, string> finalMLFBList)
        {
            if (!string.IsNullOrEmpty(accessoryMLFBs.ExternalDisplayConnectionCableMLFB))
            {
                finalMLFBList.Add(ExternalDisplayConnectionCableMLFB, accessoryMLFBs.ExternalDisplayConnectionCableMLFB);
            }
        }

        private static void AddIp65DoorMountingKitMlfb(Model.AccessoryMLFBResult accessoryMLFBs, Dictionary<string, string> finalMLFBList)
        {
            if (!string.IsNullOrEmpty(accessoryMLFBs.IP65DoorMountingKitMLFB))
            {
                finalMLFBList.Add(IP65DoorMountingKitMLFB, accessoryMLFBs.IP65DoorMountingKitMLFB);
            }
        }

        private static void AddComConnectionCableMlfb(Model.AccessoryMLFBResult accessoryMLFBs, Dictionary<string, string> finalMLFBList)
        {
            if (!string.IsNullOrEmpty(accessoryMLFBs.ComConnectionCableMLFB))
            {
                finalMLFBList.Add(ComConnectionCableMLFB, accessoryMLFBs.ComConnectionCableMLFB);
            }
        }

        private static void AddAdditionalFanMlfb(Model.AccessoryMLFBResult accessoryMLFBs, Dictionary<string, string> finalMLFBList)
        {
            if (!string.IsNullOrEmpty(accessoryMLFBs.AdditionalFanMLFB))
            {
                finalMLFBList.Add(AdditionalFanMLFB, accessoryMLFBs.AdditionalFanMLFB);
            }
        }

        private static void AddExternalDisplayMlfb(Model.AccessoryMLFBResult accessoryMLFBs, Dictionary<string, string> finalMLFBList)
        {
            if (!string.IsNullOrEmpty(accessoryMLFBs.ExternalDisplayMLFB))
            {
                finalMLFBList.Add(HMI, accessoryMLFBs.ExternalDisplayMLFB);
            }
        }

        private static void AddCommunicationModuleMlfb(Model.AccessoryMLFBResult accessoryMLFBs, Dictionary<string, string> finalMLFBList)
        {
            if (!string.IsNullOrEmpty(accessoryMLFBs.CommunicationModuleMLFB))
            {
                finalMLFBList.Add(CommunicationModule, accessoryMLFBs.CommunicationModuleMLFB);
            }
        }

        /// <summary>
        /// Same keys and conditions as the desktop list, with localized descriptions as values so
        /// the view can pair each article number with its text by key. No starter MLFB is
        /// calculated because none is shown.
        /// </summary>
        public Dictionary<string, string> GetMLFBListOptionsDetails(Model.SoftStarter starter)
        {
            var accessoryMLFBs = mlfbCalculator.CalculateAccessoryMLFB(starter); ;


            Dictionary<string, string> finalMLFBList = new Dictionary<string, string>();

            finalMLFBList.Add(SoftStarterId, LocalizationHelper.GetString("Softstarter_Description"));
            if (!string.IsNullOrEmpty(accessoryMLFBs.CommunicationModuleMLFB))
            {
                finalMLFBList.Add(CommunicationModule, LocalizationHelper.GetString("AdditionalForm_CommunicationModule_Description"));
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.ExternalDisplayMLFB))
            {
                var hmiString = filterer.SelectedSoftStarter.AdditionalFunctions.HMIType == Model.HMIType.Standard
                    ? LocalizationHelper.GetString("HMIType.Standard_Description")
                    : LocalizationHelper.GetString("HMIType.HighFeature_Description");
                finalMLFBList.Add(HMI, LocalizationHelper.GetString("HMI_Description") + "  "+ hmiString);
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.AdditionalFanMLFB))
            {
                finalMLFBList.Add(AdditionalFanMLFB, LocalizationHelper.GetString("AdditionalForm_AdditionalFan_Description"));
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.ComConnectionCableMLFB))
            {
                finalMLFBList.Add(ComConnectionCableMLFB, LocalizationHelper.GetString("Report_ComConnectionCable_Description"));
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.IP65DoorMountingKitMLFB))
            {
                finalMLFBList.Add(IP65DoorMountingKitMLFB, LocalizationHelper.GetString("AdditionalForm_IP65DoorMountingKit_Description"));
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.ExternalDisplayConnectionCableMLFB))
            {
                finalMLFBList.Add(ExternalDisplayConnectionCableMLFB, LocalizationHelper.GetString("Report_DisplayConnectionCable_Description"));
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.PushInLugsForWallMountingMLFB))
            {
                finalMLFBList.Add(PushInLugsForWallMountingMLFB, LocalizationHelper.GetString("Report_PushInLugsForWallMounting_Description"));
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.Q91BrakingContactorMLFBOption1))
            {
                finalMLFBList.Add(Q91BrakingContactorOption1, LocalizationHelper.GetString("Report_BrakingContractorQ91_Description"));
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.Q92BrakingContactorMLFBOption1))
            {
                finalMLFBList.Add(Q92BrakingContactorOption1, LocalizationHelper.GetString("Report_BrakingContractorQ92_Description"));
            }

            if (!string.IsNullOrEmpty(accessoryMLFBs.Q91BrakingContactorMLFBOption2))
            {
                finalMLFBList.Add(Q93BrakingContactorOption2, LocalizationHelper.GetString("Report_BrakingContractorQ93_Description"));
            }

            // A line contactor whose text contains "3RA" is described with the reversing assembly
            // text. Any other contactor uses the title itself as its description.
            if (lineContactor.Count != 0)
            {
                var cList = lineContactor.Select((value, i) => new { i, value })
                    .ToList();

                foreach (var c in cList)
                {
                    if (!string.IsNullOrEmpty(c.value))
                    {
                        if (c.value.Contains("3RA", StringComparison.OrdinalIgnoreCase) )
                        {
                            finalMLFBList.Add(lineContactor.Count == 1 ? lineContactorTitle : lineContactorTitle + " " + (c.i + 1), LocalizationHelper.GetString("ReversingContactorAssemblyText"));

                        }
                        else
                        {
                            finalMLFBList.Add(lineContactor.Count == 1 ? lineContactorTitle : lineContactorTitle + " " + (c.i + 1), lineContactorTitle);

                        }

                    }

                }
            }

            if (bypassContactor.Count != 0)
            {
                var cList = bypassContactor.Select((value, i) => new { i, value });

                foreach (var c in cList)
                {
                    if (!string.IsNullOrEmpty(c.value))
                    {
                        finalMLFBList.Add(bypassContactor.Count == 1 ? bypassContactorTitle : bypassContactorTitle + " " + (c.i + 1), bypassContactorTitle);

                    }
                    
                }
            }
            return finalMLFBList;
        }


        /// <summary>
        /// Hands the current additional functions and ramp-up time to the application controller as
        /// a command.
        /// </summary>
        public void SelectAdditionalFunctionsClicked()
        {
            applicationController.Execute(new SelectAdditionalFunctionsCommandData(filterer.AdditionalFunctions, filterer.RampUpTime, shouldValidateAddFunc));
        }

        /// <summary>
        /// Copies the checkbox into the filterer and runs a full refresh, which also enables or
        /// disables the start fields.
        /// </summary>
        public void MinimumStartsPerHourCheckChanged()
        {
            filterer.IsMinimumStartsPerHourEnabled = view.StartingProfileEnabled;
            UpdateView();
        }

        /// <summary>
        /// UpdateModel writes the view text into the filterer property before the refresh. The
        /// extra pass runs only when shouldValidateAddFunc is set.
        /// </summary>
        public void MinimumStartsPerHourValueChanged()
        {
            this.UpdateModel(filterer, f => f.MinimumStartsPerHour, view.MinimumStartsPerHour);
            UpdateView();

            if (shouldValidateAddFunc)
            {
                ApplyAdditionalMaximizationFilter();
            }
        }
        /// <summary>
        /// A lighter pass than UpdateView. It applies filterer.Modify and rebuilds the list, the
        /// selection and the curve without filtering again or raising notifications, with the
        /// loading indicator shown meanwhile.
        /// </summary>
        private void ApplyAdditionalMaximizationFilter()
        {
            view.LoadingElement = true;
            filterer.Modify();
            PopulateSuggestedStarterList();
            SetSelectedStarter();
            HandleSoftStartCycleCurve();
            view.LoadingElement = false;
        }
        public void OnPeriodValueChanged()
        {
            this.UpdateModel(filterer, f => f.OnPeriod, view.OnPeriod);
            UpdateView();

            if (shouldValidateAddFunc)
            {
                ApplyAdditionalMaximizationFilter();
            }
        }
        /// <summary>
        /// An empty id clears the selection. Any other id must be a key of suggestedStarters, or
        /// Single throws. The filterer stores the result of Clone, and the option handlers below
        /// write to that object. The auto-adjusted starting-current notice is removed before the
        /// remaining notifications are raised.
        /// </summary>
        public void SoftStarterSelectionChanged()
        {
            if (view.SelectedStarterId == "")
            {
                filterer.SelectedSoftStarter = null;
            }
            else
            {
                filterer.SelectedSoftStarter = suggestedStarters.Single(s => s.Key == view.SelectedStarterId).Value.Clone();
                filterer.RemoveNotification(Model.NotificationMessage.RelStartingCurrentAutoAdjustedNotificationId);
                RaiseNotifyEvent(filterer);
            }

            // Queued article numbers belonged to the previous starter, so the queue is emptied
            // before the fields are rebuilt.
            orderList.Clear();
            HandleSoftStartCycleCurve();
            SelectionChanged?.Invoke(this, new EventArgs());
            UpdateSelectedSoftStarterFields();
        }
        /// <summary>
        /// Ignored without a selection, because SelectFinalMLFBforOrder reads from the selected
        /// starter.
        /// </summary>
        public void ArticleNumberSelectionChanged_old()
        {
            if (filterer.SelectedSoftStarter == null)
            {
                return;
            }

            SelectFinalMLFBforOrder();
        }
        public void ArticleNumberSelectionChanged_new()
        {
        }

        /// <summary>
        /// Maps the key chosen in the mobile list to its MLFB. Each accessory branch recalculates
        /// the accessory MLFBs. A key with no branch leaves FinalMLFB unchanged.
        /// </summary>
        public void SelectFinalMLFBforOrder()
        {
            var orderId = view.ArticleNumber_old;

            if (orderId == SoftStarterId)
            {
                view.FinalMLFB = mlfbCalculator.CalculateExactMLFB(filterer.SelectedSoftStarter);
            }
            else if (orderId == CommunicationModule)
            {
                view.FinalMLFB = mlfbCalculator.CalculateAccessoryMLFB(filterer.SelectedSoftStarter).CommunicationModuleMLFB;
            }
            else if (orderId == HMI)
            {
                view.FinalMLFB = mlfbCalculator.CalculateAccessoryMLFB(filterer.SelectedSoftStarter).ExternalDisplayMLFB;
            }
            else if (orderId == AdditionalFanMLFB)
            {
                view.FinalMLFB = mlfbCalculator.CalculateAccessoryMLFB(filterer.SelectedSoftStarter).AdditionalFanMLFB;
            }
            else if (orderId == ComConnectionCableMLFB)
            {
                view.FinalMLFB = mlfbCalculator.CalculateAccessoryMLFB(filterer.SelectedSoftStarter).ComConnectionCableMLFB;
            }
            else if (orderId == IP65DoorMountingKitMLFB)
            {
                view.FinalMLFB = mlfbCalculator.CalculateAccessoryMLFB(filterer.SelectedSoftStarter).IP65DoorMountingKitMLFB;
            }
            else if (orderId == ExternalDisplayConnectionCableMLFB)
            {
                view.FinalMLFB = mlfbCalculator.CalculateAccessoryMLFB(filterer.SelectedSoftStarter).ExternalDisplayConnectionCableMLFB;
            }
            else if (orderId == PushInLugsForWallMountingMLFB)
            {
                view.FinalMLFB = mlfbCalculator.CalculateAccessoryMLFB(filterer.SelectedSoftStarter).PushInLugsForWallMountingMLFB;
            }
        }

        /// <summary>
        /// The view text must be a name or value of ControlSupplyVoltageType, or Enum.Parse throws.
        /// Afterwards every list is rebuilt for the changed starter, with no new filter pass.
        /// </summary>
        public void ControlSupplyVoltageChanged()
        {
            if (filterer.SelectedSoftStarter == null)
            {
                return;
            }

            filterer.SelectedSoftStarter.ControlSupplyVoltage = (Model.ControlSupplyVoltageType)Enum.Parse(typeof(Model.ControlSupplyVoltageType), view.ControlSupplyVoltage);
            orderList.Clear();
            view.UpdateArticleNumbersOptions_old(GetMLFBListOptionsMobile(filterer.SelectedSoftStarter));
            view.UpdateArticleNumbersOptions_new(GetMLFBListOptionsDesktop(filterer.SelectedSoftStarter));
            view.UpdateArticleNumbersOptionDetails_new(GetMLFBListOptionsDetails(filterer.SelectedSoftStarter));
            view.UpdateFeederComponentsCoordinationType1Details(GetFeederComponentsCoordinationTypeDetails(filterer.SelectedSoftStarter, Model.CoordinationType.Type1), isCoordinationTypeEnabled);
            view.UpdateFeederComponentsCoordinationType2Details(GetFeederComponentsCoordinationTypeDetails(filterer.SelectedSoftStarter, Model.CoordinationType.Type2), isCoordinationTypeEnabled);
            view.UpdateContactorsListDetails(GetContactorsDetails(filterer.SelectedSoftStarter), isContactorMandatory);
            view.FinalMLFB = mlfbCalculator.CalculateExactMLFB(filterer.SelectedSoftStarter);

        }

        /// <summary>
        /// Same pattern as the supply voltage: parse the view text into the enum, clear the queue
        /// and rebuild every list and FinalMLFB.
        /// </summary>
        public void TypeOfTerminalsChanged()
        {
            if (filterer.SelectedSoftStarter == null)
            {
                return;
            }

            filterer.SelectedSoftStarter.Terminals = (Model.TerminalsType)Enum.Parse(typeof(Model.TerminalsType), view.TerminalsType);
            orderList.Clear();
            view.UpdateArticleNumbersOptions_old(GetMLFBListOptionsMobile(filterer.SelectedSoftStarter));
            view.UpdateArticleNumbersOptions_new(GetMLFBListOptionsDesktop(filterer.SelectedSoftStarter));
            view.UpdateArticleNumbersOptionDetails_new(GetMLFBListOptionsDetails(filterer.SelectedSoftStarter));
            view.UpdateFeederComponentsCoordinationType1Details(GetFeederComponentsCoordinationTypeDetails(filterer.SelectedSoftStarter, Model.CoordinationType.Type1), isCoordinationTypeEnabled);
            view.UpdateFeederComponentsCoordinationType2Details(GetFeederComponentsCoordinationTypeDetails(filterer.SelectedSoftStarter, Model.CoordinationType.Type2), isCoordinationTypeEnabled);
            view.UpdateContactorsListDetails(GetContactorsDetails(filterer.SelectedSoftStarter), isContactorMandatory);
            view.FinalMLFB = mlfbCalculator.CalculateExactMLFB(filterer.SelectedSoftStarter);

        }
        public void MainSupplyVoltageChanged()
        {
            if (filterer.SelectedSoftStarter == null)
            {
                return;
            }

            // The view text must equal ToString(null) of exactly one supported voltage. Zero or
            // several matches make Single throw.
            filterer.SelectedSoftStarter.VoltageConfiguration = filterer.SelectedSoftStarter.SupportedVoltages.Single(s => s.ToString(null) == view.MainSupplyVoltage);
            orderList.Clear();
            view.UpdateArticleNumbersOptions_old(GetMLFBListOptionsMobile(filterer.SelectedSoftStarter));
            view.UpdateArticleNumbersOptions_new(GetMLFBListOptionsDesktop(filterer.SelectedSoftStarter));
            view.UpdateArticleNumbersOptionDetails_new(GetMLFBListOptionsDetails(filterer.SelectedSoftStarter));
            view.UpdateFeederComponentsCoordinationType1Details(GetFeederComponentsCoordinationTypeDetails(filterer.SelectedSoftStarter, Model.CoordinationType.Type1), isCoordinationTypeEnabled);
            view.UpdateFeederComponentsCoordinationType2Details(GetFeederComponentsCoordinationTypeDetails(filterer.SelectedSoftStarter, Model.CoordinationType.Type2), isCoordinationTypeEnabled);
            view.UpdateContactorsListDetails(GetContactorsDetails(filterer.SelectedSoftStarter), isContactorMandatory);
            view.FinalMLFB = mlfbCalculator.CalculateExactMLFB(filterer.SelectedSoftStarter);
        }
        /// <summary>
        /// Loads the starters lazily. An empty cached list is fetched again on the next call, so a
        /// repository that once returned nothing gets queried on every refresh.
        /// </summary>
        private void InvokeFilter()
        {
            if (baseStarterList == null || !baseStarterList.Any())
            {
                baseStarterList = starterRepo.GetSoftStarters().ToList();
            }

            filterer.Filter(baseStarterList);
        }
        /// <summary>
        /// The repository returns the two contactors as "first;second" and both parts are used, so
        /// the text needs at least one ';'. The first part is the bypass or infeed contactor and
        /// the second the failsafe or inside-delta contactor. The notice key in either part drops
        /// the "2 x " that part would get. An empty key makes AddContactor skip the entry.
        /// </summary>
        private void BypassOrFailsafeContactorString(Model.SoftStarter starter, ref Dictionary<string, string> contactorsDetails)
        {
            var contactors = repoLineContactor.GetLineContactor(starter, starter.SupplyVoltage).Split(';');
            var contactorMLFB = contactors[0];
            var failsafeContactorMLFB = contactors[1];

            var isFailsafeRelated = starter.AdditionalFunctions.IsSafetyFunctionalityActive;
            // "2 x " comes back only when safety is active, the family is not 3RW5F and
            // SafetyLevel is not FailsafeBypassOFF. For 3RW5F it is always empty, so the preFix
            // used in the failsafe branch is empty too.
            var multiplier = GetMultiplier(starter, isFailsafeRelated);

            // Example for an inside-delta starter that is not 3RW5F, with safety active, a level
            // other than FailsafeBypassOFF, and repository text "A;B". Both multiplier and preFix
            // are "2 x ", giving BypassOrFailsafe_Contactor_InsideTheDelta = "2 x B" and
            // BypassOrFailsafe_Contactor_InTheInfeed = "2 x A".
            string preFix;
            if (!starter.IsInsideDelta || string.Equals(contactors[1], "Report_ContactTechnical_Notice", StringComparison.OrdinalIgnoreCase))
            {
                preFix = "";
            }
            else
            {
                preFix = multiplier;
            }

            if (string.Equals(contactors[0], "Report_ContactTechnical_Notice", StringComparison.OrdinalIgnoreCase))
            {
                multiplier = "";
            }

            var suffixBypassFailsafe = starter.IsInsideDelta && !string.IsNullOrWhiteSpace(contactors[0]) ? "BypassOrFailsafe_Contactor_InTheInfeed" : "BypassOrFailsafe_Contactor";
            // For a starter that is not inside-delta, this key is empty, so the non-failsafe
            // branch adds only the bypass entry.
            var suffixlineFailsafe = starter.IsInsideDelta && !string.IsNullOrWhiteSpace(contactors[1]) ? "BypassOrFailsafe_Contactor_InsideTheDelta" : string.Empty;


            // The failsafe path needs 3RW5F, active safety and a SafetyLevel other than
            // FailsafeBypassOFF. In that case a single IEC contactor replaces both repository
            // entries.
            if (IsFailsafeContactorRequired(starter))
            {
                // The IEC contactor comes from a FailsafeContactorRepository created here, not
                // from the dependency container.
                var failSafeContactorRepo = new FailsafeContactorRepository();

                var iecMLFB = failSafeContactorRepo.GetIecContactor(starter);

                AddContactor("BypassOrFailsafe_Contactor", preFix + iecMLFB, ref contactorsDetails);
            }
            else
            {
                AddContactor(suffixlineFailsafe, preFix + failsafeContactorMLFB, ref contactorsDetails);
                AddContactor(suffixBypassFailsafe, multiplier + contactorMLFB, ref contactorsDetails);
            }
        }

        private static bool IsFailsafeContactorRequired(Model.SoftStarter starter)
        {
            return starter.AdditionalFunctions.IsSafetyFunctionalityActive &&
                   starter.Family == Model.SoftStarterFamily._3RW5F &&
                   starter.AdditionalFunctions.SafetyLevel != Model.SafetyLevel.FailsafeBypassOFF;
        }

        private static string GetMultiplier(Model.SoftStarter starter, bool isFailsafeRelated)
        {
            if (!isFailsafeRelated)
            {
                return string.Empty;
            }

            var multiplier = starter.Family == Model.SoftStarterFamily._3RW5F ? string.Empty : "2 x ";

            return starter.AdditionalFunctions.SafetyLevel != Model.SafetyLevel.FailsafeBypassOFF ? multiplier : string.Empty;
        }

        /// <summary>
        /// An empty or whitespace key means the entry does not apply and nothing is added. A key
        /// already present makes Dictionary.Add throw.
        /// </summary>
        private static void AddContactor(string key, string value, ref Dictionary<string, string> contactorsDetails)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return;
            }

            contactorsDetails.Add(key, value);
        }
        /// <summary>
        /// Reads the same "first;second" repository text as the bypass method. It always writes the
        /// optional and operation flags first. For reversing starters, the inside-delta MLFB is
        /// blanked, so its key is empty. Example: inside-delta, full-speed reverse, "A;B" gives
        /// only Contactor_InTheInfeed = "2 x A". For 3RW5F with safety at FailsafeBypassOFF, at
        /// most the inside-delta entry is added, and only when ATEX is required and the starter is
        /// inside-delta.
        /// </summary>
        private void RequiredLineContactorString(Model.SoftStarter starter, ref Dictionary<string, string> contactorsDetails)
        {
            var contactors = repoLineContactor.GetLineContactor(starter, starter.SupplyVoltage).Split(';');
            var contactorMLFB = contactors[0];
            var insideDeltaContactorMLFB = GetIsReverseRelated(starter) ? string.Empty : contactors[1];
            var preFix = GetPreFix(contactors, GetIsReverseRelated(starter));
            var suffixLineContactor = GetSuffixLineContactor(starter, contactorMLFB);
            var suffixInsideDeltaContactor = GetSuffixInsideDeltaContactor(starter, insideDeltaContactorMLFB);
            // Both the additional-function flag and the voltage test in IsAtexCertRequired must
            // hold.
            var isAtexCertRequired = starter.AdditionalFunctions.ATEXCertification && IsAtexCertRequired(starter);

            AddAdditionalDetailsForContactors(starter, contactorsDetails, GetIsReverseRelated(starter), isAtexCertRequired);

            if (GetIsReverseRelated(starter))
            {
                AddContactor(suffixInsideDeltaContactor, insideDeltaContactorMLFB, ref contactorsDetails);
                AddContactor(suffixLineContactor, preFix + contactorMLFB, ref contactorsDetails);
            }
            else if (starter.AdditionalFunctions.IsSafetyFunctionalityActive && starter.Family == Model.SoftStarterFamily._3RW5F)
            {
                if (starter.AdditionalFunctions.SafetyLevel == Model.SafetyLevel.FailsafeBypassOFF)
                {
                    if (isAtexCertRequired && starter.IsInsideDelta)
                    {
                        AddContactor(suffixInsideDeltaContactor, insideDeltaContactorMLFB, ref contactorsDetails);
                    }
                }
                else
                {
                    AddContactor(suffixInsideDeltaContactor, insideDeltaContactorMLFB, ref contactorsDetails);
                    AddContactor(suffixLineContactor, preFix + contactorMLFB, ref contactorsDetails);
                }
            }
            else
            {
                AddContactor(suffixInsideDeltaContactor, insideDeltaContactorMLFB, ref contactorsDetails);
                AddContactor(suffixLineContactor, preFix + contactorMLFB, ref contactorsDetails);
            }
        }

        private static string GetSuffixInsideDeltaContactor(Model.SoftStarter starter, string insideDeltaContactorMLFB)
        {
            return starter.IsInsideDelta && !string.IsNullOrWhiteSpace(insideDeltaContactorMLFB) ? "Contactor_InsideTheDelta" : string.Empty;
        }

        /// <summary>
        /// This key is never empty, so a line entry is added whenever its branch runs, even when
        /// the MLFB is blank.
        /// </summary>
        private static string GetSuffixLineContactor(Model.SoftStarter starter, string lineContactorMLFB)
        {
            return starter.IsInsideDelta && !string.IsNullOrWhiteSpace(lineContactorMLFB) ? "Contactor_InTheInfeed" : "Contactor";
        }

        /// <summary>
        /// "2 x " only for reversing starters whose first contactor is a real MLFB rather than the
        /// notice key.
        /// </summary>
        private static string GetPreFix(string[] contactorMLFBList, bool isReverseRelated)
        {
            return isReverseRelated && !string.Equals(contactorMLFBList[0], "Report_ContactTechnical_Notice", StringComparison.OrdinalIgnoreCase) ? "2 x " : "";
        }

        private static bool GetIsReverseRelated(Model.SoftStarter starter)
        {
            return starter.AdditionalFunctions.FullSpeedReverse ||
                   starter.AdditionalFunctions.StoppingMode == Model.StoppingMode.ReverseBraking;
        }

        /// <summary>
        /// The operation flag is "true" when an external bypass is chosen or safety needs extra
        /// contactors. Safety counts unless it is 3RW5F at FailsafeBypassOFF. The contactor is
        /// mandatory, with ContactorOptional "false", for reversing or when ATEX certification is
        /// required; otherwise it is optional.
        /// </summary>
        private void AddAdditionalDetailsForContactors(Model.SoftStarter starter,
            Dictionary<string, string> contactorsDetails, bool isReverseRelated, bool isAtexRequired)
        {
            var isSafetyRelated = starter.AdditionalFunctions.IsSafetyFunctionalityActive &&
                                  (starter.Family != Model.SoftStarterFamily._3RW5F ||
                                   starter.AdditionalFunctions.SafetyLevel != Model.SafetyLevel.FailsafeBypassOFF);

            contactorsDetails.Add("ExternalBypassOrFailsafeOperation", starter.AdditionalFunctions.ExternalBypassOperation || isSafetyRelated ? "true" : "false");

            if (isReverseRelated || isAtexRequired)
            {
                isContactorMandatory = true;
                contactorsDetails.Add("ContactorOptional", "false");
            }
            else
            {
                isContactorMandatory = false;
                contactorsDetails.Add("ContactorOptional", "true");
            }
        }

        /// <summary>
        /// Inside-delta starters and families other than 3RW55 and 3RW5F always count as required.
        /// For those two families in-line, the upper limit of the voltage range decides: 480
        /// compares against Voltage440, 600 against Voltage500, and 690 against 560. Any other
        /// range counts as required. Example: 3RW55 in-line, range up to 690, supply 400 gives 400
        /// &gt; 560, false.
        /// </summary>
        private bool IsAtexCertRequired(Model.SoftStarter selectedSoftStarter)
        {
            if (selectedSoftStarter.IsInsideDelta ||
                (selectedSoftStarter.Family != Model.SoftStarterFamily._3RW55 &&
                 selectedSoftStarter.Family != Model.SoftStarterFamily._3RW5F))
            {
                return true;
            }

            var uVoltage = selectedSoftStarter.VoltageConfiguration.Upper;

            return uVoltage switch
            {
                480 => selectedSoftStarter.SupplyVoltage > Model.Constants.Voltage440,
                600 => selectedSoftStarter.SupplyVoltage > Model.Constants.Voltage500,
                690 => selectedSoftStarter.SupplyVoltage > 560,
                _ => true
            };
        }

        /// <summary>
        /// Information and warning messages are cleared first, so only the notifications left
        /// afterwards block validation, and those are raised.
        /// </summary>
        public bool Validate()
        {
            filterer.ClearInformationWarningMessages();
            if (filterer.HasNotifications)
            {
                RaiseNotifyEvent(filterer);
                return false;
            }
            return true;
        }

        /// <summary>
        /// UpdateView filters and refreshes, then the extra pass applies Modify and rebuilds the
        /// list once more for the new functions.
        /// </summary>
        public void HandleAdditionalFunctionsSelection(AdditionalFunctionsSelected eventData)
        {
            filterer.AdditionalFunctions = eventData.AdditionalFunctions;
            filterer.CheckForChangeInMotorOverloadProtection();
            UpdateView();
            ApplyAdditionalMaximizationFilter();
        }
        public void OrderButtonClicked()
        {
            // Missing settings are treated as mobile (Android). The mobile platforms order every
            // queued article number, and the HashSet means each is ordered at most once. Other
            // platforms order only FinalMLFB, and nothing when it is empty.
            switch (applicationSettings?.ApplicationPlatform ?? Model.Application.RalranorApplicationPlatform.Android)
            {
                case Model.Application.RalranorApplicationPlatform.Android:
                case Model.Application.RalranorApplicationPlatform.iOS:
                    mlfbCalculator.CalculateAccessoryMLFB(filterer.SelectedSoftStarter);
                    // ToList takes a snapshot, so the loop does not enumerate the HashSet itself
                    // if an executed command changes orderList.
                    orderList.ToList().ForEach(item => applicationController.Execute(new OrderSoftStarterCommandData(item)));

                    break;
                default:
                    if (string.IsNullOrEmpty(view.FinalMLFB))
                    {
                        return;
                    }


                    applicationController.Execute(new OrderSoftStarterCommandData(view.FinalMLFB));


                    break;
            }
        }

        /// <summary>
        /// Does nothing without suggestions. Otherwise it refreshes the list and shows the
        /// list-order information notice.
        /// </summary>
        public void StartersTitleClicked()
        {
            if (!suggestedStarters.Any())
            {
                return;
            }

            SelectionChanged?.Invoke(this, new EventArgs());
            ApplyAdditionalMaximizationFilter();
            notification.AddNotification(Model.NotificationMessage.SoftStartersListOrderInfo);
            RaiseNotifyEvent();
        }

        /// <summary>
        /// The refresh and the notification clear run even when the visitor is null. The visitor
        /// therefore receives a filterer whose notifications have been cleared.
        /// </summary>
        public void AcceptVisitor(IPresenterVisitor visitor)
        {
            ApplyAdditionalMaximizationFilter();
            filterer.clearNotifications();
            if (visitor == null)
            {
                return;
            }

            visitor.VisitSelectionTab(filterer);
        }
        /// <summary>
        /// Hands over the filterer as it stands, without a refresh or a notification clear.
        /// </summary>
        public void AcceptVisitorForReportModel(IPresenterVisitor visitor, bool reportModelOnly)
        {
            if (visitor == null)
            {
                return;
            }

            visitor.VisitSelectionTab(filterer);
        }
        public void AdditionalFunctionsSummaryClicked()
        {
        }
        /// <summary>
        /// Returns null for an empty map or an unknown id. A null id would make TryGetValue throw.
        /// Details are produced for the active metric system.
        /// </summary>
        public Model.SoftStarterCompareModel GetStarterInfo(string suggestedStarterId)
        {

            if (suggestedStarters.Count == 0)
            {
                return null;
            }

            if (!suggestedStarters.TryGetValue(suggestedStarterId, out var starter))
            {
                return null;
            }

            return starter.GetSoftStarterDetail(applicationSettings.ActiveMetricSystem.Key);
        }
        /// <summary>
        /// Starts from fresh default additional functions. Only the text "false", in any case,
        /// keeps them plain. Anything else, including null or empty, also switches on motor
        /// overload protection and ATEX certification with it. The published event reaches this
        /// presenter's own subscription as well as the explicit UpdateView that follows.
        /// </summary>
        public void ResetAdditionalFunctions(string simulationBasedOnLoadClass)
        {
            var additionalFunctions = new Model.AdditionalFunctions();

            if (!string.IsNullOrEmpty(simulationBasedOnLoadClass) && simulationBasedOnLoadClass.Equals("false", StringComparison.OrdinalIgnoreCase))
            {
                applicationController.Execute(new SelectAdditionalFunctionsCommandData(additionalFunctions, filterer.RampUpTime, shouldValidateAddFunc));
                EventAggregator.Instance.Publish(new AdditionalFunctionsSelected(additionalFunctions));
                UpdateView();
            }
            else
            {
                additionalFunctions.MotorOverloadProtection = true;
                additionalFunctions.AtexCertificationWithMotorOverloadProtection = true;

                applicationController.Execute(new SelectAdditionalFunctionsCommandData(additionalFunctions, filterer.RampUpTime, shouldValidateAddFunc));
                EventAggregator.Instance.Publish(new AdditionalFunctionsSelected(additionalFunctions));
                UpdateView();
            }
        }
        /// <summary>
        /// Returns false when the MLFB is already queued.
        /// </summary>
        public bool AddToOrderList(string mlfb)
        {
            return orderList.Add(mlfb);
        }
        /// <summary>
        /// Returns false when the MLFB was not queued.
        /// </summary>
        public bool RemoveFromOrderList(string mlfb)
        {
            return orderList.Remove(mlfb);
        }
    }
}
