/*
 * Picks an importer by mapTo's runtime kind: a DataTable, a Type, or a string for the XML file
 * importer. Any other object is imported through its own runtime type.
 */
using System;
using System.Data;

namespace Galtalix.Data.Definitions.Import
{
    public class SchemaImporterProvider
    {
        public static ISchemaImport New( TableSchema schema, object mapTo )
        {
            if( null == mapTo ) { throw new ArgumentNullException( "instance" ); }

            if( mapTo is DataTable ) { return new DataTableSchemaImporter( schema, mapTo as DataTable ); }
            if( mapTo is Type ) { return new POCOTableSchemaImporter( schema, mapTo as Type ); }
            if( mapTo is string ) { return new XmlFileSchemaImporter( schema, mapTo as string ); }

            return new POCOTableSchemaImporter( schema, mapTo.GetType() );
        }
    }
}
