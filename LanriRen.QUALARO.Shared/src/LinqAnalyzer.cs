using System;
using System.Linq.Expressions;
using System.Reflection;

namespace LanriRen.QUALARO.Shared
{
    /// <summary>
    /// Reads members and methods out of lambda expressions, so names survive renames.
    /// </summary>
    public static class LinqAnalyzer
    {
        /// <summary>
        /// Returns the member read by <c>() => x.Member</c>.
        /// </summary>
        public static MemberInfo ResolveMember<T>(this Expression<Func<T>> expression)
        {
            return GetMemberExpression(expression.Body).Member;
        }

        /// <summary>
        /// Returns the method called by <c>() => Method(...)</c>.
        /// </summary>
        public static MethodInfo ResolveMethod(Expression<Action> expression)
        {
            return ((MethodCallExpression)expression.Body).Method;
        }

        /// <summary>
        /// Returns the name of the property read by <c>x => x.Property</c>; a boxing conversion
        /// to object is looked through.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T, object>> expression)
        {
            return GetMemberExpression(expression.Body).Member.Name;
        }

        private static MemberExpression GetMemberExpression(Expression body)
        {
            if (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                body = unary.Operand;
            }

            return (MemberExpression)body;
        }
    }
}
