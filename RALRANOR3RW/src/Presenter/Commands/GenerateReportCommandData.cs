/*
 * Bundles the inputs for report generation: the presenters to visit, the culture used to format
 * the report, and an action to run on error. The constructor stores each argument as given,
 * without checks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class GenerateReportCommandData
    {
        public Action ErrorAction          { get; }
        public CultureInfo ReportCulture   { get; }
        public IEnumerable<IVisitablePresenter> Presenters { get; }

        public GenerateReportCommandData(IEnumerable<IVisitablePresenter> presenters, CultureInfo reportCulture, Action errorAction)
        {
            Presenters = presenters;
            ReportCulture = reportCulture;
            ErrorAction = errorAction;
        }
    }
}
