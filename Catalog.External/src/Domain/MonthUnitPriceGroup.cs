/*
 * Holds one item's unit prices per month in a SortedDictionary stored under "__indexes__", so
 * entries stay in ascending month order. Set adds or replaces the entry for a month, and Get looks
 * one up by a UnitPriceDecision. Whatever the decision, the requested month must already be
 * stored; otherwise Get returns a new zero-price entry without searching. When the month is
 * stored, Greater and Less look for the nearest month with a positive price, and Auto tries
 * Greater before Less.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Feather.Core.Data;
using Fea = Feather.Core.Data;
using System.Linq;

namespace Catalog.External.Domain
{
    [XmlType(Namespace= "http://catalog.example/2017/06/domain/erp")]
    [Serializable]
    public sealed class MonthUnitPriceGroup : Fea.NotifierObject
    {
        public MonthUnitPriceGroup() : base()
        {
            // The sorted order set up here is what lets the Greater and Less searches find the
            // nearest month.
            Storage.SetWhenNull("__indexes__", new SortedDictionary<int, MonthUnitPrice>());
        }
        internal MonthUnitPriceGroup(MonthUnitPriceGroup o) : base(o) { }

        /// <summary>
        /// Each call builds a new MonthUnitPrice, so a month appears at most once and a repeated
        /// month overwrites the old entry. Returning this lets calls chain, as in Set(3,
        /// 10M).Set(6, 9M).
        /// </summary>
        public MonthUnitPriceGroup Set(int month, decimal unitprice)
        {
            if (Indexes.ContainsKey(month))
            {
                Indexes[month] = new MonthUnitPrice(month, unitprice);
            }
            else
            {
                Indexes.Add(month, new MonthUnitPrice(month, unitprice));
            }

            return this;
        }
        
        /// <summary>
        /// With months 3, 6 and 9 stored, Get(6) returns the entry for 6, and Get(6, Greater)
        /// returns the entry for 9 if its price is positive. Get(12) returns a new zero entry for
        /// 12 under any decision, because 12 itself is not stored.
        /// </summary>
        public MonthUnitPrice Get(int month, UnitPriceDecision decision = UnitPriceDecision.Exact)
        {
            return GetInternal(month, decision);
        }

        private MonthUnitPrice GetInternal(int month, UnitPriceDecision decision = UnitPriceDecision.Exact)
        {
            if (!Has(month))
            {
                // The returned entry is not added to Indexes, so a miss never changes the group.
                return new MonthUnitPrice(month, Decimal.Zero);
            }
            else
            {
                if (UnitPriceDecision.Exact == decision)
                {
                    // Exact returns the stored instance even when its price is zero.
                    return Indexes[month];
                }
                else if (UnitPriceDecision.Greater == decision)
                {
                    // Because keys are in ascending order, FirstOrDefault picks the nearest later
                    // month whose price is positive.
                    var q = Indexes.Where(i => i.Key > month && i.Value.Value > Decimal.Zero).Select(i => i.Value).FirstOrDefault();
                    if (q != null)
                    {
                        return q;
                    }
                }
                else if (UnitPriceDecision.Less == decision)
                {
                    // This takes the last qualifying key in ascending order, meaning the nearest
                    // earlier month; with 3, 6 and 9 stored and month 9, it returns 6.
                    var by = Indexes.Where(i => i.Key < month && i.Value.Value > Decimal.Zero).Select(i => i.Value).LastOrDefault();
                    if (by != null)
                    {
                        return by;
                    }
                }
                else if(UnitPriceDecision.Auto == decision)
                {
                    // If no later month qualifies, Greater returns its zero-price fallback, whose
                    // HasValue is false, so Auto goes on to try Less.
                    var q = GetInternal(month, UnitPriceDecision.Greater);
                    if (q.HasValue)
                    {
                        return q;
                    }

                    q = Get(month, UnitPriceDecision.Less);
                    if (q.HasValue)
                    {
                        return q;
                    }
                }

                // Reached when the chosen search finds nothing or the decision matches none of the
                // branches above.
                return new MonthUnitPrice(month, Decimal.Zero);
            }
        }

        private bool Has(int month)
        {
            return Indexes.ContainsKey(month);
        }

        public ICollection<MonthUnitPrice> Prices
        {
            // Builds a new list on each read, holding the stored instances in month order. Adding
            // to or removing from the list leaves the group unchanged.
            get { return new List<MonthUnitPrice>(Indexes.Values); }
        }

        internal IDictionary<int/*month*/, MonthUnitPrice> Indexes
        {
            // Returns the stored dictionary itself, so internal callers that modify it change the
            // group directly.
            get { return Storage.Get<IDictionary<int, MonthUnitPrice>>("__indexes__"); }
        }
    }
}
