using System;
using System.Globalization;
using System.Linq.Expressions;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Presenter
{
    /// <summary>
    /// Base of the presenters: it holds the presenter's own notifications, raises them and the
    /// models' notifications to whoever shows them, and pushes text typed in a view into a model
    /// property through the model's validating UpdateProperty.
    /// </summary>
    public abstract class PresenterBase
    {
        /// <summary>
        /// Notifications that belong to the presenter rather than to a model, such as a name clash
        /// or an automatic adjustment.
        /// </summary>
        protected Notification notification = new Notification();

        public event EventHandler<NotificationRaisedEventArgs> NotificationRaised;

        protected void OnNotificationRaised(NotificationRaisedEventArgs e)
        {
            NotificationRaised?.Invoke(this, e);
        }

        protected void RaiseNotifyEvent()
        {
            RaiseNotifyEvent(notification);
        }

        protected void RaiseNotifyEvent(Notification source)
        {
            OnNotificationRaised(new NotificationRaisedEventArgs { Notification = source });
        }

        /// <summary>
        /// Used to handle "not applicable" locale properly in MVP structure: the not-applicable key
        /// is localized, null stays null and any other text is returned as given.
        /// </summary>
        public static string HandleNotApplicableStringLocalization(string text)
        {
            if (text == null)
                return null;

            return text.Equals("NotApplicable_Description") ? LocalizationHelper.GetString(text) : text;
        }

        /// <summary>
        /// Writes the text of a view field into a numeric model property. Empty or unreadable text
        /// becomes NaN, which the model reports as a required value. The model's notifications are
        /// raised before the callbacks run, so a callback that raises its own notifications is
        /// shown last. onValid runs when the field has no error afterwards, onInvalid otherwise.
        /// </summary>
        protected void UpdateModel<T>(T model, Expression<Func<T, double>> selector, string text, Action onValid = null, Action onInvalid = null) where T : ModelBase<T>
        {
            model.UpdateProperty(selector, ParseViewValue(text));
            RaiseNotifyEvent(model);
            (model.HasErrors(selector) ? onInvalid : onValid)?.Invoke();
        }

        /// <summary>
        /// Writes the text of a view field into a text model property; the model checks that it is
        /// given and within its character limit.
        /// </summary>
        protected void UpdateModel<T>(T model, Expression<Func<T, string>> selector, string text, Action onValid = null, Action onInvalid = null) where T : ModelBase<T>
        {
            model.UpdateProperty(selector, text);
            RaiseNotifyEvent(model);
            (model.HasErrorsForField(model.GetDescription(selector)) ? onInvalid : onValid)?.Invoke();
        }

        /// <summary>
        /// Updates the model only when the view value differs from the value the view shows for
        /// the model (scaled, in the model's metric), so re-entering the shown value neither
        /// rewrites the unrounded stored value nor raises notifications again.
        /// </summary>
        protected void UpdateModelIfValuesAreNotEqual<T>(T model, Expression<Func<T, double>> selector, string text) where T : ModelBase<T>
        {
            if (!ParseViewValue(text).Equals(model.GetScaledValue(selector)))
            {
                UpdateModel(model, selector, text);
            }
        }

        /// <summary>
        /// Views show numbers in the culture of DoubleExtensions, so they are read back in it.
        /// </summary>
        private static double ParseViewValue(string text)
        {
            return double.TryParse(text, NumberStyles.Float, DoubleExtensions.Culture, out double value) ? value : double.NaN;
        }
    }
}
