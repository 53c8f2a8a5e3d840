using System;
using System.IO;
using System.Linq;
using System.Threading;
using Feather.Core;
using Feather.Core.SetUp;
using Galtalix.Core;

namespace CatalogServer
{
    /// <summary>
    /// The catalogue server: loads its setup file, puts into the context what the parts read
    /// (CatalogServerInitializer), runs the setup's tasks and stops on Ctrl+C or end of input.
    /// "--schema file.sql" runs a schema file on the "default" database instead.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "--schema")
            {
                return CreateDatabase(args[1]);
            }
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: CatalogServer.exe <setup.xml> | --schema <schema.sql>");
                return 2;
            }

            var server = Start(args[0], out ServerContext context);

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            new Thread(() => { while (null != Console.In.ReadLine()) { } stop.Set(); }) { IsBackground = true }.Start();

            stop.WaitOne();
            server.Stop();
            Console.WriteLine("[{0}] stopped.", context.Name);
            return 0;
        }

        /// <summary>Loads the setup, puts the parts' values into the context, starts the tasks it lists.</summary>
        public static Server Start(string file, out ServerContext context)
        {
            // A task or logger listed without a <path> is looked up next to this program.
            var setup = ServerSetUpManager.New(Path.GetFullPath(file)).Load();
            foreach (var type in setup.Tasks.Cast<TypeDefinition>().Concat(setup.LoggerSource.Loggers)
                .Where(t => string.IsNullOrEmpty((string)t.ProbingPath)))
            {
                type.ProbingPath = (CData)AppDomain.CurrentDomain.BaseDirectory;
            }
            context = new ServerContext(setup.Name).SetUp(setup);
            context.Init<CatalogServerInitializer>("catalog");
            var server = Server.New(context);
            server.Start();
            return server;
        }

        static int CreateDatabase(string file)
        {
            using (var conn = new ServerContext("schema").NewSqlConnection("default"))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = File.ReadAllText(file);
                    cmd.ExecuteNonQuery();
                }
            }
            return 0;
        }
    }
}
