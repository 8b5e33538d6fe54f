/*
 * Runs a list of save-model update rules against a loaded SaveModel and turns what they report
 * into text notes. Each rule is asked for a delegate through GetRuleFunc, and the non-null
 * delegates are gathered into a set. Each delegate is then invoked, and every one returns a
 * NotificationMessage. If any message is non-empty, the messages are laid out into UpdateNotes
 * between fixed notice lines.
 */
using System.Collections.Generic;
using System.Linq;
using RALRANOR_3RW.Model.SaveProject.UpdateRules;

namespace RALRANOR_3RW.Model.SaveProject
{
    public class SaveModelUpdater
    {
        private readonly IList<SaveModelUpdateRule> updateRules;
        /// <summary>
        /// Never cleared, so notes from successive UpdateModel calls on the same instance
        /// accumulate.
        /// </summary>
        private readonly List<string> updateNotes = new List<string>();

        public IEnumerable<string> UpdateNotes => updateNotes;

        public SaveModelUpdater(IList<SaveModelUpdateRule> ruleList) => updateRules = ruleList;

        public void UpdateModel(SaveModel oldModel)
        {
            var updateNotifications = new List<NotificationMessage>();
            // A set, so the same delegate instance returned by more than one rule is run only
            // once.
            var rules = new HashSet<UpdateRule>();

            foreach (var modelUpdateRule in updateRules)
            {
                var updateRule = modelUpdateRule.GetRuleFunc(oldModel);

                if (updateRule != null)
                {
                    rules.Add(updateRule);
                }
            }

            foreach (var rule in rules)
            {
                var result = rule();

                // Rules that changed nothing visible return NotificationMessage.Empty, and those
                // results are dropped.
                if (!result.Equals(NotificationMessage.Empty))
                    updateNotifications.Add(result);
            }

            // With no real messages, no notes are written at all, not even the header lines.
            if (updateNotifications.Any())
            {
                OrganizeNotificationMessages(updateNotifications);
            }
        }

        /// <summary>
        /// Builds the layout: old-file notice, blank line, then, if any message has a FieldId, a
        /// data-modified header with those messages tab-indented and a blank line, then messages
        /// without a FieldId unindented, then the not-saved notice.
        /// </summary>
        private void OrganizeNotificationMessages(List<NotificationMessage> updateNotifications)
        {
            updateNotes.Add(NotificationMessage.ProjectSaveFileIsOldNotice.Message);
            updateNotes.Add(NotificationMessage.Empty.Message);
            if (updateNotifications.Any(s => !string.IsNullOrEmpty(s.FieldId)))
            {
                updateNotes.Add(NotificationMessage.ProjectSaveDataModifiedNotice.Message);
                updateNotes.AddRange(updateNotifications.Where(s => !string.IsNullOrEmpty(s.FieldId)).Select(s => "\t" + s.Message));
                updateNotes.Add(NotificationMessage.Empty.Message);
            }
            updateNotes.AddRange(updateNotifications.Where(s => string.IsNullOrEmpty(s.FieldId)).Select(s => s.Message));
            updateNotes.Add(NotificationMessage.UpdatedProjectWillNotBeSavedNotice.Message);
        }
    }
}
