/*
 * Extension methods that build this namespace's column types, plus a few from the Common
 * namespace. Methods on a SqlQueryBuilder create columns with no source column, bound to that
 * builder: text, GETDATE and SPACE. Methods on a DBColumn wrap it in a function, bitwise or
 * arithmetic column. Chained calls nest the wrappers: for example, c.Substring(1, 3).Upper() puts
 * a SubstringDBColumn inside an UpperDBColumn, which renders as UPPER(SUBSTRING(c,1,3)).
 */
using Galtalix.Data.Builder;


namespace Galtalix.Data.Columns.Microsoft
{
    public static class DBColumnExtension
    {
        public static DBColumn Text(this SqlQueryBuilder container, string contents, string columnAliasName = "")
        {
            return new Common.TextDBColumn(contents, container, columnAliasName);
        }

        public static DBColumn GetDate(this SqlQueryBuilder container, string columnAliasName = "")
        {
            return new GetDateDBColumn(container, columnAliasName);
        }

        public static DBColumn RowNumber(this DBColumn column, SortDirection direction, string columnAliasName = "")
        {
            // The column is first wrapped in a SortDBColumn that becomes the window's ORDER BY.
            // The row number is bound to the same builder as the column, through column.Container.
            return new RowNumberDBColumn(new SortDBColumn(column, direction), column.Container, columnAliasName);
        }

        public static DBColumn Space(this SqlQueryBuilder container, int count, string columnAliasName = "")
        {
            // The count is written into the SQL as an integer, e.g. 5 gives SPACE(5).
            return new SpaceDBColumn(count, container, columnAliasName);
        }

        public static DBColumn Substring(this DBColumn column, int startIndex, int length, string columnAliasName = "")
        {
            // startIndex and length go into the SQL unchanged, e.g. Substring(1, 3) on name gives
            // SUBSTRING(name,1,3).
            return new SubstringDBColumn(column, startIndex, length, columnAliasName);
        }

        public static DBColumn Xor(this DBColumn column, object operand, string columnAliasName = "")
        {
            // The bitwise methods accept any operand object. It is appended through its ToString
            // without quoting, e.g. Xor(8) on flags gives flags ^ 8.
            return new XorBitwiseDBColumn(column, operand, columnAliasName);
        }

        public static DBColumn And(this DBColumn column, object operand, string columnAliasName = "")
        {
            return new AndBitwiseDBColumn(column, operand, columnAliasName);
        }

        public static DBColumn Or(this DBColumn column, object operand, string columnAliasName = "")
        {
            return new OrBitwiseDBColumn(column, operand, columnAliasName);
        }

        public static DBColumn Not(this DBColumn column, object operand, string columnAliasName = "")
        {
            return new NotBitwiseDBColmn(column, operand, columnAliasName);
        }

        public static DBColumn Avg(this DBColumn column, string columnAliasName = "")
        {
            return new Common.AvgDBColumn(column, columnAliasName);
        }

        public static DBColumn Lower(this DBColumn column, string columnAliasName = "")
        {
            return new Common.LowerDBColumn(column, columnAliasName);
        }

        public static DBColumn Length(this DBColumn column, string columnAliasName = "")
        {
            return new LengthDBColumn(column, columnAliasName);
        }

        public static DBColumn Upper(this DBColumn column, string columnAliasName = "")
        {
            return new Common.UpperDBColumn(column, columnAliasName);
        }

        public static DBColumn Cast(this DBColumn column, string type, int size = -1, string columnAliasName = "")
        {
            // The default size of -1 means no size. For example, Cast("int") gives CAST(x AS int)
            // and Cast("varchar", 10) gives CAST(x AS varchar(10)).
            return new CastDBColumn(column, type, size, columnAliasName);
        }

        public static DBColumn Trim(this DBColumn column, string columnAliasName = "")
        {
            // TrimDBColumn's constructor nests the column in LTRIM, then RTRIM.
            return new Common.TrimDBColumn(column, columnAliasName);
        }

        public static DBColumn RightTrim(this DBColumn column, string columnAliasName = "")
        {
            return new Common.RTrimDBColumn(column, columnAliasName);
        }

        public static DBColumn LeftTrim(this DBColumn column, string columnAliasName = "")
        {
            return new Common.LTrimDBColumn(column, columnAliasName);
        }

        public static DBColumn Replace(this DBColumn column, string sourceText, string targetText, string columnAliasName = "")
        {
            // A null source or target text is stored as an empty string by ReplaceDBColumn.
            return new ReplaceDBColumn(column, sourceText, targetText, columnAliasName);
        }

        public static DBColumn Replicate(this DBColumn column, int count, string columnAliasName = "")
        {
            // The count is written as an integer after the column, e.g. 3 gives REPLICATE(x,3).
            return new ReplicateDBColumn(column, count, columnAliasName);
        }

        public static DBColumn Reverse(this DBColumn column, string columnAliasName = "")
        {
            return new ReverseDBColumn(column, columnAliasName);
        }

        /// <summary>
        /// The operation is wrapped in parentheses, so nested operations keep their grouping.
        /// </summary>
        public static DBColumn Add(this DBColumn preDbColumn, DBColumn postDbColumn, string columnAliasName = "")
        {
            // The receiver is the left operand, e.g. a.Add(b) renders (a + b).
            return new ArithmeticOperationDBColumn(preDbColumn, postDbColumn, ArithmeticOperator.Add, columnAliasName);
        }

        public static DBColumn Substract(this DBColumn preDbColumn, DBColumn postDbColumn, string columnAliasName = "")
        {
            // The receiver stays on the left, so a.Substract(b) renders (a - b), not (b - a).
            return new ArithmeticOperationDBColumn(preDbColumn, postDbColumn, ArithmeticOperator.Substract, columnAliasName);
        }

        public static DBColumn Multiply(this DBColumn preDbColumn, DBColumn postDbColumn, string columnAliasName = "")
        {
            return new ArithmeticOperationDBColumn(preDbColumn, postDbColumn, ArithmeticOperator.Mulitiply, columnAliasName);
        }

        public static DBColumn Divide(this DBColumn preDbColumn, DBColumn postDbColumn, string columnAliasName = "")
        {
            // The receiver is the dividend, e.g. a.Divide(b) renders (a / b).
            return new ArithmeticOperationDBColumn(preDbColumn, postDbColumn, ArithmeticOperator.Divide, columnAliasName);
        }

        public static DBColumn Modulus(this DBColumn preDbColumn, DBColumn postDbColumn, string columnAliasName = "")
        {
            // Renders with %, e.g. a.Modulus(b) gives (a % b).
            return new ArithmeticOperationDBColumn(preDbColumn, postDbColumn, ArithmeticOperator.Modulus, columnAliasName);
        }
        
    }
}
