/*
 * Turns a vessel order into XML, either whole or as subsets that each keep one part of the order,
 * and writes that XML to network transfer targets. FromXml and FromSource build a VslOrder from
 * text or from a validated source, and New pairs an order with the catalog codes. Each subset
 * method clones the order, empties the parts it does not carry and serializes the clone. Each
 * overload that takes a source encodes that XML as UTF-8 and hands it to ToXmlStream. The codes
 * are read only when order items are split into AOS and non-AOS groups.
 */
using System;
using System.Linq;
using System.Text;
using Galtalix.Common.Utils;
using Feather.Core.Net;
using Catalog.Order;
using Catalog.Code;

namespace Catalog.Client
{
    public sealed class OrderManager : IDisposable
    {
        private readonly VslOrder __order;
        private readonly CatalogCodes __codes;
        private OrderManager(VslOrder order, CatalogCodes codes)
        {
            __order = order;
            __codes = codes;
        }

        /// <summary>
        /// Any exception during deserialization is swallowed and reported as a null result, so
        /// callers must check for null.
        /// </summary>
        public static VslOrder FromXml(String xml)
        {
            try {
                return XmlSerializerUtil<VslOrder>.New().FromXml(xml);
            }
            catch {
                return null;
            }
        }
        /// <summary>
        /// 해당 source 로부터 VslOrder 를 확인하여 반환한다. 
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static VslOrder FromSource(INetworkTransferSource source)
        {
            // An invalid source returns null without opening a stream; deserialization errors here
            // are not caught and reach the caller.
            var validation = source.Validate();
            if (!validation.Valid) return null;
            using (var stream = source.GetStream()) {
                return XmlSerializerUtil<VslOrder>.New().FromStream(stream);
            }
        }

        /// <summary> OrderManager의 instance화 시킨다. 폐기 가능성을 갖고 있음으로 현재 지점에서만 생성될 수 있도록 한다.</summary>
        public static OrderManager New(VslOrder order, CatalogCodes codes) 
        { return new OrderManager(order, codes); }


        public String ToOrderXml()
        {
            // Keeps order items and registration; requests and stock items are emptied.
            VslOrder copy = null;    // 불필요한 내용을 삭제하여 Xml 화 한다.
            copy = __order.Clone() as VslOrder;
            copy.Requests.Clear();
            copy.StockItems.Clear();
            return XmlSerializerUtil<VslOrder>.New().ToXml(copy);
        }
        /// <summary>
        /// Serialize NONAOS only XML
        /// </summary>
        public String ToNonAosXml()
        {
            VslOrder copy = __order.Clone() as VslOrder;
            // The clone's items are replaced by cloned non-AOS items taken from the original
            // order, and then requests, stock items and registration are dropped.
            copy.OrderItems = GetNonAos(__order.OrderItems);
            copy.Requests.Clear();
            copy.StockItems.Clear();
            copy.Registration = null;
            return XmlSerializerUtil<VslOrder>.New().ToXml(copy);
        }

        /// <summary>
        /// Serialize AOS only XML
        /// </summary>
        public String ToAosXml()
        {
            VslOrder copy = __order.Clone() as VslOrder;
            // Same steps as ToNonAosXml, but keeps only the items that GetAos selects.
            copy.OrderItems = GetAos(__order.OrderItems);
            copy.Requests.Clear();
            copy.StockItems.Clear();
            copy.Registration = null;
            return XmlSerializerUtil<VslOrder>.New().ToXml(copy);
        }

        /// <summary>
        /// Serialize registration only XML
        /// </summary>
        public String ToRegistrationXml()
        {
            VslOrder copy = __order.Clone() as VslOrder;            // 불필요한 내용을 삭제하여 Xml 화 한다.
            // The registration subset drops Requests, so only the registration goes out in this
            // XML.
            copy.OrderItems.Clear();
            copy.Requests.Clear();
            copy.StockItems.Clear();
            return XmlSerializerUtil<VslOrder>.New().ToXml(copy);
        }

        /// <summary>
        /// StockXml 화 한다.
        /// </summary>
        public String ToStockXml()
        {
            VslOrder copy = __order.Clone() as VslOrder;            // 불필요한 내용을 삭제하여 Xml 화 한다.
            // Leaves only the stock items: order items and requests are emptied and registration
            // is set to null.
            copy.OrderItems.Clear();
            copy.Requests.Clear();
            copy.Registration = null;
            return XmlSerializerUtil<VslOrder>.New().ToXml(copy);
        }

        /// <summary>
        /// RequestXml 화 한다.
        /// </summary>
        public String ToRequestXml()
        {
            VslOrder copy = __order.Clone() as VslOrder;            // 불필요한 내용을 삭제하여 Xml 화 한다.
            // Keeps requests and registration; order items and stock items are emptied.
            copy.OrderItems.Clear();
            copy.StockItems.Clear();
            return XmlSerializerUtil<VslOrder>.New().ToXml(copy);
        }

        /// <summary>
        /// Xml 화 한다.
        /// </summary>
        public String ToXml()
        { 
            // Serializes the order as held, with no clone and nothing removed.
            return XmlSerializerUtil<VslOrder>.New().ToXml(__order); 
        }


        public ValidationResult ToNonAosXml(INetworkTransferSource source)
        {
            // Each overload below follows this form: build the XML text, encode it as UTF-8 bytes
            // and send them through ToXmlStream.
            return ToXmlStream(source, Encoding.UTF8.GetBytes(ToNonAosXml()));
        }
        public ValidationResult ToAosXml(INetworkTransferSource source)
        {
            return ToXmlStream(source, Encoding.UTF8.GetBytes(ToAosXml()));
        }
        public ValidationResult ToRegistrationXml(INetworkTransferSource source)
        {
            return ToXmlStream(source, Encoding.UTF8.GetBytes(ToRegistrationXml()));
        }
        public ValidationResult ToOrderXml(INetworkTransferSource source)
        {
            return ToXmlStream(source, Encoding.UTF8.GetBytes(ToOrderXml()));
        }
        public ValidationResult ToStockXml(INetworkTransferSource source)
        {
            return ToXmlStream(source, Encoding.UTF8.GetBytes(ToStockXml()));
        }
        public ValidationResult ToRequestXml(INetworkTransferSource source)
        {
            return ToXmlStream(source, Encoding.UTF8.GetBytes(ToRequestXml()));
        }

        public ValidationResult ToXml(INetworkTransferSource source)
        {
            return ToXmlStream(source, Encoding.UTF8.GetBytes(ToXml()));
        }

        private ValidationResult ToXmlStream(INetworkTransferSource source, Byte[] payload)
        {
            // A failing validation result is passed back unchanged, and no stream is requested.
            var review = source.Validate();
            if (!review.Valid) return review ;

            try
            {
                // The same payload is written to every stream the source returns, and each stream
                // is disposed right after its write. If a write throws, the loop stops and Failure
                // is returned, but targets already written keep their data. For three targets
                // where the second throws, the first holds the full payload and the third receives
                // nothing.
                foreach (var target in source.GetStreams())
                {
                    using (target)
                    {
                        target.Write(payload, 0, payload.Length);
                    }
                }
                return ValidationResult.Success("order_manager");
            }
            catch (Exception)
            {
                return ValidationResult.Failure("order_manager");
            }

        }

        /// <summary>
        /// The body is empty; neither the order nor the codes are disposed here.
        /// </summary>
        public void Dispose()
        {
            
        }


        // Helper 들을 여기에 정의 했다. 

        /// <summary> 지도 종류가 ENC 이거나 UKHO 디지털인 것만 가져온다. </summary>
        private OrderItemCollection GetAos(OrderItemCollection collection)
        {
            // An item counts as AOS when its type equals "ENC Units" ignoring case, or when the
            // codes' map types report it as UKHO digital. Matching items are cloned, so the
            // returned collection holds copies rather than the original items.
            return new OrderItemCollection(collection
                .Where(
                    i => 
                    {
                         return i.Type.Equals("ENC Units", StringComparison.InvariantCultureIgnoreCase) ||
                                __codes.MapTypes.IsUKHODigital(i.Type);
                    } )
                .Select(i => i.Clone() as OrderItem)
                .ToList());
        }
        /// <summary> ENC 와 UKHO 디지털을 제외하고 나머지 모두 </summary>
        private OrderItemCollection GetNonAos(OrderItemCollection collection)
        {
            // This is the exact complement of GetAos: an item is kept only if it matches neither
            // test, so every item lands in one of the two subsets and none lands in both.
            return new OrderItemCollection(collection
                .Where(
                    i =>
                    {
                        return !i.Type.Equals("ENC Units", StringComparison.InvariantCultureIgnoreCase) &&
                               !__codes.MapTypes.IsUKHODigital(i.Type);
                    })
                .Select(i => i.Clone() as OrderItem)
                .ToList());
        }
    }
}
