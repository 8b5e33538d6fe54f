using System;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Presenter
{
    /// <summary>
    /// Carries the notifications a presenter raises. The payload is either the presenter's own
    /// notification set or a model, since every model is a Notification.
    /// </summary>
    public class NotificationRaisedEventArgs : EventArgs
    {
        public Notification Notification { get; set; }
    }
}
