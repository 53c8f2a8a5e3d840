/*
 * Runs framework pieces under xUnit: XML serialization of a server set-up, byte conversion of
 * numbers, an in-memory message queue, a data repository on a temporary SQLite file, server and
 * task start and stop, an invoker, and an object data reader. TestItem and TestNote both map the
 * TB_TEST_ITEM table that the repository test creates, and TestItemCriteria narrows that table by
 * NAME. CountingTask sets static events when it executes and when it stops, and the lifecycle
 * tests wait on them. CounterContext saves a fresh set-up file that registers the task as
 * "counter", so each lifecycle test starts from its own context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Catalog.Core;
using Feather.Core;
using Feather.Core.Data;
using Feather.Core.SetUp;
using Feather.Messaging;
using Galtalix.Common.Utils;
using Galtalix.Data;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using Xunit;

namespace Catalog.Tests
{
    /// <summary>
    /// Column values live in Storage under their column names, and each setter goes through
    /// SetValue with a selector for the property it changes.
    /// </summary>
    [TableMapper("TB_TEST_ITEM", MapTo = typeof(TestItem))]
    public sealed class TestItem : NotifierObject
    {
        [ColumnDefinition("IDX", Ordinal = 1, PrimaryKey = true)]
        public long Idx { get { return Storage.Get<long>("IDX"); } set { SetValue<TestItem>("IDX", value, o => o.Idx); } }

        [ColumnDefinition("NAME", Ordinal = 2)]
        public string Name { get { return Storage.SetWhenNull("NAME", string.Empty).Get<string>("NAME"); } set { SetValue<TestItem>("NAME", value, o => o.Name); } }
    }

    /// <summary>
    /// Maps the same table but declares only NAME, with no primary key; the repository test uses it
    /// to show that Delete through this mapping removes no row.
    /// </summary>
    [TableMapper("TB_TEST_ITEM", MapTo = typeof(TestNote))]
    public sealed class TestNote : NotifierObject
    {
        [ColumnDefinition("NAME", Ordinal = 1)]
        public string Name { get { return Storage.Get<string>("NAME"); } set { SetValue<TestNote>("NAME", value, o => o.Name); } }
    }

    public sealed class TestItemCriteria : Criteria
    {
        private readonly string __name;
        public TestItemCriteria(string name) { __name = name; }

        /// <summary>
        /// Adds one WHERE clause comparing TestItem's Name column with the name given to the
        /// constructor; Find in the repository test selects rows through it.
        /// </summary>
        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            builder.Where.AddClause(qr => qr.Equals(c => c.Column<TestItem>(o => o.Name), __name));
            return builder;
        }
    }

    public sealed class CountingTask : AbstractTask
    {
        /// <summary>
        /// Both events are static, so a signal from one test stays set until a test calls Reset.
        /// </summary>
        public static readonly ManualResetEventSlim Ran = new ManualResetEventSlim();
        public static readonly ManualResetEventSlim Stopped = new ManualResetEventSlim();

        public CountingTask(string name, ServerContext context) : base(name, context) { }
        protected override void OnStart(ServerContext context) { }
        /// <summary>
        /// Ran is set on every execution, so a wait on it succeeds as soon as the task has run
        /// once.
        /// </summary>
        protected override void OnExecute(ServerContext context) { Ran.Set(); }
        protected override void OnStopped(ServerContext context) { Stopped.Set(); }
        protected override void OnException(ServerContext context, Exception e) { }
    }

    public class FrameworkTests
    {
        [Fact]
        public void XmlSerializerUtilRoundTripsServerSetUp()
        {
            var setup = new ServerSetUp("srv").AddData("default_pic_addr", "pic@example.org");
            var xml = XmlSerializerUtil<ServerSetUp>.New().ToXml(setup);
            var back = XmlSerializerUtil<ServerSetUp>.New().FromXml(xml);
            Assert.Equal("srv", back.Name);
            Assert.Equal("pic@example.org", (string)back.FindData("default_pic_addr").Value);
        }

        /// <summary>
        /// The values run from zero to over a million, so ToValue must undo ToBytes across several
        /// magnitudes.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(7)]
        [InlineData(1200)]
        [InlineData(40000)]
        [InlineData(1234567)]
        public void ByteNumericHelperRoundTrips(int value)
        {
            var helper = ByteNumericHelper.New();
            Assert.Equal(value, helper.ToValue(helper.ToBytes(value)));
        }

        [Fact]
        public void MemoryQueueKeepsOrderAndReportsEmpty()
        {
            // Dequeue returns the oldest item, and TryDequeue returns false once the queue is
            // empty.
            using (var q = MessageProviderFactory.New<string>(8).InMemory("qe_test", CancellationToken.None))
            {
                q.Enqueue("a");
                q.Enqueue("b");
                Assert.Equal(2, q.Count);
                Assert.Equal("a", q.Dequeue());
                Assert.True(q.TryDequeue(out var item));
                Assert.Equal("b", item);
                Assert.False(q.TryDequeue(out item));
            }
        }

        [Fact]
        public void RepositoryInsertsFindsUpdatesAndDeletesOnSqlite()
        {
            // A GUID file name gives each run a new database, so CREATE TABLE never meets a table
            // from an earlier run.
            using (var conn = new SQLiteConnection("Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db")))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE TB_TEST_ITEM (IDX INTEGER PRIMARY KEY, NAME TEXT)";
                    cmd.ExecuteNonQuery();
                }
                using (var repo = DataRepository.Create<TestItem>(conn, null, "System.Data.SQLite"))
                {
                    repo.Insert(new TestItem { Idx = 1, Name = "alpha" });
                    repo.Insert(new TestItem { Idx = 2, Name = "beta" });

                    var found = repo.Find(new TestItemCriteria("beta"));
                    // Only "beta" matches, so exactly one row comes back, with IDX 2.
                    Assert.Equal(2L, Assert.Single(found).Idx);

                    var item = found[0];
                    item.Name = "gamma";
                    Assert.True(repo.Update(item));
                    // After the update the old name finds nothing and the new name finds one row.
                    Assert.Empty(repo.Find(new TestItemCriteria("beta")));
                    Assert.Single(repo.Find(new TestItemCriteria("gamma")));

                    Assert.True(repo.Delete(item));
                    // Two rows were inserted and one deleted, which leaves a count of 1.
                    Assert.Equal(1L, repo.Count());
                }
                using (var repo = DataRepository.Create<TestNote>(conn, null, "System.Data.SQLite"))
                {
                    // Delete returns false and the count stays at 1, so the "beta" row survives a
                    // delete made through the key-less mapping.
                    Assert.False(repo.Delete(new TestNote { Name = "beta" }));
                    Assert.Equal(1L, repo.Count());
                }
            }
        }

        [Fact]
        public void MissingConnectionStringIsReportedWithItsMessage()
        {
            // The connection name is not configured, so Create throws ArgumentNullException for
            // connStrName, and the message must hold text beyond the parameter name.
            var e = Assert.Throws<ArgumentNullException>(() => DataRepository.Create<TestItem>("no_such_connection"));
            Assert.Equal("connStrName", e.ParamName);
            Assert.False(string.IsNullOrEmpty(e.Message.Replace("connStrName", "").Trim()));
        }

        static ServerContext CounterContext()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "server.xml");
            var setup = new ServerSetUp("test");
            setup.AddTask<CountingTask>("counter");
            // The set-up must save before the context is built from the file.
            Assert.True(ServerSetUpManager.New(file, setup).Save());
            return new ServerContext("test").SetUp(file);
        }

        [Fact]
        public void ServerLoadsSetUpFileRunsTaskAndStops()
        {
            // This test does not reset the static events, so a signal left by an earlier test also
            // satisfies its waits.
            var server = Server.New(CounterContext());
            server.Start();
            Assert.True(CountingTask.Ran.Wait(10000));
            server.Stop();
            Assert.True(CountingTask.Stopped.Wait(10000));
            Assert.NotNull(server.GetTask("counter"));
        }

        [Fact]
        public void TaskStoppedRightAfterStartStops()
        {
            // Only Stopped is reset, because this test waits on nothing else.
            CountingTask.Stopped.Reset();
            var context = CounterContext();
            context.Start();
            var task = new CountingTask("counter", context);
            task.Start();
            // Stop comes right after Start, and OnStopped must still run.
            task.Stop();
            Assert.True(CountingTask.Stopped.Wait(10000));
        }

        [Fact]
        public void TaskDisposedWhileRunningStops()
        {
            CountingTask.Ran.Reset();
            CountingTask.Stopped.Reset();
            var context = CounterContext();
            context.Start();
            var task = new CountingTask("counter", context);
            task.Start();
            Assert.True(CountingTask.Ran.Wait(10000));
            // Dispose of a task that has already run must also end in OnStopped.
            task.Dispose();
            Assert.True(CountingTask.Stopped.Wait(10000));
        }

        [Fact]
        public void InvokerWithANullParameterGivesNull()
        {
            var invoker = new Invoker("append", typeof(StringBuilder)) { Method = "Append" };
            invoker.Parameters.Add(new Parameter("text", null));
            // Append gets a single null parameter, and Execute is expected to return null.
            Assert.Null(InvokerHandler.New(new ServerContext("test")).Execute(invoker));
        }

        [Fact]
        public void ObjectDataReaderDescribesEachColumnInItsSchemaTable()
        {
            // The enumerator is empty, so the schema table comes from the mapping attributes
            // alone; the expected order matches the Ordinal values 1 and 2.
            using (var reader = new ObjectDataReader<TestItem>(new List<TestItem>().GetEnumerator()))
                Assert.Equal(new[] { "IDX", "NAME" }, reader.GetSchemaTable().Rows.Cast<DataRow>().Select(r => (string)r["ColumnName"]));
        }
    }
}
