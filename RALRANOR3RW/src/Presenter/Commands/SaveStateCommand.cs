/*
 * Collects the project state from the tab presenters by acting as their visitor and stores the
 * resulting SaveModel in the shared simulation state. VisitPresenters calls AcceptVisitor on each
 * presenter, which can call back one of the Visit methods. Those methods fill fields that
 * GenerateSaveModel bundles with the save and application versions. Execute clears the collected
 * references afterwards, and SaveFileCommand reuses the same steps to write a file instead.
 */
using System;
using System.Collections.Generic;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    /// <summary>
    /// Command class responsible for collecting all required state to continue simulation:
    /// 1. Required state to run simulation
    /// 2. Selected UI Metric unit
    /// 3. Selected Soft Starter Type
    /// Is the base class for the save to file/save state to storage operations
    /// </summary>
    public class SaveStateCommand : ICommand<SaveStateCommandData>, IPresenterVisitor
    {
        #region fields
        protected readonly IApplicationSettings applicationSettings;
        /// <summary>
        /// Set from the command data at the start of each Execute and cleared at the end;
        /// VisitPresenters needs it set.
        /// </summary>
        protected IEnumerable<IVisitablePresenter> tabPresenters;
        protected IUserInteractionService view;
        /// <summary>
        /// Filled by the Visit methods; a field no presenter visits stays null and goes into the
        /// generated model as null.
        /// </summary>
        protected CalculationModel calculationModel;
        protected Motor viewMotor;
        protected SoftStarterFilterer softStarterFilterer;
        protected ReportHeaderData reportHeaderData;
        protected DataQualityModel qualityModel;
        protected bool isAutoSelectionWrtRatedCurrentOfMotor;
        protected SaveModel savedModel;
        /// <summary>
        /// LoadSavedStateCommand reads SavedModel from here; SaveFileCommand passes null for it.
        /// </summary>
        protected ISimulationState globalState;
        #endregion

        #region constructor
        public SaveStateCommand(IApplicationSettings settings, IUserInteractionService interactionService, ISimulationState state)
        {
            applicationSettings = settings;
            view = interactionService;
            globalState = state;
        }
        #endregion

        #region methodes
        public virtual void Execute(SaveStateCommandData commandData)
        {
            // Without command data there are no presenters to visit, so failure is reported
            // instead of saving.
            if (commandData == null)
            {
                ShowNotification(NotificationMessage.SaveUserInfoFailed);
                return;
            }
            tabPresenters = commandData.Presenters;

            try
            {
                SaveSimulationState();
            }
            catch (Exception)
            {
                ShowNotification(NotificationMessage.SaveUserInfoFailed);
            }
            finally
            {
                // Runs after success or failure so no references to the live model are kept.
                calculationModel = null; viewMotor = null;
                softStarterFilterer = null; reportHeaderData = null;
                qualityModel = null; tabPresenters = null;
            }
        }

        private void SaveSimulationState()
        {
            VisitPresenters();
            savedModel = GenerateSaveModel();
            this.globalState.SavedModel = savedModel;
        }

        /// <summary>
        /// The save version stamped here is what LoadSavedStateCommand later compares with its own
        /// SaveVersion.
        /// </summary>
        protected SaveModel GenerateSaveModel()
        {
            return new SaveModel(applicationSettings.SaveVersion, applicationSettings.ApplicationVersion, calculationModel, viewMotor,
                                 softStarterFilterer, reportHeaderData, qualityModel, isAutoSelectionWrtRatedCurrentOfMotor);
        }

        protected void VisitPresenters()
        {
            // If two presenters call the same Visit method, the later one's value is kept.
            foreach (var presenter in tabPresenters)
            {
                presenter.AcceptVisitor(this);
            }
        }

        protected void ShowNotification(NotificationMessage msg)
        {
            view.ShowNotification(msg);
        }

        /// <summary>
        /// The data tab supplies the view motor and whether automatic selection by rated current is
        /// on.
        /// </summary>
        public void VisitDataTab(Motor motor, bool isAutoSelectionWrtRatedCurrent)
        {
            viewMotor = motor;
            isAutoSelectionWrtRatedCurrentOfMotor = isAutoSelectionWrtRatedCurrent;
        }

        public void VisitGraphTab(CalculationModel model)
        {
            calculationModel = model;
        }

        public void VisitSelectionTab(SoftStarterFilterer filterer)
        {
            softStarterFilterer = filterer;
        }

        public void VisitReportTab(ReportHeaderData reportData)
        {
            reportHeaderData = reportData;
        }

        public void VisitDataQuality(DataQualityModel model)
        {
            qualityModel = model;
        }
        #endregion
    }

    public class SaveStateCommandData
    {
        #region properties
        public IEnumerable<IVisitablePresenter> Presenters { get; private set; }
        #endregion

        #region constructor
        public SaveStateCommandData(IEnumerable<IVisitablePresenter> tabPresenters)
        {
            Presenters = tabPresenters;
        }
        #endregion
    }
}
