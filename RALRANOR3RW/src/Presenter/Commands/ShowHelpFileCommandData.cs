/*
 * Carries the help topic, which is null when omitted, and the error callback handed on to the help
 * service.
 */
using System;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class ShowHelpFileCommandData
    {
        public String Topic { get; private set; }

        public Action ErrorAction { get; private set; }

        public ShowHelpFileCommandData( Action action, String topic = null )
        {
            this.ErrorAction = action;
            this.Topic = topic;
        }
    }
}
