/*
 * Either runs a report from its model with an error callback or returns the report as HTML text.
 */
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.View.ViewModel;
using System;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IReportRunner
    {
        void RunReport(ReportModel reportModel, Action errorAction);
        string GetReportHtmlContent(ReportModel reportModel);
    }
}
