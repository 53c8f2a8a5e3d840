/*
 * Bitwise and arithmetic operator enums numbered from 1, so the default value 0 matches no member
 * of either.
 */
using Galtalix.Data.Core;
using Galtalix.Data.Definitions.Helper;
using Galtalix.Data.Columns;

namespace Galtalix.Data.Columns.Microsoft
{
    public enum BitwiseOperator
    {
        And = 0x1,
        Or = 0x2,
        Not = 0x3,
        Xor = 0x4
    }

    public enum ArithmeticOperator
    {
        Add = 0x1,
        Substract = 0x2,
        Mulitiply = 0x3,
        Divide = 0x4,
        Modulus = 0x5
    }
}
