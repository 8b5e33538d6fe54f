using System;
using System.Linq.Expressions;

namespace RALRANOR_3RW.Helpers
{
    /// <summary>
    /// Helpers on property selectors such as m =&gt; m.RatedPower.
    /// </summary>
    public static class ExpressionExtensions
    {
        /// <summary>
        /// The name of the selected property. Only a plain property access is accepted.
        /// </summary>
        public static string PropertyName<T, TValue>(this Expression<Func<T, TValue>> selector)
        {
            return ((MemberExpression)selector.Body).Member.Name;
        }

        /// <summary>
        /// True when both selectors select the same property.
        /// </summary>
        public static bool IsEqualTo<T>(this Expression<Func<T, double>> selector, Expression<Func<T, double>> other)
        {
            return selector.PropertyName() == other.PropertyName();
        }
    }
}
