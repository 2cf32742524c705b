using System;
using System.Linq.Expressions;

namespace Sytazo.Windows
{
    /// <summary>
    /// 表达式的扩展方法。
    /// </summary>
    public static class ExpressionExtensions
    {
        /// <summary>
        /// 返回 <c>() =&gt; Property</c> 形式的表达式中成员的名称。
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            return ((MemberExpression)propertyExpression.Body).Member.Name;
        }
    }
}
