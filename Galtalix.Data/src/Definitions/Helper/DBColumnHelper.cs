/*
 * Turns a lambda such as x => x.Name into either the member's name or its mapped column name.
 */
using Galtalix.Data.Columns;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Galtalix.Data.Definitions.Helper
{
    public class DBColumnHelper
    {
        #region static properties
        public static string Property<TObject>(Expression<Func<TObject, object>> expression) where TObject : class
        {
            var expr = expression.Body as MemberExpression;
            if ( null == expr )
            {
                // A value-typed member returned as object is wrapped in a conversion node, so the
                // member access is its operand.
                var nexp = expression.Body as UnaryExpression;
                expr = nexp.Operand as MemberExpression;
            }
            return expr.Member.Name;
        }

        public static string Column<TObject>(Expression<Func<TObject, object>> expression) where TObject : class
        {
            var expr = expression.Body as MemberExpression;
            if ( null == expr )
            {
                var nexp = expression.Body as UnaryExpression;
                expr = nexp.Operand as MemberExpression;
            }

            // Looks for a public instance property first and falls back to the member itself, such
            // as a field.
            var field = typeof(TObject).GetProperty(expr.Member.Name, BindingFlags.Public | BindingFlags.Instance) ?? expr.Member;
            var attr = field.GetCustomAttributes( true ).OfType<ColumnDefinitionAttribute>().FirstOrDefault();
            
            try
            {
                // With no attribute, attr is null and the throw is caught below; either way the
                // fallback keeps the text after the first dot: x => x.Id prints as "x.Id", giving
                // "Id".
                return string.IsNullOrEmpty( attr.ColumnName ) ? expr.ToString().Substring( expr.ToString().IndexOf( "." ) + 1 ) : attr.ColumnName;
            }
            catch
            {
                return expr.ToString().Substring( expr.ToString().IndexOf( "." ) + 1 );
            }
        }
        #endregion
    }
}
