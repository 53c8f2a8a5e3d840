/*
 * Checks two parts of the service layer. The first is the SQL that the ERP criteria produce
 * against external tables, built without any database by applying each criteria to a select
 * builder. The second is the Scheduler, which takes a catalogue, the versions already sent to a
 * target and the versions scheduled for it, then works out on Complete which version of each
 * catalogue to send. The last tests cover when each scheduler type is due and how its argument
 * round-trips through the bus payload.
 */
using System;
using System.Linq;
using Catalog.Core;
using Catalog.External;
using Catalog.Order;
using Catalog.Service;
using Catalog.Service.Component;
using Catalog.External.Domain;
using Galtalix.Data.Builder;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using Xunit;

namespace Catalog.Tests
{
    public class ServiceTests
    {
        // The query a Catalog.External repository runs for a criteria: Find applies it to a T_01 select of T.
        static SqlQuery ErpQuery<T>(IAssignRepositoryFilter criteria)
        {
            // The alias "T_01" and the SqlClient provider only shape the default select. The
            // criteria may set their own tables and aliases, as the join tests show with T01/T02
            // and T1/T2.
            return criteria.Assign(TableSchema.New(typeof(T)).SelectBuilder("T_01", "System.Data.SqlClient")).NewSqlQuery();
        }

        static object[] Values(SqlQuery q)
        {
            // Parameter values in the order they are numbered in the command text (_0, _1, ...).
            return q.Parameters.Select(p => p.Value).ToArray();
        }

        [Fact]
        public void ErpShipLookupByImoSelectsShipsInUse()
        {
            var q = ErpQuery<ShipInfo>(new ShipCriteria(imo: "9123456"));

            Assert.StartsWith("SELECT T_01.[ORGDIV],T_01.[CUSTCD]", q.CommandText);
            // The IMO is matched against the CALLSIG column, and only rows with USEYN = 'Y' are
            // kept.
            Assert.EndsWith("FROM BA025T T_01 WHERE T_01.[CALLSIG] = @CALLSIG_0 AND T_01.[USEYN] = @USEYN_1", q.CommandText);
            Assert.Equal(new object[] { "9123456", "Y" }, Values(q));
        }

        [Fact]
        public void ErpCriteriaWithNothingToMatchSelectNoRows()
        {
            var ship = ErpQuery<ShipInfo>(new ShipCriteria());
            var price = ErpQuery<UnitPrice>(new UnitPriceCriteria(null));

            // With nothing to match, the criteria add an always-false condition and no parameters,
            // so the query returns no rows.
            Assert.EndsWith("WHERE '1' = '2'", ship.CommandText);
            Assert.EndsWith("WHERE '1' = '2'", price.CommandText);
            Assert.Empty(ship.Parameters);
        }

        [Fact]
        public void ErpUnitPricesMatchAnyOfTheItemCodes()
        {
            var q = ErpQuery<UnitPrice>(new UnitPriceCriteria(new[] { "A1", "A2" }));

            // Each code adds an OR term with its own numbered parameter.
            Assert.EndsWith("FROM BA500T T_01 WHERE T_01.[ITEMCD] = @ITEMCD_0 OR T_01.[ITEMCD] = @ITEMCD_1", q.CommandText);
            Assert.Equal(new object[] { "A1", "A2" }, Values(q));
        }

        [Fact]
        public void ErpCustomerFiltersStayOnTheCustomerSideOfTheShipJoin()
        {
            var byCode = ErpQuery<Customer>(new CustCriteria("C01", "S01"));
            var byName = ErpQuery<Customer>(new CustCriteria("Acme"));
            var shipByName = ErpQuery<ShipInfo>(new ShipCriteria(name: "Sea"));

            Assert.Contains("FROM BA020T T01  LEFT OUTER JOIN BA025T T02 ON T01.[CUSTCD] = T02.[CUSTCD]", byCode.CommandText);
            // Customer filters use T01, while the ship code goes in parentheses against the joined
            // T02.
            Assert.EndsWith("WHERE T01.[CUSTCD] = @CUSTCD_0 AND T01.[USEYN] = @USEYN_1 AND (T02.[SHIPCD] = @SHIPCD_2)", byCode.CommandText);
            Assert.Equal(new object[] { "C01", "Y", "S01" }, Values(byCode));
            Assert.EndsWith("WHERE T01.[CUSTNM] LIKE @CUSTNM_0 AND T01.[USEYN] = @USEYN_1", byName.CommandText);
            // A name search becomes LIKE with % added on both sides of the given text.
            Assert.Equal(new object[] { "%Acme%", "Y" }, Values(byName));
            Assert.EndsWith("WHERE T_01.[SHIPNM] LIKE @SHIPNM_0 AND T_01.[USEYN] = @USEYN_1", shipByName.CommandText);
        }

        [Fact]
        public void ErpInventoryJoinsProductsAndKeepsAutoItemsOfLevelOne()
        {
            var q = ErpQuery<InventoryT>(new External.InventoryCriteria("C01", "S01"));

            Assert.EndsWith("FROM dbo.BA026T T1  LEFT OUTER JOIN BA030T T2 ON T1.[ITEMCD] = T2.[ITEMCD] "
                + "WHERE T1.[AUTOGB] = @AUTOGB_0 AND T1.[CUSTCD] = @CUSTCD_1 AND T1.[SHIPCD] = @SHIPCD_2 AND (T2.[ITEMLVL1] = @ITEMLVL1_3)", q.CommandText);
            Assert.Equal(new object[] { "Y", "C01", "S01", "1" }, Values(q));
        }

        /// <summary>
        /// One target shared by the scheduler tests: customer C01, IMO 9123456 and a mail address.
        /// </summary>
        static readonly SchedulerTarget Ship = new SchedulerTarget("C01", "9123456", "ship@example.org");

        static string[] Versions(Scheduler s)
        {
            // Formats each computed version as "IMO@Cust Code:Version sent=... scheduled=..." so a
            // whole result can be compared in one assert.
            return s.AllVersions.Select(v => string.Format("{0}@{1} {2}:{3} sent={4} scheduled={5}",
                v.IMO, v.CustCode, v.Request.Code, v.Request.Version, v.SentVersion, v.Scheduled)).ToArray();
        }

        [Fact]
        public void SchedulerWorksOutTheNextVersionOfEachCatalogueToSend()
        {
            var s = Scheduler.New(-1, SchedulerArg.AsJIT())
                .Target(Ship)
                .Catalog(new IVersionData[] { new DataRequest("A", 7), new DataRequest("B", 3) })
                .Sent(Ship, new IVersionData[] { new DataRequest("A", 3) })
                .Schedule(Ship, new IVersionData[] { new DataRequest("A", 7) })
                .Complete();

            // A goes one past the sent 3; B, never requested nor sent, goes at 1 with no sent row to update.
            Assert.Equal(new[] { "9123456@C01 A:4 sent=True scheduled=True", "9123456@C01 B:1 sent=False scheduled=True" }, Versions(s));
            // The lookup finds both versions with a lowercase customer code and no mail address.
            Assert.Equal(2, s.Versions(new SchedulerTarget("c01", "9123456", null)).Count());
            Assert.True(s.InTime(DateTime.Now));
        }

        [Fact]
        public void SchedulerWithoutAllCataloguesSendsOnlyRequestsTheCatalogueCovers()
        {
            var arg = SchedulerArg.AsJIT();
            arg.CatalogAllVersions = false;
            var s = Scheduler.New(-1, arg)
                .Catalog(new IVersionData[] { new DataRequest("A", 7), new DataRequest("B", 3) })
                .Schedule(Ship, new IVersionData[] { new DataRequest("A", 5), new DataRequest("B", 4) })
                .Complete();

            // Only the A row is kept; the assert fixes both its version (2) and its flags.
            Assert.Equal(new[] { "9123456@C01 A:2 sent=True scheduled=True" }, Versions(s));
        }

        [Fact]
        public void SchedulerForcedSendsTheRequestWithoutSteppingFromTheSentVersion()
        {
            var s = Scheduler.New(-1, SchedulerArg.AsJIT())
                .Catalog(new IVersionData[] { new DataRequest("A", 7) })
                .Sent(Ship, new IVersionData[] { new DataRequest("A", 3) })
                .Schedule(Ship, new DataRequest("A", 7))
                .Complete(true);

            Assert.Equal(new[] { "9123456@C01 A:7 sent=True scheduled=True" }, Versions(s));
        }

        [Fact]
        public void SchedulerRangedRequestIsCappedAtTheCatalogueVersion()
        {
            var arg = SchedulerArg.AsJIT();
            arg.Ranged = true;
            var s = Scheduler.New(-1, arg)
                .Catalog(new IVersionData[] { new DataRequest("A", 7) })
                .Sent(Ship, new IVersionData[] { new DataRequest("A", 3) })
                .Schedule(Ship, new RangedDataRequest("A", 4, 9))
                .Complete();

            var range = Assert.Single(s.AllVersions).GetRangedVersion();
            // The range starts at the requested 4, one past the sent 3, and its upper end of 9 is
            // capped at the catalogue's 7.
            Assert.Equal(new[] { 4, 7 }, new[] { range.FromVersion, range.ToVerion });
        }

        [Fact]
        public void SchedulerWithTwoVersionsOfOneCatalogueComputesNothing()
        {
            var s = Scheduler.New(-1, SchedulerArg.AsJIT())
                .Catalog(new IVersionData[] { new DataRequest("A", 7), new DataRequest("A", 8) })
                .Schedule(Ship, new DataRequest("A", 7))
                .Complete();

            // Two catalogue entries for A make the scheduler produce no versions at all, even for
            // the scheduled A.
            Assert.Empty(s.AllVersions);
        }

        [Fact]
        public void SchedulerIsDueByItsType()
        {
            var now = DateTime.Now;
            // A scheduled run is due only once its time has passed. Periodic is always due, and a
            // plain New() argument never is.
            Assert.False(Scheduler.New(-1, SchedulerArg.AsScheduled(schTime: now.AddHours(1))).InTime(now));
            Assert.True(Scheduler.New(-1, SchedulerArg.AsScheduled(schTime: now.AddHours(-1))).InTime(now));
            Assert.True(Scheduler.New(-1, SchedulerArg.AsPeriodic()).InTime(now));
            Assert.False(Scheduler.New(-1, SchedulerArg.New()).InTime(now));
        }

        [Fact]
        public void SchedulerArgRoundTripsThroughTheBusPayload()
        {
            var uid = Guid.NewGuid();
            var time = new DateTime(2024, 5, 6, 7, 8, 9);
            var payload = new SchedulerArgBuilder().Build(Tuple.Create(uid, SchedulerArg.AsScheduled(NetworkType.Satellite, time)));
            var back = new SchedulerArgResolver().Resolve(payload);

            Assert.Equal(uid, back.Item1);
            Assert.Equal(SchedulerType.Scheduled, back.Item2.Type);
            Assert.Equal(NetworkType.Satellite, back.Item2.Network);
            Assert.Equal(time, back.Item2.RequestTime);
            // Building from null gives a payload that resolves back to null.
            Assert.Null(new SchedulerArgResolver().Resolve(new SchedulerArgBuilder().Build(null)));
        }
    }
}
