/*
 * Returns one customer's discount rate by code, or every rate that matches a criteria object.
 */
using System;
using System.Collections.Generic;
using Catalog.External.Domain;
using Feather;

namespace Catalog.External
{
    public interface IDiscountRateService : IDisposable
    {
        CustDiscountRate GetDiscount(string custcd);
        IEnumerable<CustDiscountRate> GetDiscount(DiscountRateCriteria criteria);
    }
}
