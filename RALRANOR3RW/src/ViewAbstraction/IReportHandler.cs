/*
 * Takes a project name, the report content text, its model and an error callback.
 */
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.View.ViewModel;
using System;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IReportHandler
    {
        void HandleReportContent(string projectName, string reportContent, ReportModel model, Action errorAction);
    }
}
