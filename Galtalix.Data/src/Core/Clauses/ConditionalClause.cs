using System;
using Galtalix.Data.Core;
using Galtalix.Data.Columns;

namespace Galtalix.Data.Core.Clauses
{
    /// <summary>
    /// Query에서 조건 연산자를 나타냄.
    /// </summary>
    [FlagsAttribute]
    public enum Operator : byte
    {
        /// <summary>
        /// value1 = value2
        /// </summary>
        Equals = 0,
        /// <summary>
        ///  value1 <> value2
        /// </summary>
        NotEquals = Equals + 1,
        /// <summary>
        /// value1 < value2
        /// </summary>
        LessThan = NotEquals + 1,
        /// <summary>
        /// value1 <= value2
        /// </summary>
        LessThanEquals = LessThan + 1,
        /// <summary>
        /// value1 > value2
        /// </summary>
        GreaterThan = LessThanEquals + 1,
        /// <summary>
        /// value1 >= value2
        /// </summary> 
        GreaterThanEquals = GreaterThan + 1
    }

    /// <summary>
    /// Prefix and Postfix are single bits; Both is 3, so it contains each of them.
    /// </summary>
    [FlagsAttribute]
    public enum Suffix : byte
    {
        /// <summary>
        /// None is zero, so a default Suffix has neither bit set.
        /// </summary>
        None = 0x0,
        Prefix = 0x1,
        Postfix = 0x2,
        Both = Prefix | Postfix
    }
}
