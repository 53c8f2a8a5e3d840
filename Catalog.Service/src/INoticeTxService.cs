/*
 * Reads and updates NoticeBundle objects. Select returns bundles for an IMO from a start version,
 * and to defaults to -1.
 */
using System;
using System.Collections.Generic;

using Feather.Core;

using Catalog.Notice;

namespace Catalog.Service
{
    public interface INoticeTxService :
        IUpdate<NoticeBundle>,
        IUpdate,
        IDisposable,
        IAcceptLogger
    {
        IEnumerable<NoticeBundle> Select(String imo, Int32 from, Int32 to = -1);
    }
}
