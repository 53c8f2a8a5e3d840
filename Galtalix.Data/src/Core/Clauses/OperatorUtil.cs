/*
 * Maps each of the six Operator members handled here to its SQL comparison literal; any other
 * member throws NotSupportedException.
 */
using System;

namespace Galtalix.Data.Core.Clauses
{
    internal static class OperatorUtil
    {
        public static string OpToLiteral(Operator @operator)
        {
            switch (@operator)
            {
                case Operator.Equals: return "=";
                // <> is the standard SQL not-equal operator.
                case Operator.NotEquals: return "<>";
                case Operator.GreaterThan: return ">";
                case Operator.GreaterThanEquals: return ">=";
                case Operator.LessThan: return "<";
                case Operator.LessThanEquals: return "<=";
                default: throw new NotSupportedException();
            }
        }
    }
}
