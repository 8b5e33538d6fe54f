/*
 * Defaults for report header fields: the same project, customer and author strings as the report
 * tab, but without the date, coordination, SCCR or language settings, and bound to its own
 * ReportTabDefaultsControlPresenter.
 */
using RALRANOR_3RW.Presenter;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IReportTabDefaultsControl
    {
        ReportTabDefaultsControlPresenter Presenter { get; set; }

        string ProjectName { get; set; }
        string CustomerName { get; set; }
        string CustomerCompany { get; set; }
        string CustomerDepartment { get; set; }
        string CustomerCityPostCode { get; set; }
        string CustomerCountry { get; set; }
        string CustomerStreet { get; set; }
        string CustomerPhone { get; set; }
        string CustomerEmail { get; set; }
        string CustomerReferenceNo { get; set; }

        string AuthorName { get; set; }
        string AuthorCompany { get; set; }
        string AuthorDepartment { get; set; }
        string AuthorCityPostCode { get; set; }
        string AuthorCountry { get; set; }
        string AuthorStreet { get; set; }
        string AuthorPhone { get; set; }
        string AuthorEmail { get; set; }
        string AuthorReferenceNo { get; set; }
    }
}
