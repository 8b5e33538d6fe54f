/*
 * Declares two shared presenter enums and the service contracts that presenters call to get items,
 * import data and read templates. Many methods return a Task of FormResult or ImportResult, so a
 * caller awaits the call and then reads the wrapped item. Presenter state is handed out through a
 * visitor: an IVisitablePresenter accepts an IPresenterVisitor, whose Visit methods each receive
 * one piece of state, and a second accept method serves report building.
 */
using RALRANOR_3RW.ViewAbstraction;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Presenter
{
    #region ENUMS

    /// <summary>
    /// Ok has no initializer and is first, so it is the default value 0; Cancel is 1 and Wait is 2.
    /// </summary>
    public enum ResultState
    {
        Ok,
        Cancel,
        Wait
    }

    /// <summary>
    /// None gets 0 implicitly; the other values are set explicitly, are not in declaration order
    /// and leave gaps, so a conversion from int only works with exactly these numbers.
    /// </summary>
    public enum HelpFileTopic
    {
        None,
        IdScreenData = 1,
        IdScreenGraph = 2,
        IdScreenSelection = 3,
        IdScreenReport = 4,
        IdDlgCreateEditMotor = 6,
        IdDlgCreateEditLoad = 20,
        IdDlgMotorSelection = 10,
        IdDlgAdditionalParametersSelection = 30,
    }

    #endregion
}

namespace RALRANOR_3RW.Presenter.Interface
{
    public interface IAdditionalFunctionsSelectionService
    {
        /// <summary>
        /// The optional flags default to shouldValidate false and isFirstInLoop true; rampUpTime is
        /// passed alongside the current functions.
        /// </summary>
        Task<FormResult<AdditionalFunctions>> GetAdditionalFunctions(AdditionalFunctions af, double rampUpTime, bool shouldValidate = false, bool isFirstInLoop = true);
    }

    public interface ICurveEditService
    {
        Task<FormResult<Curve>> GetCurve(Curve inputCurve);
    }

    public interface IDataQualityInfoService
    {
        public void ShowInfo(string[] messages);
    }

    public interface IImportMotorTemplateService
    {
        public Task<FormResult<Motor>> ImportMotor(MotorInput motorFromTemplate, Motor initialMotor);
      
        public FormResult<Motor> ImportMotorWithoutForm(MotorInput motorFromTemplate, Motor initialMotor);
        public bool ValidateMotorsData(IEnumerable<MotorInput> motorsDataList, Motor initialMotor);
    }

    public interface IImportService<T> where T : class, IPersistableObject
    {
        /// <summary>
        /// coupledItemSpeed defaults to double.NaN, which compares unequal to every value, itself
        /// included, so an omitted speed can only be detected with double.IsNaN, not with ==.
        /// </summary>
        Task<ImportResult<T>> ImportItem(T item, IUserInteractionService userInteractionService, double coupledItemSpeed = double.NaN);
    }

    public interface IItemCreationService<T> where T : IPersistableObject
    {
        /// <summary>
        /// Uses the same NaN default for coupledItemSpeed as ImportItem; isSelected defaults to
        /// false.
        /// </summary>
        Task<FormResult<T>> CreateItem(FormType type, T currentItem, double coupledItemSpeed = double.NaN, bool isSelected = false);
    }

    public interface ILoadSelectionService
    {
        /// <summary>
        /// speedOfMotor defaults to 0.0 here, unlike the NaN default for coupled speeds in the
        /// import and creation services.
        /// </summary>
        Task<FormResult<Load>> GetLoad(Load inputLoad, double speedOfMotor = 0.0);
    }

    public interface ILoadTemplateReadingService
    {
        IEnumerable<object> GetLoadData(string filePath);
        public bool IsMinimumRequiredExcelInstalled { get; }
    }

    public interface IMotorImportErrorContainer
    {
        List<MotorImportError> GetAllErrors();
        MotorImportError GetFirstError();
        int ErrorCount { get; }
        void AddError(MotorImportError motorImportError);
        void ClearErrors();
    }

    public interface IMotorSelectionService
    {
        /// <summary>
        /// selector is an expression tree over Motor returning a double, so an implementation can
        /// inspect which property it names as well as compile and evaluate it.
        /// </summary>
        Task<FormResult<Motor>> GetMotor(Supply supply, Motor motor, System.Linq.Expressions.Expression<Func<Motor, double>> selector);
    }

    public interface IMotorTemplateReadingService
    {
        IEnumerable<object> GetMotorData(string filePath);
        public bool IsMinimumRequiredExcelInstalled { get; }
    }

    public interface IOrderSoftStarterService
    {
        public void Order(string url);
    }

    /// <summary>
    /// The data tab gets the motor plus the rated-current selection flag, the graph tab the
    /// calculation model, the selection tab the filterer, and the report tab the header data.
    /// </summary>
    public interface IPresenterVisitor
    {
        void VisitDataTab(Motor motor, bool isAutoSelectionWrtRatedCurrent);
        void VisitGraphTab(CalculationModel model);
        void VisitSelectionTab(SoftStarterFilterer filterer);
        void VisitReportTab(ReportHeaderData reportData);
        void VisitDataQuality(DataQualityModel model);
    }

    /// <summary>
    /// HasSavedModel is read-only, so through this interface the saved state changes only via the
    /// SavedModel setter or ResetSavedState.
    /// </summary>
    public interface ISimulationState
    {
        SaveModel SavedModel { get; set; }
        bool HasSavedModel { get; }
        void ResetSavedState();
    }

    public interface IVisitablePresenter
    {
        void AcceptVisitor(IPresenterVisitor visitor);
        /// <summary>
        /// isStarterSelectionDone lets a presenter give its state as if the starter selection were
        /// finished (the report model asks for it).
        /// </summary>
        void AcceptVisitorForReportModel(IPresenterVisitor visitor, bool isStarterSelectionDone);
    }
}
