/*
 * Opens the help window through the help service. It passes the active UI language key, read from
 * the settings on each Execute, together with the topic and the error callback from the command
 * data.
 */
using RALRANOR_3RW;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class ShowHelpFileCommand : ICommand<ShowHelpFileCommandData>
    {
        private readonly IShowHelpService helpService;
        private readonly IApplicationSettings applicationSettings;

        public ShowHelpFileCommand( IShowHelpService service, IApplicationSettings settings)
        {
            this.helpService = service;
            this.applicationSettings = settings;
        }

        public void Execute( ShowHelpFileCommandData commandData )
        {
            this.helpService.OpenHelpFileWindow( this.applicationSettings.ActiveUILanguage.Key, commandData.Topic, commandData.ErrorAction );
        }
    }
}
