/*
 * Settable table mapping: database, schema, server, source and local names, a view flag and a
 * MapTo object.
 */
using System;

namespace Galtalix.Data.Definitions
{
    public interface ITableMapper
    {
        String Database { get; set; }
        String LocalName { get; set; }
        String Schema { get; set; }
        String Server { get; set; }
        String Source { get; set; }
        Boolean View { get; set; }
        Object MapTo { get; set; }
    }
}
