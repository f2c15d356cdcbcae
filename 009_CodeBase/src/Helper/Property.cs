/*
 * Extracts a property's name from a lambda, so () => Foo returns "Foo".
 */
using System;
using System.Linq.Expressions;

namespace CodeBase.Helper
{
    public static class Property
    {
        public static string GetPropertyName<T>( Expression<Func<T>> propertyExpression )
        {
            // A body that is not a member access, such as a method call, makes the as cast null
            // and throws NullReferenceException.
            return ( propertyExpression.Body as MemberExpression ).Member.Name;
        }
    }
}
