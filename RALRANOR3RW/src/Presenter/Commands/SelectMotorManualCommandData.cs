/*
 * Bundles what a manual motor-selection command needs: the supply and motor from the view, an
 * expression picking the Motor value being edited, and presenter callbacks for showing a
 * notification and pushing an updated motor back. All values come from the constructor and the
 * setters are private, so the properties cannot be reassigned after creation.
 */
using System;
using System.Linq.Expressions;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class SelectMotorManualCommandData
    {
        public Supply SupplyData { get; private set; }

        public Motor ViewMotor { get; private set; }

        public Expression<Func<Motor, double>> SelectorExpression { get; private set; }

        /// <summary>
        /// The presenter's notification delegate.
        /// </summary>
        public Action<NotificationMessage> ShowNotification { get; private set; }

        /// <summary>
        /// The presenter's motor update delegate.
        /// </summary>
        public Action<Motor> UpdateMotor { get; private set; }

        public SelectMotorManualCommandData(
            Supply initialSupply,
            Motor initialMotor,
            Expression<Func<Motor, double>> selector,
            Action<NotificationMessage> showNotificationAction,
            Action<Motor> updateMotorAction )
        {
            this.SupplyData = initialSupply;
            this.ViewMotor = initialMotor;
            this.SelectorExpression = selector;
            this.ShowNotification = showNotificationAction;
            this.UpdateMotor = updateMotorAction;
        }
    }
}
