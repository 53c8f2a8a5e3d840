/*
 * A disposable query that returns the list of T matching the given Criteria.
 */
using System;
using System.Collections.Generic;

namespace Feather.Core
{
    public interface IQuery<T> : IDisposable
    {
        IList<T> Request(Criteria criteria);
    }
}
