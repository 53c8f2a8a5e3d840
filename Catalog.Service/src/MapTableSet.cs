/*
 * Builds four table schemas on an empty CAT-schema template, each with a source name that an
 * issuer makes from a fixed base name, and exposes them singly and as one array. SchemaName resets
 * the schema of all four in place and returns the same set for chaining. MapTableSetSchema.Import
 * then fills each one's mapping from the database.
 */
namespace Catalog.Service
{
    using Galtalix.Data;
    using Galtalix.Data.Definitions;
    using Feather.Messaging;
    using System;

    [Serializable]
    public sealed class MapTableSet
    {
        #region Internal class of Issuer

        /// <summary>
        /// The default issuer takes its day stamp once, when it is built, so every name it issues
        /// carries the same suffix even if the object outlives that day. For example, "TB_INFO_MAP"
        /// becomes "TB_INFO_MAP_" followed by the eight-digit yyyyMMdd stamp.
        /// </summary>
        private class Issuer : IIssuer
        {
            private readonly string __postfix = null;

            internal Issuer()
            {
                __postfix = DateTime.Now.ToString("yyyyMMdd");
            }
            string IIssuer.Issue(Object obj)
            {
                return string.Format("{0}_{1}", obj, __postfix);
            }
        }

        #endregion

        #region class NullTemplate

        [TableMapper("", Schema = "CAT")]
        private class NullTemplate
        {
            public NullTemplate()
            {
            }
        }

        #endregion

        private readonly IIssuer __issuser;
        private readonly TableSchema __schema1;
        private readonly TableSchema __schema2;
        private readonly TableSchema __schema3;
        private readonly TableSchema __schema4;
        private readonly TableSchema[] __schemata;

        public MapTableSet(IIssuer issuer = null)
        {
            // Any non-null issuer passed in decides all four source names in place of the
            // date-suffix default.
            __issuser = issuer ?? new Issuer();

            __schema1 = TableSchema.New(typeof(NullTemplate), false);
            __schema1.Source = __issuser.Issue("TB_INFO_MAP");

            __schema2 = TableSchema.New(typeof(NullTemplate), false);
            __schema2.Source = __issuser.Issue("TB_INFO_CELL");

            __schema3 = TableSchema.New(typeof(NullTemplate), false);
            __schema3.Source = __issuser.Issue("TB_INFO_POS");

            __schema4 = TableSchema.New(typeof(NullTemplate), false);
            __schema4.Source = __issuser.Issue("TB_INFO_UOS");

            __schemata = new TableSchema[] { __schema1, __schema2, __schema3, __schema4 };
        }

        public MapTableSet SchemaName(string schemaName)
        {
            foreach (var e in __schemata)
                e.Schema = schemaName;

            return this;
        }

        #region Properties

        /// <summary>
        /// Returns the array field itself, so replacing an element through it changes what
        /// SchemaName and Import see.
        /// </summary>
        public TableSchema[] Schemata { get { return __schemata; } }

        public TableSchema Map { get { return __schema1; } }

        public TableSchema Cell { get { return __schema2; } }

        public TableSchema Position { get { return __schema3; } }

        public TableSchema UnitOfSale { get { return __schema4; } }

        #endregion
    }
}
