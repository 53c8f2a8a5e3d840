/*
 * Exchange rates: a getter for each of five currencies, plus GetXRate, which takes a sub-code
 * string.
 */
using System;
using Catalog.External.Domain;
using Feather;

namespace Catalog.External
{
    public interface IXRateService : IDisposable
    {
        ExchangeRate GetKRW();
        ExchangeRate GetUSD();
        ExchangeRate GetGBP();
        ExchangeRate GetJPY();
        ExchangeRate GetEUR();

        ExchangeRate GetXRate(string subcode);
    }
}
