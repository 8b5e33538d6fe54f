/*
 * For saves of 01.01 to 01.07, trims each report header string that is longer than the limit
 * ReportHeaderData gives for it. When the rule runs, it resets the header's private
 * notificationMessages list and then checks the nineteen header fields in turn. CheckField shares
 * state with the closure through the headerData and isUpdated fields. A single truncation anywhere
 * makes the rule return ReportHeaderDataLimitedNotice.
 */
using System.Linq.Expressions;

namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public class ReportHeaderDataUpdateRule : SaveModelUpdateRule
    {
        /// <summary>
        /// Assigned by the closure before any CheckField call, and CheckField depends on it, so
        /// CheckField cannot be used before the rule runs.
        /// </summary>
        private ReportHeaderData headerData = default!;
        /// <summary>
        /// Only ever set to true, so once a run from this instance truncates a value, later runs of
        /// the same instance also return the notice.
        /// </summary>
        private bool isUpdated;

        protected override bool AppliesTo(string modelVersion)
        {
            return new[] { "01.01", "01.02", "01.03", "01.04", "01.05", "01.06", "01.07" }.Any(s => s == modelVersion);
        }

        protected override UpdateRule? OperateRule(SaveModel model)
        {
            return () =>
            {
                headerData = model.ReportHeaderData;
                // The field is looked up on Notification rather than on ReportHeaderData, because
                // reflection does not return a base type's private fields from a derived type.
                SetPrivateFieldValue<Notification>(headerData, "notificationMessages", new List<NotificationMessage>());
                CheckField(s => s.ProjectName);
                CheckField(s => s.CustomerName);
                CheckField(s => s.CustomerCompany);
                CheckField(s => s.CustomerDepartment);
                CheckField(s => s.CustomerCityPostCode);
                CheckField(s => s.CustomerCountry);
                CheckField(s => s.CustomerStreet);
                CheckField(s => s.CustomerPhone);
                CheckField(s => s.CustomerEmail);
                CheckField(s => s.CustomerReferenceNo);
                CheckField(s => s.AuthorName);
                CheckField(s => s.AuthorCompany);
                CheckField(s => s.AuthorDepartment);
                CheckField(s => s.AuthorCityPostCode);
                CheckField(s => s.AuthorCountry);
                CheckField(s => s.AuthorStreet);
                CheckField(s => s.AuthorPhone);
                CheckField(s => s.AuthorEmail);
                CheckField(s => s.AuthorReferenceNo);

                return isUpdated ? NotificationMessage.ReportHeaderDataLimitedNotice : NotificationMessage.Empty;
            };
        }

        /// <summary>
        /// Truncates a single field to its own limit. Example: a 60-character CustomerName with a
        /// limit of 50 is cut to its first 50 characters through UpdateProperty, and isUpdated
        /// becomes true. Null, empty or short values are left alone.
        /// </summary>
        private void CheckField(Expression<Func<ReportHeaderData, string>> propertySelector)
        {
            string value = headerData.GetStringValue(propertySelector);
            // The limit is read from the field being checked.
            int limit = headerData.GetMaxCharacterLimit(propertySelector);

            if (!string.IsNullOrEmpty(value) && value.Length > limit)
            {
                isUpdated = true;
                headerData.UpdateProperty(propertySelector, value[..limit]);
            }
        }
    }
}
