/*
 * Base for importers that read column definitions from a source of type T. The constructor stores
 * the schema and source, and the explicit ISchemaImport.Import hands the stored source to the
 * subclass's Import.
 */
using System.Collections.Generic;

namespace Galtalix.Data.Definitions.Import
{
    public abstract class SchemaImporter<T> : ISchemaImport
        where T : class
    {
        protected abstract IList<IColumnDefinition> Import(T target);

        protected SchemaImporter(TableSchema schema, T target)
        {
            __schema = schema;
            __target = target;
        }

        #region ISchemaImport 멤버

        IList<IColumnDefinition> ISchemaImport.Import()
        {
            return Import(__target);
        }

        protected TableSchema Schema
        {
            get
            {
                return __schema;
            }
        }

        private TableSchema __schema;

        private T __target;
        #endregion
    }
}
