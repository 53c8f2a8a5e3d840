/*
 * Marks objects with a settable change state: unchanged, added, modified or removed.
 */
using Feather.Core.Data;

namespace Feather.Core.Data
{
    public enum DataState
    {
        Unchanged = 0,
        Added = 1,
        Modified = 2,
        Removed = 3,
    }

    public interface IDataState
    {
        DataState State { get; set; }
    }
}
