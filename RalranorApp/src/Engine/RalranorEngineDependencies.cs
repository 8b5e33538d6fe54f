using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// What the platform gives the engine: who it runs on, its version, where settings live, and
    /// the services that leave the app (ordering in a browser, printing the report, file dialogs).
    /// </summary>
    public class RalranorEngineDependencies
    {
        public RalranorApplicationPlatform ApplicationPlatform { get; set; }

        public string ApplicationVersion { get; set; }

        public IApplicationSettingStorage SettingStorage { get; set; }

        public IOrderSoftStarterService OrderService { get; set; }

        public IReportHandler ReportHandler { get; set; }

        public IFileDialogService FileDialogService { get; set; }
    }
}
