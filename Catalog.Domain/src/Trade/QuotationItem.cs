/*
 * Declares the quotation-detail row type mapped to TB_INFO_QUOTATION_DETAIL; it adds no columns or
 * properties beyond its base.
 */
using System;

using Feather.Core.Data;
using Galtalix.Data.Definitions;

namespace Catalog.Domain.Trade
{
    /// <summary>
    /// 견적항목
    /// </summary>
    [Serializable()]
    [TableMapper("TB_INFO_QUOTATION_DETAIL", Schema = "TB_INFO_QUOTATION_DETAIL", MapTo = typeof(QuotationItem))]
    public sealed class  QuotationItem : NotifierObject
    {
        public QuotationItem() { }
    }
}
