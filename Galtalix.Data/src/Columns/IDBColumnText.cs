/*
 * Exposes a read-only Text string; IThenSentence inherits it.
 */
using System;

namespace Galtalix.Data.Columns
{
    public interface IDBColumnText
    {
        String Text { get; }
    }
}
