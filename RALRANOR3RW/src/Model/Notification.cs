/*
 * Holds a list of notification messages, each with a type and a field id, and allows only one
 * message per notification id and field id pair, because adding a message replaces any matching
 * one. Callers can ask whether there are any messages or any errors, remove messages by id, or
 * clear all messages or only the information and warning ones. Equality and the hash code compare
 * the message lists in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALRANOR_3RW.Model
{
    [Serializable]
    public class Notification
    {
        private readonly IList<NotificationMessage> notificationMessages;

        public IEnumerable<NotificationMessage> NotificationMessages => notificationMessages;

        public Notification()
        {
            notificationMessages = new List<NotificationMessage>();
        }

        public bool HasNotifications => notificationMessages.Any();

        public bool HasErrors()
        {
            return notificationMessages.Any(nm => nm.Type == NotificationType.Error);
        }

        public bool HasErrorsForField(string valueDescriptionId)
        {
            return notificationMessages.Any(s => s.FieldId == valueDescriptionId && s.Type == NotificationType.Error);
        }

        public void AddNotification(NotificationMessage msg)
        {
            // Removing first makes a new message replace an older one with the same notification
            // id and field id, so no duplicate is added.
            RemoveNotification(msg.NotificationId, msg.FieldId);
            notificationMessages.Add(msg);
        }

        public void RemoveNotification(string notificationId, string valueDescriptionId = "")
        {
            // With the default empty field id, only messages whose FieldId is the empty string
            // match. If nothing matches, Remove gets null and the list stays unchanged.
            notificationMessages.Remove(NotificationMessages.Where(x => x.NotificationId == notificationId && x.FieldId == valueDescriptionId).DefaultIfEmpty(null).FirstOrDefault());
        }

        public void ClearNotifications()
        {
            notificationMessages.Clear();
        }

        public void ClearInformationWarningMessages()
        {
            // ToList copies the matches first, so removing items from the list does not break the
            // loop over it.
            foreach (var notification in notificationMessages.Where(x => x.Type == NotificationType.Information || x.Type == NotificationType.Warning).ToList())
            {
                notificationMessages.Remove(notification);
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((Notification) obj);
        }

        protected bool Equals(Notification other)
        {
            // The order counts: the same messages in a different order are not equal.
            return other.notificationMessages.SequenceEqual(notificationMessages);
        }

        public override int GetHashCode()
        {
            // Combines each message's hash in list order, which matches the order-sensitive
            // Equals.
            return notificationMessages == null ? 0 : notificationMessages.Aggregate(1, (current, n) => current * 397 ^ n.GetHashCode());
        }
    }
}
