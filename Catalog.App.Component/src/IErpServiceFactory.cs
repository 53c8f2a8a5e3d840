/*
 * A disposable factory for external-side services, each method returning one service interface:
 * ICustQueryServce, ICustPersonService, DiscountRate, Ship, UnitPrice, XRate and Inventory.
 */
using System;
using Catalog.External;
using Feather.Core;

namespace Catalog.App.Component {

    // ====================================
    // Erp Service Interface.
    // ====================================
    public interface IErpServiceFactory : IDisposable, IAcceptLogger { 
        ICustQueryServce Customer();
        ICustPersonService PersonInCharge();
        IDiscountRateService DiscountRate();
        IShipQueryService Ship();
        IMapUnitPriceService UnitPrice();
        IXRateService XRate();
        IInventoryService Inventory();
    }
}
