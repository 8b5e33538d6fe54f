/*
 * Base class for save-file migration rules. GetRuleFunc checks the saved model's version with
 * AppliesTo and, on a match, asks the subclass for an UpdateRule delegate; otherwise it returns
 * null. The delegate makes the actual change when invoked and reports a NotificationMessage. The
 * static helpers read and write members by name through reflection so that rules can reach members
 * that are not public.
 */
namespace RALRANOR_3RW.Model.SaveProject.UpdateRules
{
    public abstract class SaveModelUpdateRule
    {
        protected abstract bool AppliesTo(string modelVersion);

        protected abstract UpdateRule? OperateRule(SaveModel model);

        /// <summary>
        /// Virtual so that a subclass can replace the version gate; a null result means either the
        /// version did not match or OperateRule itself returned null.
        /// </summary>
        public virtual UpdateRule? GetRuleFunc(SaveModel model)
        {
            return AppliesTo(model.Version) ? OperateRule(model) : null;
        }

        /// <summary>
        /// The lookup uses T, the static type, not the runtime type. A missing property gives
        /// false. A property that exists but is not bool, or that holds null, throws on the cast.
        /// </summary>
        protected static bool GetPropertyValue<T>(T instance, string propertyName)
        {
            var type = typeof(T);
            var property = type.GetProperty(propertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            return property != null && (bool)property.GetValue(instance)!;
        }

        /// <summary>
        /// Unlike GetPropertyValue, a missing public field throws ArgumentNullException naming
        /// propertyName instead of returning a default.
        /// </summary>
        protected static object? GetFieldValue<T>(T instance, string propertyName)
        {
            var type = typeof(T);
            var field = type.GetField(propertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

            if (field == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            return field.GetValue(instance);
        }

        /// <summary>
        /// Only fields declared on T itself are found, because non-public fields of base types are
        /// not returned.
        /// </summary>
        protected static object? GetPrivateFieldValue<T>(T instance, string propertyName)
        {
            var type = typeof(T);
            var field = type.GetField(propertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

            if (field == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            return field.GetValue(instance);
        }

        /// <summary>
        /// No type check is done here; SetValue throws if value cannot be assigned to the field's
        /// type.
        /// </summary>
        protected static void SetPrivateFieldValue<T>(T instance, string propertyName, object value)
        {
            var type = typeof(T);
            var field = type.GetField(propertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

            if (field == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            field.SetValue(instance, value);
        }
    }
}
