/*
 * Shows a ReportHeaderData in the defaults view and copies edits back into it. Init fills the
 * nineteen view fields from the object, and each TextChange writes all nineteen back. Init must
 * run before TextChange, because TextChange writes through the reference that Init stores. The
 * object is not copied, so edits land in the caller's instance at once, with no separate commit
 * step.
 */
using RALRANOR_3RW.Model;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter
{
    /// <summary>
    /// Presents the report header defaults of the user defaults dialog. The SI and ASMS defaults
    /// share one ReportHeaderData, so the edits are written back into the instance given to Init.
    /// </summary>
    public class ReportTabDefaultsControlPresenter : PresenterBase
    {
        private readonly IReportTabDefaultsControl view;
        /// <summary>
        /// The caller's own object, replaced on each Init; TextChange writes into whichever
        /// instance was given last.
        /// </summary>
        private ReportHeaderData reportHeaderData;

        public ReportTabDefaultsControlPresenter(IReportTabDefaultsControl view)
        {
            this.view = view;
            // Links the view back to this presenter, so the view's edit events can reach
            // TextChange.
            view.Presenter = this;
        }

        public void Init(ReportHeaderData headerData)
        {
            reportHeaderData = headerData;
            // The field order here matches TextChange. A field added to one method needs the same
            // line in the other, or it is shown but never saved, or saved but never shown.
            view.ProjectName = reportHeaderData.ProjectName;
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
        }

        /// <summary>
        /// As on the report tab, every text edit copies all fields, not just the one that changed.
        /// </summary>
        public void TextChange()
        {
            // Every field is read from the view, so a field the user left untouched is written
            // back with the value the view currently shows, which is normally the one Init put
            // there.
            reportHeaderData.ProjectName = view.ProjectName;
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
        }
    }
}
