/*
 * Runs the catalogue server end to end. CatalogServerRun prepares a throw-away folder holding the
 * shipped server.xml, the mail templates and a database built by the server's own --schema mode.
 * It then starts the server either as a separate mono process (Start and Stop) or inside the test
 * process (StartHere and StopHere), which gives tests its ServerContext and queues. Tests drop
 * files into repository/recv, write rows, or send commands through CatalogCommandRequestor, and
 * then poll the database with Until. LocalService puts a python3 SMTP or FTP server on a fixed
 * port, so mails and downloads can be checked on disk.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Catalog.Service;
using Catalog.Service.Component;
using Feather.Core;
using Feather.Messaging;
using SqlServer.Stub;
using Xunit;

namespace Catalog.Tests
{
    /// <summary>
    /// A local SMTP (aiosmtpd, mails into a maildir) or FTP (pyftpdlib) server from Debian's
    /// python3 packages, on the port the shipped server.xml names.
    /// </summary>
    public sealed class LocalService : IDisposable
    {
        readonly Process __p;

        LocalService(int port, string args)
        {
            // Both output streams are redirected and read asynchronously, so a full pipe cannot
            // stall the child while the loop below waits.
            __p = Process.Start(new ProcessStartInfo("/usr/bin/python3", args) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            __p.BeginErrorReadLine();
            __p.BeginOutputReadLine();
            var end = DateTime.Now.AddSeconds(20);
            // Polls the port every 200 ms until a TCP connect succeeds. The test fails once 20
            // seconds have passed or the process has exited without listening.
            while (true)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { Assert.True(DateTime.Now < end && !__p.HasExited, "python3 " + args + " did not start"); Thread.Sleep(200); }
            }
        }

        /// <summary>
        /// The Mailbox handler stores each message as a file under the maildir's "new" folder,
        /// which the mail tests count and read.
        /// </summary>
        public static LocalService Smtp(string maildir) { return new LocalService(2525, "-m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox " + maildir); }

        /// <summary>
        /// Serves root on port 2121 with a fixed user and password. The FTP test expects the ftp
        /// host and ftp_user authenticator in server.xml to match these.
        /// </summary>
        public static LocalService Ftp(string root) { return new LocalService(2121, "-m pyftpdlib -i 127.0.0.1 -p 2121 -u catalog -P catalog -d " + root); }

        public void Dispose()
        {
            // Kills the process if it is still running and waits up to 10 seconds for it to end,
            // so the fixed port is free for the next test.
            if (!__p.HasExited) __p.Kill();
            __p.WaitForExit(10000);
        }
    }

    /// <summary>
    /// The server tests run one at a time because they share fixed ports and, through StartHere,
    /// the process-wide current directory.
    /// </summary>
    [CollectionDefinition("server", DisableParallelization = true)]
    public class ServerCollection { }

    /// <summary>
    /// The catalogue server as the README starts it: a folder with the shipped server.xml and mail
    /// templates and a database made by "CatalogServer.exe --schema" from the shipped schema and
    /// codes, then "mono CatalogServer.exe server.xml" run there; closing its input stops it.
    /// </summary>
    public sealed class CatalogServerRun : IDisposable
    {
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Each run gets its own folder. Both the external and the in-process server work with it
        /// as their current directory, so anything the server resolves relatively lands inside it.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "srv_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Collects the output of every process started by Run. Access is locked because the data
        /// events arrive on other threads, and failed assertions print the whole text.
        /// </summary>
        readonly StringBuilder __log = new StringBuilder();
        Process __server;

        public CatalogServerRun(params string[] sql)
        {
            // The reception folder must exist before the server starts watching it. The templates
            // are copied so the server finds them under repository/template.
            Directory.CreateDirectory(Path.Combine(Dir, "repository", "recv"));
            File.Copy(Path.Combine(Bin, "server.xml"), Path.Combine(Dir, "server.xml"));
            Directory.CreateDirectory(Path.Combine(Dir, "repository", "template"));
            foreach (var file in Directory.GetFiles(Path.Combine(Bin, "template")))
                File.Copy(file, Path.Combine(Dir, "repository", "template", Path.GetFileName(file)));
            foreach (var file in new[] { "catalog_server.sql", "catalog_codes.sql" })
            {
                // Each script is applied by the server executable itself in --schema mode. The run
                // waits up to a minute, and a non-zero exit code fails the test with the collected
                // output.
                var schema = Run("--schema", Path.Combine(Bin, file));
                Assert.True(schema.WaitForExit(60000) && 0 == schema.ExitCode, Log);
            }
            // Extra SQL passed to the constructor runs only after both scripts, so it can rely on
            // their tables.
            foreach (var s in sql) Execute(s);
        }

        public string Log { get { lock (__log) return __log.ToString(); } }

        /// <summary>
        /// The same connection string serves the tests and, through WithErp's selector row, the
        /// server's ERP lookups.
        /// </summary>
        public string Db { get { return "Data Source=" + Path.Combine(Dir, "catalog.db"); } }

        Process Run(params string[] args)
        {
            var p = new Process
            {
                StartInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "CatalogServer.exe") + "\" \"" + string.Join("\" \"", args) + "\"")
                {
                    WorkingDirectory = Dir, UseShellExecute = false,
                    RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
                }
            };
            p.OutputDataReceived += (s, e) => { lock (__log) __log.AppendLine(e.Data); };
            p.ErrorDataReceived += (s, e) => { lock (__log) __log.AppendLine(e.Data); };
            p.Start();
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            return p;
        }

        public int Execute(string sql, params object[] values)
        {
            // Opens and closes its own connection on each call, so it works before Start, while a
            // server runs, and after Stop. It returns the affected row count.
            using (var conn = new SqlServerConnection(Db))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        var p = cmd.CreateParameter();
                        p.ParameterName = "@p" + i;
                        p.Value = values[i] ?? DBNull.Value;
                        cmd.Parameters.Add(p);
                    }
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        public object Scalar(string sql, params object[] values)
        {
            using (var conn = new SqlServerConnection(Db))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        var p = cmd.CreateParameter();
                        p.ParameterName = "@p" + i;
                        p.Value = values[i];
                        cmd.Parameters.Add(p);
                    }
                    // Returns null when the query yields no row. The probes therefore call
                    // "expected".Equals(result) rather than Equals on the result.
                    return cmd.ExecuteScalar();
                }
            }
        }

        public CatalogServerRun Start()
        {
            // Runs the server as a separate process with server.xml, started from the run folder.
            // It runs until Stop closes its input.
            __server = Run("server.xml");
            return this;
        }

        /// <summary>The same start in this process (Program.Start), to reach its memory queues.</summary>
        public ServerContext StartHere()
        {
            // The in-process server reads server.xml and its paths relative to the current
            // directory, so the directory is switched to the run folder. The old one is kept for
            // StopHere to restore.
            __cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Dir;
            __here = CatalogServer.Program.Start("server.xml", out ServerContext context);
            return context;
        }

        Server __here;
        string __cwd;

        public void StopHere()
        {
            __here.Stop();
            __here = null;
            Environment.CurrentDirectory = __cwd;
        }

        public SqlServerConnection Open()
        {
            var conn = new SqlServerConnection(Db);
            conn.Open();
            return conn;
        }

        /// <summary>Drops a file into the reception folder (written aside, then moved in).</summary>
        public void Receive(string name, string xml)
        {
            // The file is written beside the reception folder and then moved in under the same
            // name, so the server never sees a half-written file. Tests later match the name in
            // PATH.
            var aside = Path.Combine(Dir, name);
            File.WriteAllText(aside, xml);
            File.Move(aside, Path.Combine(Dir, "repository", "recv", name));
        }

        /// <summary>Waits until the probe holds; fails with the server's output otherwise.</summary>
        public void Until(Func<bool> probe, int seconds = 30)
        {
            // Probes every 200 ms. Once the deadline has passed, the assertion fails with the
            // server's output as its message.
            var end = DateTime.Now.AddSeconds(seconds);
            while (!probe())
            {
                Assert.True(DateTime.Now < end, "timed out; server output:\n" + Log);
                Thread.Sleep(200);
            }
        }

        public void Stop()
        {
            // Closing standard input is the server's stop signal. After 30 seconds without
            // exiting, a QUIT signal is sent, and under mono this writes thread stacks into the
            // collected output. The test then fails unless the process has ended with exit code 0.
            __server.StandardInput.Close();
            if (!__server.WaitForExit(30000)) { Process.Start("kill", "-QUIT " + __server.Id); Thread.Sleep(3000); }
            Assert.True(__server.HasExited, "server did not stop; output:\n" + Log);
            Assert.Equal(0, __server.ExitCode);
        }

        public void Dispose()
        {
            // An in-process server is stopped first, so the current directory is restored. An
            // external one still running is killed. An IOException while deleting the folder is
            // ignored, so a file still in use does not fail the test after its assertions.
            if (null != __here) StopHere();
            if (null != __server && !__server.HasExited)
            {
                __server.Kill();
            }
            if (null != __server) __server.WaitForExit(10000);
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }

    [Collection("server")]
    public class ServerTests
    {
        /// <summary>
        /// {0} is the IMO and {1} the body element (catalogue items, stock or requests) placed
        /// between the vessel block and the order date.
        /// </summary>
        const string Order =
            "<AOS>" +
            "<VESSEL><IMO>{0}</IMO><VOYAGE>V12</VOYAGE><SHIPNAME>Sea Lark</SHIPNAME>" +
            "<DEPARTURE><PORT>Busan</PORT><ETDT>2020-01-02</ETDT></DEPARTURE><ARRIVAL><PORT>Kobe</PORT></ARRIVAL><LICENSE>12</LICENSE></VESSEL>" +
            "{1}" +
            "<ORDDATE>2020-01-02T10:00:00</ORDDATE>" +
            "</AOS>";

        /// <summary>
        /// Two paper chart items of type 121. The order tests use them directly or with an
        /// electronic item prepended.
        /// </summary>
        const string Items =
            "<CATALOG>" +
            "<ITEM><TYPE>121</TYPE><NUMBER>GB100001</NUMBER><TITLE>Approaches</TITLE><SCALE>25000</SCALE><LICENSE>3</LICENSE></ITEM>" +
            "<ITEM><TYPE>121</TYPE><NUMBER>GB100002</NUMBER><TITLE>Channel</TITLE><SCALE>50000</SCALE><LICENSE>12</LICENSE></ITEM>" +
            "</CATALOG>";

        /// <summary>The ERP (a selector row pointing at the same database) knows ship 9123456.</summary>
        static CatalogServerRun WithErp()
        {
            var run = new CatalogServerRun();
            // The selector row points the ERP connection at the test database itself. The BA025T
            // row then makes ERP customer C001 own ship S001, with IMO 9123456 held in CALLSIG.
            run.Execute("INSERT INTO SVC.TB_CFG_SELECTOR (NAME, TYPE, PRVD_NM, CONN_STR, USE_YN) VALUES ('erp', 'ERP', 'SqlServer.Stub', @p0, 'Y')", run.Db);
            run.Execute("INSERT INTO BA025T (ORGDIV, CUSTCD, CUSTNM, SHIPCD, SHIPNM, CALLSIG, EMAIL, USEYN) VALUES ('01', 'C001', 'Lark Shipping', 'S001', 'Sea Lark', '9123456', '', 'Y')");
            return run;
        }

        [Fact]
        public void OrderFileDroppedIntoReceptionEndsAsOrderRow()
        {
            using (var run = WithErp().Start())
            {
                // An electronic item beside the paper charts leaves the paper part its own order.
                run.Receive("order.xml", string.Format(Order, "9123456", Items.Replace("<CATALOG>", "<CATALOG><ITEM><TYPE>ENC Units</TYPE><NUMBER>GB100009</NUMBER><TITLE>Cells</TITLE><SCALE>0</SCALE><LICENSE>12</LICENSE></ITEM>")));
                // Of the three items, the electronic one gets its own order. The detail count of 2
                // shows the paper order holds just the two charts, and CUST_NM comes from the ERP
                // row.
                run.Until(() => 0L != Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM TRD.TB_INFO_ORDER WHERE IMO = '9123456'")));
                Assert.Equal(2L, Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM TRD.TB_INFO_ORDER_DETAIL")));
                Assert.Equal("Lark Shipping", run.Scalar("SELECT CUST_NM FROM TRD.TB_INFO_ORDER"));
                run.Stop();
            }
        }

        [Fact]
        public void StockReportEndsAsStockRows()
        {
            using (var run = WithErp().Start())
            {
                // The stock report reuses the order envelope with a STOCK body. The NE attribute's
                // value 3 is what lands in N_EDTN.
                run.Receive("stock.xml", string.Format(Order, "9123456", "<STOCK><ITEM CODE=\"KR3F0001\" OE=\"2\" NE=\"3\"><TITLE>Pusan</TITLE></ITEM></STOCK>"));
                run.Until(() => 0L != Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM TRD.TB_INFO_STOCK_DETAIL")));
                Assert.Equal("3", run.Scalar("SELECT N_EDTN FROM TRD.TB_INFO_STOCK_DETAIL WHERE CODE = 'KR3F0001'"));
                run.Stop();
            }
        }

        [Fact]
        public void ValidateCommandDistributesAReceivedOrderOnceItsShipIsKnown()
        {
            using (var run = new CatalogServerRun())
            {
                var context = run.StartHere();
                run.Receive("order.xml", string.Format(Order, "9123456", Items));
                // With no ERP and no set-up the receipt is refused at 003. Its PROC_DATE is kept,
                // so the command's rerun can be seen below.
                run.Until(() => "003".Equals(run.Scalar("SELECT PROC_STATUS FROM dbo.TB_INFO_RCV_DATA WHERE IDX = 1")));   // no ERP, no setup: refused
                var refused = run.Scalar("SELECT PROC_DATE FROM dbo.TB_INFO_RCV_DATA WHERE IDX = 1");
                Assert.True(Commands(context).DistributingRequest(1));
                // The status stays 003 on the rerun, so the wait is on PROC_DATE changing instead.
                // That change shows the command was handled, and still nothing is distributed.
                run.Until(() => !refused.Equals(run.Scalar("SELECT PROC_DATE FROM dbo.TB_INFO_RCV_DATA WHERE IDX = 1")));
                Assert.Equal("003", run.Scalar("SELECT PROC_STATUS FROM dbo.TB_INFO_RCV_DATA WHERE IDX = 1"));
                Assert.Equal(0L, Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM dbo.TB_INFO_DST_DATA")));

                // Once the ship has a set-up, the same DistributingRequest for receipt 1 goes
                // through, and the order row carries the set-up's customer name.
                run.Execute("INSERT INTO SCH.TB_CFG_INST_DEPLOY_SETUP (SHIP_CD, SHIP_NM, IMO, EMAIL_ADDR, CUST_CD, CUST_NM, IN_USE) VALUES ('S001', 'Sea Lark', '9123456', 'ship@localhost', 'C001', 'Lark Shipping', 'Y')");
                Assert.True(Commands(context).DistributingRequest(1));
                run.Until(() => 0L != Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM TRD.TB_INFO_ORDER WHERE IMO = '9123456'")));
                Assert.Equal("Lark Shipping", run.Scalar("SELECT CUST_NM FROM TRD.TB_INFO_ORDER"));
                run.StopHere();
            }
        }

        [Fact]
        public void UpdateRequestEndsAsRegisteredSend()
        {
            using (var run = WithErp())
            {
                // C101 is granted at 42 under owner type 101, and the ship holds 41. The request
                // for C101 at 41 is stored as one request row, and the registered send carries the
                // granted 42 with send status 101.
                run.Execute("INSERT INTO SCH.TB_CFG_CAT_VERSION (TYPE, S_TYPE, CUST_CD, VERSION) VALUES ('C101', '101', 'TORVELIN', 42)");
                run.Execute("INSERT INTO SCH.TB_INFO_SENT_VERSION (CUST_CD, TYPE, S_TYPE, VERSION) VALUES ('9123456', 'C101', '103', 41)");
                run.Start().Receive("request.xml", string.Format(Order, "9123456", "<REQ><ITEM CODE=\"C101\" VERSION=\"41\" /></REQ>"));
                run.Until(() => 0L != Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM SCH.TB_INFO_SEND_REQ_VERSION")));
                Assert.Equal(1L, Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM dbo.TB_INFO_REQ_DATA WHERE TYPE = 'C101' AND VERSION = 41")));
                Assert.Equal(42L, Convert.ToInt64(run.Scalar("SELECT VERSION FROM SCH.TB_INFO_SEND_REQ_VERSION")));
                Assert.Equal("101", run.Scalar("SELECT STATUS FROM SCH.TB_INFO_SEND_REQ"));
                run.Stop();
            }
        }
    
        [Fact]
        public void FileThatIsNoOrderIsMarkedInvalid()
        {
            using (var run = WithErp().Start())
            {
                // The note is dropped before a real order. The wait is on that order's row, after
                // which the note's receipt is expected at 002.
                run.Receive("note.xml", "<note>not an order</note>");
                run.Receive("order.xml", string.Format(Order, "9123456", Items));
                run.Until(() => 0L != Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM TRD.TB_INFO_ORDER")));
                Assert.Equal("002", run.Scalar("SELECT PROC_STATUS FROM dbo.TB_INFO_RCV_DATA WHERE PATH LIKE '%note.xml'"));
                run.Stop();
            }
        }

        [Fact]
        public void ShipUnknownToErpIsRefused()
        {
            using (var run = WithErp().Start())
            {
                // IMO 9999999 is not in the ERP, so the receipt is refused with 003 and nothing is
                // distributed. The order table is checked only after Stop, once the server has
                // ended.
                run.Receive("order.xml", string.Format(Order, "9999999", Items));
                run.Until(() => "003".Equals(run.Scalar("SELECT PROC_STATUS FROM dbo.TB_INFO_RCV_DATA WHERE IDX = 1")));
                Assert.Equal(0L, Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM dbo.TB_INFO_DST_DATA")));
                run.Stop();
                Assert.Equal(0L, Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM TRD.TB_INFO_ORDER")));
            }
        }
    
        /// <summary>
        /// Ship 9123456 is set up for deploys (mailed to ship@localhost) and a ship notice for it is
        /// nominated and accepted the way the office does it (NoticeService); returns the token.
        /// </summary>
        static Guid NominateNotice(CatalogServerRun run)
        {
            // The ship's set-up row is written before the notice is nominated. Register gives the
            // notice the Idx that Nominate needs, and AcceptNominate confirms the token Nominate
            // returned, as the office holder.
            run.Execute("INSERT INTO SCH.TB_CFG_INST_DEPLOY_SETUP (SHIP_CD, SHIP_NM, IMO, EMAIL_ADDR, CUST_CD, CUST_NM, IN_USE) VALUES ('S001', 'Sea Lark', '9123456', 'ship@localhost', 'C001', 'Lark Shipping', 'Y')");
            using (var conn = run.Open())
            using (var notices = Notices(conn))
            {
                var notice = new Catalog.Domain.Owner.NoticeT { Owner = "TORVELIN", Subject = "Busan port", Body = "Pilot boarding moved.", RegId = "catalog", RegIP = "127.0.0.1", RegDate = DateTime.Now };
                Assert.True(notices.Register(notice, new Catalog.Domain.Owner.NoticeFileT[0]).Valid);
                var token = notices.Nominate(new[] { notice.Idx }, new[] { new Catalog.Service.Domain.NoticeTarget("103", "9123456") }, Office);
                Assert.True(notices.AcceptNominate(token, Office).Valid);
                return token;
            }
        }

        static readonly Holder Office = new Holder("catalog", "127.0.0.1");

        /// <summary>
        /// Builds the notice service, with its codes, on the caller's connection. Callers dispose
        /// the service and the connection.
        /// </summary>
        static NoticeService Notices(SqlServerConnection conn) { return NoticeService.New(conn, Catalog.Code.CatalogCodes.New(CodeQueryService.New(conn))); }

        /// <summary>The nominated notice scheduled directly, which registers a send.</summary>
        static int ScheduleNotice(CatalogServerRun run)
        {
            var token = NominateNotice(run);
            using (var conn = run.Open())
            using (var notices = Notices(conn))
            {
                // Schedules the accepted token immediately and returns the single send request
                // index that Single asserts was created.
                return notices.Schedule(token, Office, SchedulerArg.AsJIT()).Single();
            }
        }

        [Fact]
        public void DueSendBuildsPackageAndMailsItToTheShip()
        {
            using (var run = new CatalogServerRun())
            using (LocalService.Smtp(Path.Combine(run.Dir, "mail")))
            {
                // The send exists before the server starts, so its deploy pass finds it, builds
                // the package and mails it, which sets the target to 201.
                var reqIdx = ScheduleNotice(run);
                run.Start();
                run.Until(() => "201".Equals(run.Scalar("SELECT STATUS FROM SCH.TB_INFO_SEND_REQ_TARGET WHERE SND_REQ_ID = @p0", reqIdx)));
                var package = (string)run.Scalar("SELECT FILE_NM FROM SCH.TB_INFO_SEND_REQ_PKG WHERE SND_REQ_ID = @p0", reqIdx);
                // FILE_NM is a path relative to the run folder, where the package file must exist.
                Assert.True(File.Exists(Path.Combine(run.Dir, package)), package);
                var mail = File.ReadAllText(Directory.GetFiles(Path.Combine(run.Dir, "mail", "new")).Single());
                Assert.Contains("ship@localhost", mail);
                // The single mail in the maildir must be addressed to the ship and carry the
                // package file as an attachment, matched without regard to case.
                Assert.Contains("attachment; filename=" + Path.GetFileName(package), mail, StringComparison.OrdinalIgnoreCase);
                run.Stop();
            }
        }

        [Fact]
        public void NotificationMailIsSent()
        {
            using (var run = new CatalogServerRun())
            using (LocalService.Smtp(Path.Combine(run.Dir, "mail")))
            {
                // A template row and file for mail type 110 give the order-request mail a subject.
                // The ${date} placeholder shows the server fills it, while the assertion below
                // checks only the fixed text.
                run.Execute("INSERT INTO SVC.TB_CFG_MAIL_TEMPLATE (MAIL_TYPE, TEMPLATE_NM, IN_USE) VALUES ('110', 'order_request.xml', 'Y')");
                Directory.CreateDirectory(Path.Combine(run.Dir, "repository", "template"));
                File.WriteAllText(Path.Combine(run.Dir, "repository", "template", "order_request.xml"),
                    "<template><subject><![CDATA[Order request of ${date}]]></subject><body><![CDATA[<p>Your order request is received.</p>]]></body></template>");
                var context = run.StartHere();
                int idx;
                using (var conn = run.Open()) idx = NotificationMailService.New(conn).OrderRequest("ship@localhost", new Holder("catalog", "127.0.0.1"));
                // The mail request's index is enqueued as the 4 bytes that BitConverter gives in
                // the machine's byte order. The in-process context is what exposes this queue.
                context.GetVariable<IMessageProvider<byte[]>>("qe_notification_mail").Enqueue(BitConverter.GetBytes(idx));

                run.Until(() => "201".Equals(run.Scalar("SELECT STATUS FROM SVC.TB_INFO_MAIL_SEND_REQ WHERE IDX = @p0", idx)));
                var mail = File.ReadAllText(Directory.GetFiles(Path.Combine(run.Dir, "mail", "new")).Single());
                Assert.Contains("ship@localhost", mail);
                Assert.Contains("Order request of", mail);
                run.StopHere();
            }
        }
    
        [Fact]
        public void NotificationMailThatCannotBeSentIsMarkedFailed()
        {
            using (var run = new CatalogServerRun())
            {
                var context = run.StartHere();   // no template for the order-request mail (110)
                int idx;
                // The request row is written while the in-process server runs, and its index is
                // then enqueued the same way as in the successful case.
                using (var conn = run.Open()) idx = NotificationMailService.New(conn).OrderRequest("ship@localhost", Office);
                context.GetVariable<IMessageProvider<byte[]>>("qe_notification_mail").Enqueue(BitConverter.GetBytes(idx));
                // The status is updated before its log row is written, so the wait is on the log row.
                run.Until(() => 1L == Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM SVC.TB_LOG_MAIL_SEND_RESULT WHERE SND_REQ_ID = @p0 AND STATUS = '902'", idx)));
                Assert.Equal("902", run.Scalar("SELECT STATUS FROM SVC.TB_INFO_MAIL_SEND_REQ WHERE IDX = @p0", idx));
                run.StopHere();
            }
        }

        [Fact]
        public void TasksRecordTheirStatusAsTheyStartAndStop()
        {
            using (var run = new CatalogServerRun().Start())
            {
                // Every task of the setup running (a task still starting when the server stops is not waited for).
                var tasks = File.ReadAllText(Path.Combine(run.Dir, "server.xml")).Split(new[] { "<task id=" }, StringSplitOptions.None).Length - 1;
                run.Until(() => tasks == Convert.ToInt32(run.Scalar("SELECT COUNT(*) FROM SVC.TB_INFO_SERVICE_STATUS WHERE STATUS = '301'")));
                run.Stop();
                // After Stop, every status row must be 202. The deploy task's log must hold
                // exactly its 102, 301 and 202 entries.
                Assert.Equal(0L, Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM SVC.TB_INFO_SERVICE_STATUS WHERE STATUS <> '202'")));
                Assert.Equal(3L, Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM SVC.TB_LOG_SERVICE_STATUS WHERE NAME = 'deploy' AND STATUS IN ('102', '301', '202')")));
                // Types as TaskStatus names them: SCH for the scheduling tasks, SVC for the others.
                Assert.Equal("SCH", run.Scalar("SELECT TYPE FROM SVC.TB_INFO_SERVICE_STATUS WHERE NAME = 'deploy'"));
                Assert.Equal("SVC", run.Scalar("SELECT TYPE FROM SVC.TB_INFO_SERVICE_STATUS WHERE NAME = 'order'"));
            }
        }

        [Fact]
        public void SendDataCommandPackagesAndMailsTheSendBeforeTheTriggerIsDue()
        {
            using (var run = new CatalogServerRun())
            using (LocalService.Smtp(Path.Combine(run.Dir, "mail")))
            {
                // The deploy task's next processing time is set a day ahead. After two seconds the
                // target is still 101, and only the PackageBuildingRequest command then packages
                // and mails it.
                run.Execute("INSERT INTO SVC.TB_CFG_EXEC_TASK (NAME, DISP_NM, TIME_INTVL, PROC_TIME, PROC_STATUS, IN_USE) VALUES ('deploy', 'deploy', 1440, @p0, 'Y', 'Y')", DateTime.Now.AddDays(1));
                var reqIdx = ScheduleNotice(run);
                var context = run.StartHere();
                Thread.Sleep(2000);
                Assert.Equal("101", run.Scalar("SELECT STATUS FROM SCH.TB_INFO_SEND_REQ_TARGET WHERE SND_REQ_ID = @p0", reqIdx));   // still waiting
                Assert.True(Commands(context).PackageBuildingRequest(reqIdx, SchedulerType.JIT));
                run.Until(() => "201".Equals(run.Scalar("SELECT STATUS FROM SCH.TB_INFO_SEND_REQ_TARGET WHERE SND_REQ_ID = @p0", reqIdx)));
                Assert.Single(Directory.GetFiles(Path.Combine(run.Dir, "mail", "new")));
                run.StopHere();
            }
        }

        [Fact]
        public void DeployMailCommandMailsTheRegisteredPackageAgain()
        {
            using (var run = new CatalogServerRun())
            using (LocalService.Smtp(Path.Combine(run.Dir, "mail")))
            {
                var reqIdx = ScheduleNotice(run);
                var context = run.StartHere();
                run.Until(() => "201".Equals(run.Scalar("SELECT STATUS FROM SCH.TB_INFO_SEND_REQ_TARGET WHERE SND_REQ_ID = @p0", reqIdx)));
                // After the first mail, DeployMailRequest for the same request mails the
                // registered package again, so the maildir ends with two files.
                Assert.True(Commands(context).DeployMailRequest(reqIdx, 1));
                run.Until(() => 2 == Directory.GetFiles(Path.Combine(run.Dir, "mail", "new")).Length);
                run.StopHere();
            }
        }

        [Fact]
        public void ShipBehindTheMapCatalogueGetsAPeriodicSend()
        {
            using (var run = new CatalogServerRun())
            {
                run.Execute("INSERT INTO SCH.TB_CFG_INST_DEPLOY_SETUP (SHIP_CD, SHIP_NM, IMO, EMAIL_ADDR, CUST_CD, CUST_NM, IN_USE) VALUES ('S001', 'Sea Lark', '9123456', 'ship@localhost', 'C001', 'Lark Shipping', 'Y')");
                // The ship holds version 2 of catalogue 101 while 3 is granted. The server's
                // periodic pass registers a send of type 103 that carries version 3 for this IMO.
                run.Execute("INSERT INTO SCH.TB_CFG_CAT_VERSION (TYPE, S_TYPE, CUST_CD, VERSION) VALUES ('101', '101', 'TORVELIN', 3)");
                run.Execute("INSERT INTO SCH.TB_INFO_SENT_VERSION (CUST_CD, TYPE, S_TYPE, VERSION) VALUES ('9123456', '101', '103', 2)");
                run.Start();
                run.Until(() => 0L != Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM SCH.TB_INFO_SEND_REQ WHERE SND_REQ_TYPE = '103'")));
                Assert.Equal(3L, Convert.ToInt64(run.Scalar("SELECT VERSION FROM SCH.TB_INFO_SEND_REQ_VERSION WHERE TYPE = '101' AND CUST_CD = '9123456'")));
                run.Stop();
            }
        }

        [Fact]
        public void SendThatCannotBeMailedIsMarkedFailed()
        {
            using (var run = new CatalogServerRun())
            {
                var reqIdx = ScheduleNotice(run);   // no SMTP server listens: the ship's send fails (901)
                run.Start();
                run.Until(() => "901".Equals(run.Scalar("SELECT STATUS FROM SCH.TB_INFO_SEND_REQ_TARGET WHERE SND_REQ_ID = @p0", reqIdx)));
                // The failure is also logged per ship, as one 901 row for vessel index 1 of this
                // request.
                Assert.Equal(1L, Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM SCH.TB_LOG_SEND_REQ_PROC_STATUS WHERE SND_REQ_ID = @p0 AND PROC_STATUS = '901' AND VSL_IDX = 1", reqIdx)));
                run.Stop();
            }
        }
    
        /// <summary>Commands sent the way the office sends them: CatalogCommandRequestor on the server's queues.</summary>
        internal static Catalog.App.Component.CatalogCommandRequestor Commands(ServerContext context)
        {
            // Takes the queue definitions from the in-process server's set-up, so it needs the
            // context that StartHere returned.
            return Catalog.App.Component.CatalogCommandRequestor.New(MessageSource<byte[]>.New(context.GetVariable<Feather.Core.SetUp.ServerSetUp>().Queues, 1024, context));
        }

        [Fact]
        public void NoticeCommandEndsAsScheduledSend()
        {
            using (var run = new CatalogServerRun())
            {
                var token = NominateNotice(run);
                var context = run.StartHere();
                using (var conn = run.Open())
                using (var notices = Notices(conn))
                {
                    // The accepted token is scheduled through the command queue instead of
                    // directly, and the builder comes from the notice service.
                    Assert.True(Commands(context).NoticeScheduling(token, SchedulerArg.AsJIT(), notices.GetBuilder()));
                }
                // The notice's relation row getting a send request id shows the command was
                // handled. The send's version row for that id has type 305.
                run.Until(() => 0L < Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM dbo.TB_REL_DF_NOTICE WHERE IMO = '9123456' AND SND_REQ_ID > 0")));
                Assert.Equal("305", run.Scalar("SELECT V.TYPE FROM SCH.TB_INFO_SEND_REQ_VERSION V JOIN dbo.TB_REL_DF_NOTICE R ON R.SND_REQ_ID = V.SND_REQ_ID"));
                run.StopHere();
            }
        }

        [Fact]
        public void InventoryCommandEndsAsScheduledSend()
        {
            using (var run = new CatalogServerRun())
            {
                run.Execute("INSERT INTO SCH.TB_CFG_INST_DEPLOY_SETUP (SHIP_CD, SHIP_NM, IMO, EMAIL_ADDR, CUST_CD, CUST_NM, IN_USE) VALUES ('S001', 'Sea Lark', '9123456', 'ship@localhost', 'C001', 'Lark Shipping', 'Y')");
                // One pending inventory log row (status U) for the set-up ship is nominated by its
                // index 1 and accepted before the server starts.
                run.Execute("INSERT INTO dbo.TB_LOG_DF_INVT (CUST_CD, CUST_NM, SHIP_CD, IMO, SHIP_NM, ITEM_CD, ITEM_NM, EDITION, PROC_STATUS) VALUES ('C001', 'Lark Shipping', 'S001', '9123456', 'Sea Lark', 'GB100001', 'Approaches', '3', 'U')");
                Guid token;
                InventoryService inventories;
                using (var conn = run.Open())
                using (inventories = InventoryService.New(conn, Catalog.Code.CatalogCodes.New(CodeQueryService.New(conn))))
                {
                    token = inventories.Nominate(new[] { 1 });
                    Assert.True(inventories.AcceptNominate(token, Office).Valid);
                }
                var context = run.StartHere();
                using (var conn = run.Open())
                using (inventories = InventoryService.New(conn, Catalog.Code.CatalogCodes.New(CodeQueryService.New(conn))))
                {
                    Assert.True(Commands(context).InventoryScheduling(token, SchedulerArg.AsJIT(), inventories.GetBuilder()));
                }
                // After the command, the inventory relation row has a send request id, and the
                // ship has exactly one send target.
                run.Until(() => 0L < Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM dbo.TB_REL_DF_INVT WHERE IMO = '9123456' AND SND_REQ_ID > 0")));
                Assert.Equal(1L, Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM SCH.TB_INFO_SEND_REQ_TARGET WHERE IMO = '9123456'")));
                run.StopHere();
            }
        }
    
        [Fact]
        public void FtpFileDownloaderFetchesAFolderFromTheFtpServer()
        {
            var root = Path.Combine(Path.GetTempPath(), "ftp_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "XML Catalogues", "ukho"));
            File.WriteAllText(Path.Combine(root, "XML Catalogues", "ukho", "catalogue.xml"), "<catalogue />");
            // Byte i is i mod 256, so the 5000 bytes are not uniform and a wrong length or partial
            // copy would show.
            File.WriteAllBytes(Path.Combine(root, "XML Catalogues", "ukho", "charts.bin"), Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray());
            // Host and authenticator come from the shipped server.xml. Its ftp host must reach
            // LocalService.Ftp on port 2121 with the same user, and it must supply the "XML
            // Catalogues" folder that Execute's "ukho" sits under.
            var setup = ServerSetUpManager.New(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server.xml")).Load();
            var local = Path.Combine(Path.GetTempPath(), "ftp_" + Guid.NewGuid().ToString("N"));
            // A longer file left from an earlier download is replaced, not overwritten in part.
            Directory.CreateDirectory(Path.Combine(local, "ukho"));
            File.WriteAllBytes(Path.Combine(local, "ukho", "charts.bin"), new byte[8000]);
            using (LocalService.Ftp(root))
            using (var downloader = new Catalog.App.Component.Ftp.FtpFileDownloader((Feather.Core.SetUp.FtpHostSetUp)setup.FindHost("ftp"), setup.FindAuthenticator("ftp_user")))
            {
                ((IAcceptLogger)downloader).Accept(new Feather.Core.Log.Impl.ConsoleTraceLogger("ftp"));
                // Downloads the ukho folder into local/ukho through the repository handler.
                // AnyFailure must be false and both files must be reported.
                var result = downloader.Execute("ukho", new RepositoryHandler(local));
                Assert.False(result.AnyFailure);
                Assert.Equal(new[] { "catalogue.xml", "charts.bin" }, result.Files.Select(f => f.Name).OrderBy(n => n));
            }
            Assert.Equal("<catalogue />", File.ReadAllText(Path.Combine(local, "ukho", "catalogue.xml")));
            // The old local copy was 8000 bytes, so a length of 5000 shows the file was replaced,
            // not written over in place.
            Assert.Equal(5000, new FileInfo(Path.Combine(local, "ukho", "charts.bin")).Length);
        }
    }
}
