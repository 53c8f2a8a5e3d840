/*
 * Looks up the persons in charge for a customer, either by criteria or by a customer code.
 */
using System;
using System.Collections.Generic;
using Catalog.External.Domain;
using Feather;

namespace Catalog.External
{
    public interface ICustPersonService : IDisposable
    {
        IEnumerable<CustPersonInCharge> GetPersonInCust(CustPersonCriteria criteria);
        IEnumerable<CustPersonInCharge> GetPersonInCust(string custcd);
    }
}
