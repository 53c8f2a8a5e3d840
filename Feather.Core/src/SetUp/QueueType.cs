/*
 * The kind of queue behind a set-up item. Unknown is zero, the default value.
 */
using System;

namespace Feather.Core.SetUp
{
    public enum QueueType
    {
        Unknown = 0,

        MessageQueue = 1,

        Memory = 2,

        Database = 3
    }
}
