/*
 * Keeps the report header form and a shared ReportHeaderData object in step, and starts report
 * generation through a callback supplied by the caller. RefreshView copies header data into the
 * view, and GetDataFromView copies it back when text or language changes. Coordination type and
 * SCCR type work as two exclusive switches: turning one on turns the other off, and turning one
 * back on restores its last non-None choice. Which coordination types are allowed depends on the
 * selected soft starter and on the IEC components the repository returns for it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;
using RALRANOR_3RW.Data;

namespace RALRANOR_3RW.Presenter
{
    public class ReportTabPresenter : PresenterBase, IVisitablePresenter
    {
        /// <summary>
        /// Called with a culture and two flags. GetReportContent passes false, false and
        /// GenerateReport passes true, false.
        /// </summary>
        private readonly Action<CultureInfo, bool, bool> triggerReportGeneration;
        private readonly IReportTabControl view;
        private readonly ReportHeaderData reportHeaderData;
        private readonly SoftStarterFilterer starterFilterer;
        private readonly IApplicationSettings applicationSettings;
        private readonly IFeederComponentRepository feederComponentRepo;
        /// <summary>
        /// Remembers the last coordination type other than None, so switching coordination back on
        /// restores it. It starts as Type1 before the user picks anything.
        /// </summary>
        private CoordinationType previousCoordinationChoice = CoordinationType.Type1;
        /// <summary>
        /// Remembers the last SCCR type other than None, so SCCRTypeValueChanged can restore it. It
        /// starts as Standard.
        /// </summary>
        private SCCRType previousSCCRChoice = SCCRType.Standard;

        public ReportTabPresenter(IReportTabControl view, IFeederComponentRepository feederRepo, SoftStarterFilterer filterer,
            ReportHeaderData reportHeaderData, IApplicationSettings settings, Action<CultureInfo, bool, bool> triggerReportGenerationAction)
        {

            // Precondition: at most one of SCCR type and coordination type may be set. Passing
            // data with both set throws before any view wiring happens.
            if (reportHeaderData.SCCRType != SCCRType.None && reportHeaderData.CoordinationType != CoordinationType.None)
            {
                throw new ArgumentException("reportHeaderData");
            }
            this.view = view;
            // The view gets its presenter before any view calls below, so events raised during
            // initialisation can reach this instance.
            view.Presenter = this;
            this.reportHeaderData = reportHeaderData;
            this.starterFilterer = filterer;
            this.applicationSettings = settings;
            this.triggerReportGeneration = triggerReportGenerationAction;
            this.feederComponentRepo = feederRepo;

            InitTextBoxes();
            view.InitLanguageList(settings.AvailableLanguages.Select(NoAmpersand));
            // This first shows the UI language, but the RefreshView call at the end sets
            // ReportLanguage again from the header data's ActiveCulture.
            view.ReportLanguage = settings.ActiveUILanguage.Key;
            // The two toggles start on or off according to whether the header data already has a
            // coordination type or an SCCR type.
            view.SetFeederMainComponentToggle(reportHeaderData.CoordinationType != CoordinationType.None, reportHeaderData.SCCRType != SCCRType.None);
            RefreshView();
        }

        /// <summary>
        /// Registers each header field with the view, using the character limit the header data
        /// defines for the same property.
        /// </summary>
        private void InitTextBoxes() 
        {
            view.InitTextBox(s => s.ProjectName, reportHeaderData.GetMaxCharacterLimit(s => s.ProjectName));
            view.InitTextBox(s => s.CustomerName, reportHeaderData.GetMaxCharacterLimit(s => s.CustomerName));
            view.InitTextBox(s => s.CustomerCompany, reportHeaderData.GetMaxCharacterLimit(s => s.CustomerCompany));
            view.InitTextBox(s => s.CustomerDepartment, reportHeaderData.GetMaxCharacterLimit(s => s.CustomerDepartment));
            view.InitTextBox(s => s.CustomerCityPostCode, reportHeaderData.GetMaxCharacterLimit(s => s.CustomerCityPostCode));
            view.InitTextBox(s => s.CustomerCountry, reportHeaderData.GetMaxCharacterLimit(s => s.CustomerCountry));
            view.InitTextBox(s => s.CustomerStreet, reportHeaderData.GetMaxCharacterLimit(s => s.CustomerStreet));
            view.InitTextBox(s => s.CustomerPhone, reportHeaderData.GetMaxCharacterLimit(s => s.CustomerPhone));
            view.InitTextBox(s => s.CustomerEmail, reportHeaderData.GetMaxCharacterLimit(s => s.CustomerEmail));
            view.InitTextBox(s => s.CustomerReferenceNo, reportHeaderData.GetMaxCharacterLimit(s => s.CustomerReferenceNo));
            view.InitTextBox(s => s.AuthorName, reportHeaderData.GetMaxCharacterLimit(s => s.AuthorName));
            view.InitTextBox(s => s.AuthorCompany, reportHeaderData.GetMaxCharacterLimit(s => s.AuthorCompany));
            view.InitTextBox(s => s.AuthorDepartment, reportHeaderData.GetMaxCharacterLimit(s => s.AuthorDepartment));
            view.InitTextBox(s => s.AuthorCityPostCode, reportHeaderData.GetMaxCharacterLimit(s => s.AuthorCityPostCode));
            view.InitTextBox(s => s.AuthorCountry, reportHeaderData.GetMaxCharacterLimit(s => s.AuthorCountry));
            view.InitTextBox(s => s.AuthorStreet, reportHeaderData.GetMaxCharacterLimit(s => s.AuthorStreet));
            view.InitTextBox(s => s.AuthorPhone, reportHeaderData.GetMaxCharacterLimit(s => s.AuthorPhone));
            view.InitTextBox(s => s.AuthorEmail, reportHeaderData.GetMaxCharacterLimit(s => s.AuthorEmail));
            view.InitTextBox(s => s.AuthorReferenceNo, reportHeaderData.GetMaxCharacterLimit(s => s.AuthorReferenceNo)); 
        }

        /// <summary>
        /// Removes every ampersand from a language's display text and keeps its key, so "A&amp;B"
        /// is shown as "AB".
        /// </summary>
        private KeyValuePair<string, string> NoAmpersand(KeyValuePair<string, string> arg) 
        {
            return new KeyValuePair<string, string>(arg.Key, arg.Value.Replace("&", ""));
        }

        /// <summary>
        /// Pushes all header data into the view. HandleSoftStarter runs before the coordination
        /// type is written, so the view receives a type that has already been moved off one the
        /// selected starter cannot use.
        /// </summary>
        public void RefreshView()
        {
            view.ProjectName = reportHeaderData.ProjectName;
            view.ProjectDate = reportHeaderData.ProjectDate;
            view.CustomerName = reportHeaderData.CustomerName;
            view.CustomerCompany = reportHeaderData.CustomerCompany;
            view.CustomerDepartment = reportHeaderData.CustomerDepartment;
            view.CustomerCityPostCode = reportHeaderData.CustomerCityPostCode;
            view.CustomerCountry = reportHeaderData.CustomerCountry;
            view.CustomerStreet = reportHeaderData.CustomerStreet;
            view.CustomerPhone = reportHeaderData.CustomerPhone;
            view.CustomerEmail = reportHeaderData.CustomerEmail;
            view.CustomerReferenceNo = reportHeaderData.CustomerReferenceNo;
            view.AuthorName = reportHeaderData.AuthorName;
            view.AuthorCompany = reportHeaderData.AuthorCompany;
            view.AuthorDepartment = reportHeaderData.AuthorDepartment;
            view.AuthorCityPostCode = reportHeaderData.AuthorCityPostCode;
            view.AuthorCountry = reportHeaderData.AuthorCountry;
            view.AuthorStreet = reportHeaderData.AuthorStreet;
            view.AuthorPhone = reportHeaderData.AuthorPhone;
            view.AuthorEmail = reportHeaderData.AuthorEmail;
            view.AuthorReferenceNo = reportHeaderData.AuthorReferenceNo;
            view.ReportLanguage = reportHeaderData.ActiveCulture;
            HandleSoftStarter();
            view.CoordinationType = reportHeaderData.CoordinationType;
            view.SCCRType = reportHeaderData.SCCRType;
            // The language check runs last and raises the notify event even when nothing changed.
            CheckSelectedLanguage();
        }

        /// <summary>
        /// Unlike GenerateReport, this ignores pending notifications. An ActiveCulture name that
        /// CultureInfo does not recognise makes the constructor throw.
        /// </summary>
        public void GetReportContent()
        {
            triggerReportGeneration(new CultureInfo(reportHeaderData.ActiveCulture), false, false);
        }

        public void GenerateReport()
        {
            // Any pending notification, such as an unsupported language, blocks generation and is
            // raised again instead.
            if (notification.HasNotifications)
            {
                RaiseNotifyEvent();
            }
            else
            {
                triggerReportGeneration(new CultureInfo(reportHeaderData.ActiveCulture), true, false);
            }
        }

        public void TextChange()
        {
            GetDataFromView();
        }

        /// <summary>
        /// The new language is stored first, so CheckSelectedLanguage tests the value just taken
        /// from the view.
        /// </summary>
        public void ReportLanguageChange()
        {
            GetDataFromView();
            CheckSelectedLanguage();
        }

        /// <summary>
        /// Toggles coordination. Example: with SCCR Standard and coordination None, the view's SCCR
        /// is set to None and SCCRTypeValueChanged stores None. Coordination then becomes
        /// PreviousCoordinationChoice(), which is Type1 by default. If coordination was already
        /// set, it takes the view's value.
        /// </summary>
        public void CoordinationTypeValueChanged()
        {
            if (reportHeaderData.CoordinationType != CoordinationType.None)
            {
                previousCoordinationChoice = reportHeaderData.CoordinationType;
            }
            // The nested SCCRTypeValueChanged call cannot call back into this method, because it
            // only does so when SCCR is None.
            if (reportHeaderData.SCCRType != SCCRType.None && reportHeaderData.CoordinationType == CoordinationType.None)
            {
                view.SCCRType = SCCRType.None;
                SCCRTypeValueChanged();
            }
            reportHeaderData.CoordinationType = reportHeaderData.CoordinationType == CoordinationType.None ? PreviousCoordinationChoice() : view.CoordinationType;
            
            view.CoordinationType = reportHeaderData.CoordinationType;
        }

        /// <summary>
        /// Picks the coordination type to restore. Example: if the previous choice was Type1 and
        /// Type1 has no components, it returns Type2. If neither type is possible, it returns None.
        /// </summary>
        private CoordinationType PreviousCoordinationChoice()
        {
            if (CoordinationType1NotPossible && CoordinationType2NotPossible)
            {
                return CoordinationType.None;
            }
            if (CoordinationType1NotPossible && previousCoordinationChoice == CoordinationType.Type1)
            {
                return CoordinationType.Type2;
            }
            if (CoordinationType2NotPossible && previousCoordinationChoice == CoordinationType.Type2)
            {
                return CoordinationType.Type1;
            }
            return previousCoordinationChoice;
        }

        /// <summary>
        /// False when no filterer or starter is selected, so every type stays allowed. Otherwise
        /// true when the repository returns null or only null or empty component names for Type1.
        /// </summary>
        private bool CoordinationType1NotPossible
        {
            get
            {
                if (starterFilterer==null || starterFilterer.SelectedSoftStarter==null)
                { 
                    return false; 
                }

                var componentArray = feederComponentRepo.GetIECComponents(starterFilterer.SelectedSoftStarter, CoordinationType.Type1);
                return componentArray == null || componentArray.All(string.IsNullOrEmpty);
            }
        }

        /// <summary>
        /// Same test as for Type1, but against the Type2 component list.
        /// </summary>
        private bool CoordinationType2NotPossible
        {
            get
            {
                if (starterFilterer == null || starterFilterer.SelectedSoftStarter == null)
                {
                    return false;
                }
                var componentArray = feederComponentRepo.GetIECComponents(starterFilterer.SelectedSoftStarter, CoordinationType.Type2);
                return componentArray == null || componentArray.All(string.IsNullOrEmpty);
            }
        }

        /// <summary>
        /// Enables or disables the coordination controls for the current starter, and moves the
        /// stored type off one the starter cannot use. When both types are impossible, the stored
        /// type becomes None.
        /// </summary>
        private void HandleSoftStarter()
        {
            if (CoordinationType1NotPossible && CoordinationType2NotPossible)
            {
                view.DisableIECCoordination();
                reportHeaderData.CoordinationType = CoordinationType.None;
            }
            else if (CoordinationType1NotPossible)
            {
                view.EnableIECCoordination();
                view.EnableCoordinationType2();
                view.DisableCoordinationType1();
                if (reportHeaderData.CoordinationType == CoordinationType.Type1)
                {
                    reportHeaderData.CoordinationType = CoordinationType.Type2;
                }
            }
            else if (CoordinationType2NotPossible)
            {
                view.EnableIECCoordination();
                view.EnableCoordinationType1();
                view.DisableCoordinationType2();
                if (reportHeaderData.CoordinationType == CoordinationType.Type2)
                {
                    reportHeaderData.CoordinationType = CoordinationType.Type1;
                }
            }
            else
            {
                view.EnableIECCoordination();
                view.EnableCoordinationType1();
                view.EnableCoordinationType2();
            }
        }

        /// <summary>
        /// Mirror of CoordinationTypeValueChanged. Turning SCCR on while coordination is set first
        /// clears coordination through the view. Turning SCCR back on restores previousSCCRChoice
        /// rather than reading the view.
        /// </summary>
        public void SCCRTypeValueChanged()
        {
            if (reportHeaderData.SCCRType != SCCRType.None)
            {
                previousSCCRChoice = reportHeaderData.SCCRType;
            }
            if (reportHeaderData.SCCRType == SCCRType.None && reportHeaderData.CoordinationType != CoordinationType.None)
            {
                view.CoordinationType = CoordinationType.None;
                CoordinationTypeValueChanged();
            }
            reportHeaderData.SCCRType = reportHeaderData.SCCRType == SCCRType.None ? previousSCCRChoice : view.SCCRType;
            view.SCCRType = reportHeaderData.SCCRType;
        }

        /// <summary>
        /// Copies every view field into the header data, including the report language as
        /// ActiveCulture.
        /// </summary>
        private void GetDataFromView()
        {
            reportHeaderData.ProjectName = view.ProjectName;
            reportHeaderData.ProjectDate = view.ProjectDate;
            reportHeaderData.CustomerName = view.CustomerName;
            reportHeaderData.CustomerCompany = view.CustomerCompany;
            reportHeaderData.CustomerDepartment = view.CustomerDepartment;
            reportHeaderData.CustomerCityPostCode = view.CustomerCityPostCode;
            reportHeaderData.CustomerCountry = view.CustomerCountry;
            reportHeaderData.CustomerStreet = view.CustomerStreet;
            reportHeaderData.CustomerPhone = view.CustomerPhone;
            reportHeaderData.CustomerEmail = view.CustomerEmail;
            reportHeaderData.CustomerReferenceNo = view.CustomerReferenceNo;
            reportHeaderData.AuthorName = view.AuthorName;
            reportHeaderData.AuthorCompany = view.AuthorCompany;
            reportHeaderData.AuthorDepartment = view.AuthorDepartment;
            reportHeaderData.AuthorCityPostCode = view.AuthorCityPostCode;
            reportHeaderData.AuthorCountry = view.AuthorCountry;
            reportHeaderData.AuthorStreet = view.AuthorStreet;
            reportHeaderData.AuthorPhone = view.AuthorPhone;
            reportHeaderData.AuthorEmail = view.AuthorEmail;
            reportHeaderData.AuthorReferenceNo = view.AuthorReferenceNo;
            reportHeaderData.ActiveCulture = view.ReportLanguage;
        }

        /// <summary>
        /// The notification is added when the chosen language is not installed in the operating
        /// system, and removed by its id otherwise. The event is raised in both cases so listeners
        /// see the current state.
        /// </summary>
        private void CheckSelectedLanguage()
        {
            if (!applicationSettings.IsLanguageInstalledInSystem(view.ReportLanguage))
            {
                notification.AddNotification(NotificationMessage.NotSupportedCultureByOperatingSystem);
            }
            else
            {
                notification.RemoveNotification(NotificationMessage.NotSupportedCultureByOperatingSystemNotificationId, "");
            }
            RaiseNotifyEvent();
        }

        /// <summary>
        /// A null visitor is ignored. Otherwise the visitor receives the shared header data itself.
        /// </summary>
        public void AcceptVisitor(IPresenterVisitor visitor)
        {
            visitor?.VisitReportTab(reportHeaderData);
        }

        public void AcceptVisitorForReportModel(IPresenterVisitor visitor, bool reportModelOnly)
        {
            visitor?.VisitReportTab(reportHeaderData);
        }
    }
}
