/*
 * Saves a SQL query result to a text file. It resolves the repository from FileArgs, creates it if
 * missing and traces the creation, then reads the data reader through PersistenceDataStream as
 * UTF-8 text and writes it line by line to the target file. Exceptions are left for the base class
 * to log and turn into a failure.
 */
using Feather.Core.Net;
using Galtalix.Data;
using Galtalix.Data.Builder;
using Feather.Core;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Catalog.App.Component
{
    public sealed class SqlFileDownloader : SqlDownloader
    {
        #region >>> ctor <<<
        /// <summary>
        /// 6 × 1024 = 6144 bytes, used as the buffer size of the created file.
        /// </summary>
        private static readonly int SZ_BUFF = 6 * 1024;
        private byte[] __buff = new byte[SZ_BUFF];

        public SqlFileDownloader(string name, IDbConnection sqlconn, DownloaderArgs args)
            : base(name, sqlconn, args) { }
        #endregion

        #region >>> Base Implementation <<<
        protected override ValidationResult Download(DownloaderArgs args, IDbCommand sqlcmd, ILogger logger)
        {
            // args must be FileArgs; any other type makes _args null, and the resulting
            // NullReferenceException is reported by the base class as a failure.
            var _args = args as FileArgs;
            var _repo = _args.Root.New(_args.Path.Issue(null)).NewRepository();
            if (_repo.CreateRepository())
            {
                if (logger != null) logger.Trace(MessageUtils.CreateRepository(Name, _repo.ToString()));
            }

            // CloseConnection closes the connection when the reader is disposed; the base class
            // closes it again in its finally block.
            using (var _r = sqlcmd.ExecuteReader(CommandBehavior.CloseConnection))
            using (var _c = new PersistenceDataStream(_r))
            using (var _s = new StreamReader(_c, Encoding.UTF8))
            using (var _f = File.Create(_repo.GetPath(_args.File.Issue(null)), SZ_BUFF))
            using (var _w = new StreamWriter(_f))
            {
                var _str = null as string;
                // ReadLine drops each line ending and WriteLine writes Environment.NewLine, so
                // line endings in the output follow the platform.
                while ((_str = _s.ReadLine()) != null)
                {
                    _w.WriteLine(_str);
                }
            }
            return ValidationResult.Success(Name);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { }
        }
        #endregion
    }
}
