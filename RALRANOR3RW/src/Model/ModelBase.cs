using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using System.Linq.Expressions;
using RALRANOR_3RW.Helpers;

namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Base for models whose numeric properties are stored in SI. Each property's limits, unit,
    /// default, conversion scale, precision and description come from its attributes, with one
    /// MetricDefinitionAttribute per metric system. A property without the entry for the requested
    /// metric throws on lookup. T is the model type that the selectors refer to.
    /// </summary>
    [Serializable]
    public abstract class ModelBase<T> : Notification, System.ComponentModel.INotifyPropertyChanged where T : Notification
    {
        public const string NotApplicable = "NotApplicable_Description";

        public const string ContactTechSupport = "Report_ContactTechnical_Notice";

        /// <summary>
        /// Indicates the current metric system in which the model is used. Default value is SI.
        /// </summary>
        public MetricSystem Metric { get; protected set; }

        /// <summary>
        /// Occurs, when any property changes value.
        /// </summary>
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #region ModelBaseProperties

        /// <summary>
        /// Gets the upper allowed limit for the property on same metric as the value originally came from.
        /// </summary>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="selector">property</param>
        /// <returns>limit value</returns>
        public virtual double GetUpperLimit<TValue>(Expression<Func<T, TValue>> selector)
        {
            // The limit comes from the attribute for the current Metric. It is therefore in the
            // units the user types in, not in the stored SI value.
            return GetValue(GetPropertyInfo(selector), y => y.MaxValue, Metric);
        }

        /// <summary>
        /// Gets the lower allowed limit for the property on same metric as the value originally came from.
        /// </summary>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="selector">property</param>
        /// <returns>limit value</returns>
        public virtual double GetLowerLimit<TValue>(Expression<Func<T, TValue>> selector)
        {
            return GetValue(GetPropertyInfo(selector), y => y.MinValue, Metric);
        }

        /// <summary>
        /// Gets the default value for the property on same metric as the value originally came from.
        /// </summary>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="selector">property</param>
        /// <returns>default value</returns>
        public double GetDefault<TValue>(Expression<Func<T, TValue>> selector)
        {
            return GetValue(GetPropertyInfo(selector), y => y.DefaultValue, Metric);
        }

        /// <summary>
        /// Gets the measuring unit for the property on same metric as the value originally came from.
        /// </summary>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="selector">property</param>
        /// <returns>measuring unit</returns>
        public string GetUnit<TValue>(Expression<Func<T, TValue>> selector)
        {
            return GetValue(GetPropertyInfo(selector), y => y.Unit, Metric);
        }

        /// <summary>
        /// Gets all possible values and string values for provided enum
        /// </summary>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="selector">enum property</param>
        /// <returns>Dictionary with possible values
        /// (Key = possible value, Value = value string</returns>
        public Dictionary<string, string> GetValueDictionary<TValue>(Expression<Func<T, TValue>> selector)
        {
            Dictionary<string, string> valueDictionary = new Dictionary<string, string>();
            double[] possibleValues = GetPossibleValues(selector);
            string[] possibleValueStrings = GetPossibleValueStrings(selector);
            // Keys are the numeric values as text, paired by index with the strings.
            // PossibleValues needs at least as many entries as PossibleValueStrings. Two values
            // that format alike make Add throw.
            for (int i = 0; i < possibleValueStrings.Length; i++)
                valueDictionary.Add(possibleValues[i].ToStringCultureSpecific(), possibleValueStrings[i]);
            return valueDictionary;
        }

        #endregion

        /// <summary>
        /// Returns the value rounded according to the scale attribute defined on the property
        /// </summary>
        /// <param name="propertySelector">property, whose value will be returned</param>
        /// <returns>rounded value</returns>
        public virtual double GetScaledValue(Expression<Func<T, double>> propertySelector)
        {
            // AwayFromZero rounds 2.25 at scale 1 to 2.3, where the default banker's rounding
            // would give 2.2. Without a PrecisionAttribute the scale is 0 and the value rounds to
            // a whole number.
            return Math.Round(GetValueInMetric(propertySelector), GetScale(propertySelector), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Returns the value for specified metric system rounded according to the scale attribute defined on the property
        /// </summary>
        /// <param name="propertySelector">property, whose value will be returned</param>
        /// <param name="metric">metric for the requested value</param>
        /// <returns>rounded value</returns>
        public double GetScaledValue(Expression<Func<T, double>> propertySelector, MetricSystem metric)
        {
            return Math.Round(GetValueInMetric(propertySelector, metric), GetScale(propertySelector), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Returns the value rounded according to the scale attribute defined on the property, as string
        /// </summary>
        /// <param name="propertySelector">property, whose value will be returned</param>
        /// <returns>rounded value as string</returns>
        public virtual string GetScaledValueAsString(Expression<Func<T, double>> propertySelector)
        {
            var value = GetScaledValue(propertySelector);
            // An unset (NaN) value becomes null, so callers can show an empty field instead of
            // "NaN".
            return double.IsNaN(value) ? null : value.ToStringWithoutExponentialNotation();
        }

        /// <summary>
        /// Returns the value for current metric system
        /// </summary>
        /// <param name="propertySelector">property, whose value will be returned</param>
        /// <returns>unrounded value for current metric system</returns>
        public virtual double GetValueInMetric(Expression<Func<T, double>> propertySelector)
        {
            var value = (double)GetPropertyInfo(propertySelector).GetValue(this, null);
            // The stored value is SI. The ASMS figure is that value times the conversion scale
            // from the ASMS attribute.
            return Metric == MetricSystem.SI ? value : GetSIToASMSConversionScale(propertySelector) * value;
        }

        /// <summary>
        /// Returns the value for specified metric system 
        /// </summary>
        /// <param name="propertySelector">property, whose value will be returned</param>
        /// <param name="metric">metric for the requested value</param>
        /// <returns>unrounded value for specified metric system</returns>
        public virtual double GetValueInMetric(Expression<Func<T, double>> propertySelector, MetricSystem metric)
        {
            var value = (double)GetPropertyInfo(propertySelector).GetValue(this, null);
            return metric == MetricSystem.SI ? value : GetSIToASMSConversionScale(propertySelector) * value;
        }

        /// <summary>
        /// Returns the value
        /// </summary>
        /// <param name="propertySelector">property, whose value will be returned</param>
        /// <returns>value</returns>
        public string GetStringValue(Expression<Func<T, string>> propertySelector)
        {
            return (string)GetPropertyInfo(propertySelector).GetValue(this, null);
        }

        /// <summary>
        /// Copies property values from a source object
        /// </summary>
        /// <param name="source">the source</param>
        public virtual void CopyFrom(T source)
        {
            // Only public properties of T are copied, read through their public getter.
            // GetSetMethod(true) also returns a non-public setter, so properties with a private
            // setter are copied too.
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (property.CanWrite)
                {
                    property.GetSetMethod(true).Invoke(this, new[] { property.GetGetMethod().Invoke(source, null) });
                }
            }

            // Notifications are replaced, not merged, so the copy ends up with exactly the
            // source's messages.
            this.ClearNotifications();
            foreach (var notificationMessage in source.NotificationMessages)
            {
                this.AddNotification(notificationMessage);
            }
        }

        #region Overrides for Equals and HasCode

        /// <summary>
        /// Indicates if the current object is equal to the given object
        /// </summary>
        /// <param name="obj">the object to check against</param>
        /// <returns>true if equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The exact runtime types must match, so a derived instance is never equal to a base
            // instance, even with the same values.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            var modelBase = (ModelBase<T>)obj;

            // Metric takes part in equality, so the same stored values viewed in SI and in ASMS
            // are not equal. GetHashCode mixes Metric in for the same reason.
            return base.Equals(modelBase) && Metric == modelBase.Metric;
        }

        /// <summary>
        /// Overridden method (GetHashCode)
        /// </summary>
        /// <returns>part of the hash code</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiply by 397 wrap on overflow instead of throwing in a
                // checked build.
                var modelHashCode = base.GetHashCode() * 397 ^ (int)Metric;

                return modelHashCode;
            }
        }

        #endregion

        #region Updaters

        /// <summary>
        /// Updates the given property with the given value
        /// </summary>
        /// <param name="propertySelector">the property</param>
        /// <param name="value">the value (double)</param>
        public void UpdateProperty(Expression<Func<T, double>> propertySelector, double value)
        {
            var fieldDescription = GetDescription(propertySelector);

            // NaN stands for a cleared field. The out-of-range notice no longer applies, and a
            // required notice takes its place.
            if (double.IsNaN(value))
            {
                this.RemoveNotification(NotificationMessage.ValueOutOfRangeNotificationId, fieldDescription);
                this.AddNotification(NotificationMessage.ValueIsRequired(fieldDescription));
            }
            else
            {
                this.RemoveNotification(NotificationMessage.ValueIsRequiredNotificationId, fieldDescription);
                // Any new numeric entry drops the starting-current auto-adjusted notice. That
                // notice is removed under an empty field id, not this field's.
                this.RemoveNotification(NotificationMessage.RelStartingCurrentAutoAdjustedNotificationId, "");

                // The range check runs on the value as entered, against limits in the same metric,
                // before the value is converted to SI.
                if (!IsInRange(propertySelector, value))
                {
                    // An upper limit of double.MaxValue means there is no upper bound, so the
                    // message names only the lower limit.
                    if (this.GetUpperLimit(propertySelector).Equals(double.MaxValue))
                    {
                        this.AddNotification(NotificationMessage.ValueOutOfRange(
                                             fieldDescription,
                                             this.GetLowerLimit(propertySelector).ToStringCultureSpecific(),
                                             this.GetUnit(propertySelector),
                                             "",
                                             ""));
                    }
                    else
                    {
                        this.AddNotification(NotificationMessage.ValueOutOfRange(
                                             fieldDescription,
                                             this.GetLowerLimit(propertySelector).ToStringCultureSpecific(),
                                             this.GetUnit(propertySelector),
                                             this.GetUpperLimit(propertySelector).ToStringCultureSpecific(),
                                             this.GetUnit(propertySelector)));
                    }
                }
                else
                {
                    this.RemoveNotification(NotificationMessage.ValueOutOfRangeNotificationId, fieldDescription);
                }
            }

            // The value is stored even when it is NaN or out of range. The notices mark it
            // invalid; the write is not rejected.
            this.SetValueInConfiguredMetric(propertySelector, value);
        }

        /// <summary>
        /// Updates the given property with the given value
        /// </summary>
        /// <param name="propertySelector">the property</param>
        /// <param name="value">the value (string)</param>
        public void UpdateProperty(Expression<Func<T, string>> propertySelector, string value)
        {
            var fieldDescription = GetDescription(propertySelector);
            // FirstOrDefault gives 0 when the property has no CharacterLimitAttribute. In that
            // case every non-blank value is reported as too long.
            var maxLimit = GetMaxCharacterLimit(propertySelector);

            // Null, empty and whitespace-only strings all count as missing. The required notice is
            // added, but the value is still stored below.
            if (string.IsNullOrWhiteSpace(value))
            {
                AddNotification(NotificationMessage.ValueIsRequired(fieldDescription));
            }
            else
            {
                RemoveNotification(NotificationMessage.ValueIsRequiredNotificationId, fieldDescription);

                if (value.Length > maxLimit)
                {
                    AddNotification(NotificationMessage.CharacterLimitPassed(fieldDescription, maxLimit));
                }
                else
                {
                    RemoveNotification(NotificationMessage.CharacterLimitPassedId, fieldDescription);
                }
            }

            GetPropertyInfo(propertySelector).SetValue(this, value, null);
        }

        /// <summary>
        /// Indicates whether the given value is within the allowable limits
        /// </summary>
        /// <param name="selector">member expression to identify the property from</param>
        /// <param name="value">the value to be checked</param>
        protected bool IsInRange<TValue>(Expression<Func<T, TValue>> selector, double value)
        {
            var upperLimit = GetUpperLimit(selector);
            var lowerLimit = GetLowerLimit(selector);

            // Both limits are inclusive. NaN fails both comparisons and so counts as in range;
            // UpdateProperty handles NaN before calling this.
            if (value > upperLimit || value < lowerLimit)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the property value as an SI unit
        /// </summary>
        /// <param name="propertySelector">the property to be changed</param>
        /// <param name="value">the value to convert and set</param>
        protected virtual void SetValueInConfiguredMetric(Expression<Func<T, double>> propertySelector, double value)
        {
            // Input in ASMS is converted first, so the backing property holds SI.
            var parsedValue = this.Metric == MetricSystem.SI
                                ? value
                                : ConvertASMSMetricToSI(propertySelector, value);

            GetPropertyInfo(propertySelector).SetValue(this, parsedValue, null);
        }

        /// <summary>
        /// Converts a value from ASMS to SI
        /// </summary>
        /// <param name="propertySelector">the property in the current class</param>
        /// <param name="parsedValue">the value to parse to SI</param>
        /// <returns>the value parsed to SI</returns>
        private double ConvertASMSMetricToSI(Expression<Func<T, double>> propertySelector, double parsedValue)
        {
            return this.Metric == MetricSystem.SI ? parsedValue : parsedValue * GetASMSToSIConversionScale(propertySelector);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// ASMS-to-SI uses the SI attribute's scale, and SI-to-ASMS below uses the ASMS
        /// attribute's. A value round-trips only if the two are reciprocal: with 0.5 and 2, an ASMS
        /// entry of 3 is stored as 1.5 and shown again as 3.
        /// </summary>
        private double GetASMSToSIConversionScale(Expression<Func<T, double>> propertySelector)
        {
            return GetValue(GetPropertyInfo(propertySelector), y => y.ConversionScale, MetricSystem.SI);
        }

        private double GetSIToASMSConversionScale(Expression<Func<T, double>> propertySelector)
        {
            return GetValue(GetPropertyInfo(propertySelector), y => y.ConversionScale, MetricSystem.ASMS);
        }

        #endregion

        #region private static methods

        protected void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Raises PropertyChanged for the property named by an expression such as () =&gt; this.Prop.
        /// </summary>
        protected void OnPropertyChanged<TValue>(Expression<Func<TValue>> property)
        {
            this.OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        /// <summary>
        /// Without a name, the calling property's name is used.
        /// </summary>
        protected bool SetField<TValue>(ref TValue field, TValue value, [System.Runtime.CompilerServices.CallerMemberName] string propName = null)
        {
            // Setting an equal value returns false and raises no PropertyChanged.
            if (EqualityComparer<TValue>.Default.Equals(field, value)) return false;
            field = value;
            this.OnPropertyChanged(propName);
            return true;
        }

        protected bool SetField<TValue>(ref TValue field, TValue value, Expression<Func<TValue>> property)
        {
            return SetField(ref field, value, ((MemberExpression)property.Body).Member.Name);
        }

        /// <summary>
        /// Only a plain property access such as x =&gt; x.Prop is accepted. A body wrapped in a
        /// conversion is not a MemberAccess node and throws InvalidOperationException. A field
        /// access passes the node check but fails the cast to PropertyInfo.
        /// </summary>
        protected static PropertyInfo GetPropertyInfo<TValue>(Expression<Func<T, TValue>> selector)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");
            Expression body = selector;
            if (body is LambdaExpression)
                body = ((LambdaExpression)body).Body;
            if (body.NodeType == ExpressionType.MemberAccess)
                return (PropertyInfo)((MemberExpression)body).Member;
            throw new InvalidOperationException();
        }

        private double[] GetPossibleValues<TValue>(Expression<Func<T, TValue>> selector)
        {
            return GetValue(GetPropertyInfo(selector), y => y.PossibleValues, Metric);
        }

        private string[] GetPossibleValueStrings<TValue>(Expression<Func<T, TValue>> selector)
        {
            return GetValue(GetPropertyInfo(selector), y => y.PossibleValueStrings, Metric);
        }

        protected bool IsInvalid(Expression<Func<T, double>> selector)
        {
            return IsOutOfRange(selector) || IsRequired(selector);
        }

        protected bool IsOutOfRange(Expression<Func<T, double>> selector)
        {
            // Matches on notification id and on the field's description id. It only finds notices
            // added under the same description that UpdateProperty uses.
            return NotificationMessages.Any(s => s.NotificationId == NotificationMessage.ValueOutOfRangeNotificationId
                                              && s.FieldId == this.GetDescription(selector));
        }

        protected bool IsRequired(Expression<Func<T, double>> selector)
        {
            return NotificationMessages.Any(s => s.NotificationId == NotificationMessage.ValueIsRequiredNotificationId
                                              && s.FieldId == this.GetDescription(selector));
        }

        public bool HasErrors(Expression<Func<T, double>> selector)
        {
            return HasErrorsForField(this.GetDescription(selector));
        }

        #region MetricDefinitionAttribute

        /// <summary>
        /// This field is static in a generic class, so each closed ModelBase&lt;T&gt; has its own
        /// cache. The cache is shared by all instances of that type and filled on first lookup.
        /// </summary>
        private static readonly Dictionary<PropertyInfo, MetricDefinitionAttribute[]> MetricDefinitions = new Dictionary<PropertyInfo, MetricDefinitionAttribute[]>();

        private static TValue GetValue<TValue>(PropertyInfo propertyInfo, Func<MetricDefinitionAttribute, TValue> metricSelector, MetricSystem metric)
        {
            // First throws InvalidOperationException when the property has no attribute for the
            // requested metric.
            return
                GetAttributes(propertyInfo, MetricDefinitions)
                    .Where(x => x.MetricSystem == metric)
                    .Select(metricSelector).First();
        }

        #endregion

        #region CharacterLimitAttribute

        private static readonly Dictionary<PropertyInfo, CharacterLimitAttribute[]> CharacterLimits = new Dictionary<PropertyInfo, CharacterLimitAttribute[]>();

        public int GetMaxCharacterLimit<TValue>(Expression<Func<T, TValue>> selector)
        {
            return GetAttributes(GetPropertyInfo(selector), CharacterLimits)
                    .Select(x => x.LimitNumber)
                    .FirstOrDefault();
        }

        #endregion

        #region LocalizationAttribute

        private static readonly Dictionary<PropertyInfo, LocalizationAttribute[]> LocalizationAttributes = new Dictionary<PropertyInfo, LocalizationAttribute[]>();

        public string GetDescription<TValue>(Expression<Func<T, TValue>> selector)
        {
            return GetAttributes(GetPropertyInfo(selector), LocalizationAttributes)
                    .Select(x => x.DescriptionId)
                    .FirstOrDefault();
        }

        #endregion

        #region Presision

        private static readonly Dictionary<PropertyInfo, PrecisionAttribute[]> PrecisionAttributes = new Dictionary<PropertyInfo, PrecisionAttribute[]>();

        public virtual int GetScale<TValue>(Expression<Func<T, TValue>> selector)
        {
            return GetAttributes(GetPropertyInfo(selector), PrecisionAttributes)
                    .Select(x => x.Scale)
                    .FirstOrDefault();
        }

        public bool GetSign<TValue>(Expression<Func<T, TValue>> selector)
        {
            return GetAttributes(GetPropertyInfo(selector), PrecisionAttributes)
                    .Select(x => x.Sign)
                    .FirstOrDefault() == ValueSign.Signed;
        }

        #endregion
        
        /// <summary>
        /// Gets an attribute from the dictionary or retrieves it from reflection context and updates the dictionary as needed
        /// </summary>
        /// <typeparam name="TAttribute">Attribute to get</typeparam>
        /// <param name="propInfo">Property info, used as dictionary key</param>
        /// <param name="dict">The dictionary to get/store stuff in</param>
        /// <returns>An array of attributes requested, or throws an exception</returns>
        private static TAttribute[] GetAttributes<TAttribute>(PropertyInfo propInfo, Dictionary<PropertyInfo, TAttribute[]> dict)
            where TAttribute : Attribute
        {
            TAttribute[] attr;
            // Results are cached per property, including empty arrays, so each property's
            // attributes are read through reflection once.
            if (dict.ContainsKey(propInfo))
                attr = dict[propInfo];
            else
            {
                attr = Attribute.GetCustomAttributes(propInfo, typeof(TAttribute)) as TAttribute[];
                // A null result throws instead of being cached.
                if (attr == null)
                    throw new ArgumentException(string.Format("{0} is missing on property {1}", typeof(TAttribute), propInfo));

                dict.Add(propInfo, attr);
            }

            return attr;
        }
        #endregion
    }
}
