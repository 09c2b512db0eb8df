/*
 * Returns the member name from a lambda body, so () => Foo gives "Foo".
 */
using System;
using System.Linq.Expressions;

internal static class PropertyGet
{
    #region Methods

    public static string GetPropertyName<T>(Expression<Func<T>> e)
    {
        return ((MemberExpression)e.Body).Member.Name;
    }

    #endregion
}
