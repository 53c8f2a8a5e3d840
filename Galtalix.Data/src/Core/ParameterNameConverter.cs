/*
 * Converts base parameter names into each provider's syntax. ParameterNameFactory chooses a
 * converter from a provider invariant name. The SqlClient and Oracle converters add a prefix to
 * both names, while OleDb uses positional markers in the SQL text.
 */
using System;

namespace Galtalix.Data.Core
{
    class MsSqlParameterConverter: IParameterName
    {
        public MsSqlParameterConverter()
        {
        }

        #region IParameterName Members

        string IParameterName.InSqlQuery(string param)
        {
            // The prefix is added only once, so "Id_0" and "@Id_0" both give "@Id_0".
            return param.StartsWith("@") ? param : "@" + param;
        }

        string IParameterName.InParameter(string param)
        {
            return ((IParameterName)this).InSqlQuery(param);
        }

        #endregion
    }

    class OracleParameterConverter : IParameterName
    {
        public OracleParameterConverter()
        {
        }

        #region IParameterName Members

        string IParameterName.InSqlQuery(string param)
        {
            return param.StartsWith(":") ? param : ":" + param;
        }

        string IParameterName.InParameter(string param)
        {
            return ((IParameterName)this).InSqlQuery(param);
        }

        #endregion
    }

    class OleDbParameterConverter : IParameterName
    {
        public OleDbParameterConverter()
        {
        }

        #region IParameterName Members

        /// <summary>
        /// The query always gets a positional "?" whatever the name, so the order of parameters
        /// must match the order in the SQL.
        /// </summary>
        string IParameterName.InSqlQuery(string param) { return "?"; }
        string IParameterName.InParameter(string param) { return param; }

        #endregion
    }

    public static class ParameterNameFactory
    {
        public const string MsSql = "System.Data.SqlClient";
        public const string OleDb = "System.Data.OleDb";
        public const string Oracle = "System.Data.Oracle";

        /// <summary>
        /// Unknown names, and null, fall to the default branch and get the SqlClient converter.
        /// </summary>
        public static IParameterName Get(string providerName)
        {
            switch (providerName)
            {
                case MsSql :
                    return new MsSqlParameterConverter();
                case OleDb: return new OleDbParameterConverter();
                case Oracle: return new OracleParameterConverter();
                default:
                    return new MsSqlParameterConverter();
            }
        }

    }
}
