/*
 * Declares how a caller opens a help window for a language and topic.
 */
using System;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IShowHelpService
    {
        void OpenHelpFileWindow(string activeLanguage, string topic, Action action);
    }
}
