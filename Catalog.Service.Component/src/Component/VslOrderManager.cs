/*
 * Holds one parsed VslOrder and derives filtered copies of it, each keeping a single section: AOS
 * order items, the remaining order items, requests, stock items or registration. Each To... method
 * clones the order and clears the other sections, the ...Xml overloads serialize that copy to a
 * string, and the overloads taking a transfer source write the UTF-8 bytes of that string to every
 * stream of the source. Has and GetAvailables report which sections have content. An item counts
 * as AOS when its type is "ENC Units" in any case or the code set marks it as a UKHO digital type,
 * so Use must supply the codes before any AOS-related call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Catalog.Code;
using Catalog.Order;
using Galtalix.Common.Utils;
using Feather.Core.Data;
using Feather.Core.Net;

namespace Catalog.Service.Component
{
    public sealed class VslOrderManager : IDisposable
    {
        private CatalogCodes __codes;
        private readonly VslOrder __order;

        private VslOrderManager(INetworkTransferSource src)
        {
            // The source stream is read and deserialized in full inside the constructor and
            // disposed right after, so later calls never touch the source.
            using (var stream = src.GetStream())
            {
                __order = XmlSerializerUtil<VslOrder>.New().FromStream(stream);
            }
        }

        /// <summary>
        /// Keeps the given reference, not a copy, so later changes to that order object are visible
        /// to this manager.
        /// </summary>
        private VslOrderManager(VslOrder order)
        {
            this.__order = order;
        }

        public static VslOrderManager New(INetworkTransferSource source)
        {
            return (new VslOrderManager(source));
        }

        public static VslOrderManager New(VslOrder order)
        {
            return new VslOrderManager(order);
        }

        public VslOrderManager Use(CatalogCodes codes)
        {
            this.__codes = codes;
            return (this);
        }

        public VslOrder ToAos()
        {
            // Works on the object returned by Clone and replaces its order items with clones of
            // the matching ones, so the items in the returned order are separate from the
            // manager's.
            var order = this.__order.Clone() as VslOrder;

            order.OrderItems = this.GetAos(__order.OrderItems);
            order.Requests.Clear(); // 요청 제거 
            order.StockItems.Clear(); // 재고신청제거
            order.Registration = null; 

            return (order);
        }

        public VslOrder ToNonAos()
        {
            var order = this.__order.Clone() as VslOrder;

            // Same steps as ToAos but keeps the items that fail the AOS test.
            order.OrderItems = this.GetNonAos(__order.OrderItems);
            order.Requests.Clear(); // 요청 제거 
            order.StockItems.Clear(); // 재고신청제거
            order.Registration = null; 

            return (order);
        }

        public VslOrder ToRequest()
        {
            var order = this.__order.Clone() as VslOrder;

            // Clears every item section but Requests; other properties of the clone are left as
            // cloned.
            order.OrderItems.Clear();
            order.StockItems.Clear(); // 재고신청제거
            order.Registration = null;

            return (order);
        }

        public VslOrder ToStock()
        {
            var order = this.__order.Clone() as VslOrder;
            
            order.OrderItems.Clear();
            order.Requests.Clear(); // 요청 제거 
            order.Registration = null;

            return (order);
        }

        public VslOrder ToRegistration()
        {
            // Keeps Registration and clears the three item lists, the reverse of the other views,
            // which set it to null.
            var order = this.__order.Clone() as VslOrder;

            order.OrderItems.Clear();
            order.Requests.Clear(); // 요청 제거 
            order.StockItems.Clear(); // 재고신청제거

            return (order);
        }

        public string ToAosXml()
        {
            return (XmlSerializerUtil<VslOrder>.New().ToXml(this.ToAos()));
        }

        public string ToNonAosXml()
        {
            return (XmlSerializerUtil<VslOrder>.New().ToXml(this.ToNonAos()));
        }

        public string ToStockXml()
        {
            return (XmlSerializerUtil<VslOrder>.New().ToXml(this.ToStock()));
        }

        public string ToRequestXml()
        {
            return (XmlSerializerUtil<VslOrder>.New().ToXml(this.ToRequest()));
        }

        public string ToRegistrationXml()
        {
            return (XmlSerializerUtil<VslOrder>.New().ToXml(this.ToRegistration()));
        }

        /// <summary>
        /// Serializes the order as parsed, with every section, unlike the filtered To...Xml
        /// methods.
        /// </summary>
        public string ToXml()
        {
            return (XmlSerializerUtil<VslOrder>.New().ToXml(__order));
        }

        public ValidationResult ToXml(INetworkTransferSource target, OrderType type = OrderType.None)
        {
            // OrderType.None or any value not listed returns null rather than a result, so callers
            // must check for null.
            switch (type)
            {
                case OrderType.Aos: return (this.ToAosXml(target));
                case OrderType.NonAos: return (this.ToNonAosXml(target));
                case OrderType.Request: return (this.ToRequestXml(target));
                case OrderType.Stock: return (this.ToStockXml(target));
                case OrderType.Registration: return (this.ToRegistrationXml(target));
            }

            return (null);
        }

        public ValidationResult ToAosXml(INetworkTransferSource target)
        {
            // The AOS view is serialized to XML, encoded as UTF-8 bytes and only then written to
            // the target.
            return (this.ToXmlStream(target, Encoding.UTF8.GetBytes(this.ToAosXml())));
        }

        public ValidationResult ToNonAosXml(INetworkTransferSource target)
        {
            return (this.ToXmlStream(target, Encoding.UTF8.GetBytes(this.ToNonAosXml())));
        }

        public ValidationResult ToStockXml(INetworkTransferSource target)
        {
            return (this.ToXmlStream(target, Encoding.UTF8.GetBytes(this.ToStockXml())));
        }

        public ValidationResult ToRequestXml(INetworkTransferSource target)
        {
            return (this.ToXmlStream(target, Encoding.UTF8.GetBytes(this.ToRequestXml())));
        }

        public ValidationResult ToRegistrationXml(INetworkTransferSource target)
        {
            return (this.ToXmlStream(target, Encoding.UTF8.GetBytes(this.ToRegistrationXml())));
        }

        public ValidationResult ToRawXml(INetworkTransferSource target)
        {
            return (this.ToXmlStream(target, Encoding.UTF8.GetBytes(this.ToXml())));
        }

        /// <summary>
        /// <paramref name="type"/>에 해당하는 타입이 존재하는지 여부를 가져온다.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool Has(OrderType type)
        {
            // None and unlisted values report false, which lets GetAvailables skip them.
            switch (type)
            {
                case OrderType.Aos: return (this.HasAos);
                case OrderType.NonAos: return (this.HasNoAos);
                case OrderType.Request: return (this.HasRequest);
                case OrderType.Stock: return (this.HasStock);
                case OrderType.Registration: return (this.HasRegistration);
            }

            return false;
        }

        /// <summary>
        /// 데이터 타입 순환자를 가져온다.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<OrderType> GetAvailables()
        {
            // Walks every OrderType name and yields those with content; the iterator is lazy, so
            // Has runs only when the result is enumerated. An order with one "ENC Units" item and
            // some requests yields Aos and Request.
            foreach (var i in Enum.GetNames(typeof(OrderType)).Select(e => Enum.Parse(typeof(OrderType), e)))
            {
                if ((OrderType)i != OrderType.None && this.Has((OrderType)i))
                    yield return ((OrderType)i);
            }
        }

        private ValidationResult ToXmlStream(INetworkTransferSource target, byte[] payload)
        {
            // An invalid target's result is returned as it is, before any stream is opened.
            var result = target.Validate();

            if (!result.Valid)
                return (result);

            try
            {
                // The same payload is written to every stream, each disposed right after its
                // write; an exception on any stream returns a failure, though streams written
                // before it keep the payload.
                foreach (var stream in target.GetStreams())
                {
                    using (stream)
                    {
                        stream.Write(payload, 0, payload.Length);
                    }
                }

                return (ValidationResult.Success("order_manager"));
            }
            catch (Exception)
            {
                return (ValidationResult.Failure("order_manager"));
            }
        }

        /// <summary>
        /// Nothing is held that needs releasing, since the constructor already disposed the source
        /// stream.
        /// </summary>
        public void Dispose() { /* ignored */ }

        private OrderItemCollection GetAos(OrderItemCollection collection)
        {
            // Matching items are cloned into a new collection, so changes to the result do not
            // reach the manager's order.
            return (new OrderItemCollection(collection.Where(i => 
                i.Type.Equals("ENC Units", StringComparison.InvariantCultureIgnoreCase) || this.__codes.MapTypes.IsUKHODigital(i.Type))
                .Select(i => (i.Clone() as OrderItem))
                .ToList()));
        }

        private OrderItemCollection GetNonAos(OrderItemCollection collection)
        {
            // The exact complement of GetAos, so every item lands in exactly one of the two views.
            return (new OrderItemCollection(collection.Where(i =>
                !i.Type.Equals("ENC Units", StringComparison.InvariantCultureIgnoreCase) && !this.__codes.MapTypes.IsUKHODigital(i.Type))
                .Select(i => (i.Clone() as OrderItem))
                .ToList()));
        }

        public bool HasAos
        {
            // This comparison is case insensitive, like the split filters, so an item typed "enc
            // units" is split into the electronic document and is counted here.
            get { return (this.__order.OrderItems.Any(i => (i.Type.Equals("ENC Units", StringComparison.InvariantCultureIgnoreCase) || this.__codes.MapTypes.IsUKHODigital(i.Type)))); }
        }

        public bool HasNoAos
        {
            // True when at least one item is not electronic, so a mixed order reports true here
            // just as ToNonAos would produce items.
            get { return (this.__order.OrderItems.Any(i => !i.Type.Equals("ENC Units", StringComparison.InvariantCultureIgnoreCase) && !this.__codes.MapTypes.IsUKHODigital(i.Type))); }
        }

        public bool HasRequest
        {
            // True when at least one request exists, which is when ToRequest returns a non-empty
            // Requests list.
            get { return (this.__order.Requests.Any()); }
        }

        public bool HasStock
        {
            get { return (this.__order.StockItems.Any()); }
        }

        public bool HasRegistration
        {
            // Registration counts as present whenever it is not null, whatever it holds.
            get { return (null != this.__order.Registration); }
        }
    }
}
