/*
 * Project file view: IsMetricSystemChangeOk receives an okAction callback for a metric system
 * change, and update messages are shown as a list.
 */
using System;
using System.Collections.Generic;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IProjectFileForm : IUserInteractionService
    {
        void IsMetricSystemChangeOk(Action okAction);
        string ActiveMetricSystem { get; set; }
        void ShowUpdateNotice(IEnumerable<string> messages);
        void OpenProjectFile(string filePath);
    }
}
