/*
 * Holds the finished SQL text and its parameter list as a builder produced them. Both are set once
 * in the constructor and read through virtual properties, and ToString returns the text. The
 * argumentless New returns an empty SqlQueryGroup instead.
 */
namespace Galtalix.Data.Builder
{
    using System.Data.Common;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using Galtalix.Data.Core;

    public class SqlQuery
    {
        private string __commandText;
        private IList<Parameter> __parameters;

        internal SqlQuery(string commandText, IList<Parameter> parameters)
        {
            __commandText = commandText;
            // The list is stored by reference, so later changes to the caller's list show through
            // Parameters.
            __parameters  = parameters;
        }

        public static SqlQueryGroup New()
        {
            return new SqlQueryGroup();
        }

        public static SqlQuery New(string commentText, IList<Parameter> parameters)
        {
            return new SqlQuery(commentText, parameters);
        }

        public override string ToString()
        {
            return __commandText;
        }

        public virtual string CommandText
        {
            get
            {
                return __commandText;
            }
        }

        public virtual IList<Parameter> Parameters
        {
            get
            {
                return __parameters;
            }
        }
    }
}
