/*
 * Import returns a list of column definitions produced by the implementation.
 */
using System.Collections.Generic;

namespace Galtalix.Data.Definitions.Import
{
    public interface ISchemaImport
    {
        IList<IColumnDefinition> Import();
    }
}
