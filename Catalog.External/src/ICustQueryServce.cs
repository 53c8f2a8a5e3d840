/*
 * Queries customers, either as a full sequence or as a Block page picked by index. maxRows and
 * maxBlock default to 10, and the service accepts a logger.
 */
using System;
using System.Collections.Generic;
using Catalog.External.Domain;
using Galtalix;
using Feather;
using Feather.Core;
using Galtalix.Data.Repository;

namespace Catalog.External
{
    public interface ICustQueryServce : IDisposable, IAcceptLogger
    {
        IEnumerable<Customer> GetCustomer(CustCriteria criteria);
        Block<Customer> GetCustomer(CustCriteria criteria, int index, int maxRows = 10, int maxBlock = 10);
        Block<Customer> GetCustomerAll(int index, int maxRows = 10, int maxBlock = 10);
    }
}
