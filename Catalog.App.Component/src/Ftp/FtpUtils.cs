/*
 * Downloads every file listed in a remote FTP catalogue directory into a local repository,
 * retrying failed files and resuming interrupted transfers. FtpFileDownloader.Execute gets the
 * name list from FtpWatcher and queues it. ExecuteUri streams each file to disk in 1024-byte
 * chunks and, after a receive failure, calls itself from the byte position already reached.
 * Download errors come back as FtpFile entries with Success false rather than as exceptions, and
 * Execute re-queues a failed name until its retry counter passes the limit. A logger must be
 * passed to Accept before Execute, because Execute and ExecuteUri trace without a null check.
 */
using System;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Feather.Core;
using Feather.Core.SetUp;

namespace Catalog.App.Component.Ftp {
    #region FtpFile Downloader.
    
    // ===========================================
    // Ftp File Downloader.
    // ===========================================
    public sealed class FtpFileDownloader : IDisposable, IAcceptLogger {
        /// <summary>
        /// Used as the port whenever the host setup gives port 0.
        /// </summary>
        static readonly int PORT = 21;
        /// <summary>
        /// Size of the shared read buffer and of the BufferedStream that wraps each response.
        /// </summary>
        static readonly int SZ_BUFF = 1024;
        /// <summary>
        /// Retry limit for a failing file. Execute compares with &lt;=, so a name is re-queued
        /// while its counter is 0 to 3. That gives four retries, five attempts in all, before the
        /// last failure is kept.
        /// </summary>
        static readonly int IDEMPOTENCE = 3;
        /// <summary>
        /// Passed to KeepAliveSpec.MustIterates; progress is traced only when PulseAlive reports
        /// true.
        /// </summary>
        static readonly int ITERATION = 128;

        private readonly FtpWatcher __watcher;
        private readonly FtpHostSetUp __host;
        private readonly Authenticator __auth;
        private ILogger __logger;
        /// <summary>
        /// Shared by every download of this instance, because files are fetched one at a time.
        /// </summary>
        private readonly byte[] __buffer = new byte[FtpFileDownloader.SZ_BUFF]; 
        private readonly Stopwatch __sw = new Stopwatch();
        private readonly KeepAliveSpec __spec = KeepAliveSpec.New().MustIterates(FtpFileDownloader.ITERATION);

        public FtpFileDownloader(FtpHostSetUp host, Authenticator auth) {
            this.__host = host;
            this.__auth = auth;
            // The watcher is built from the same host and credentials, so the listing and the
            // downloads go to the same server.
            this.__watcher = new FtpWatcher(this.__host, this.__auth);
        }
        /// <summary>
        /// The dir is both the remote subdirectory and the name of the local repository created
        /// under parent. The result holds one entry per listed name.
        /// </summary>
        public FtpDownloadResult Execute(string dir, IRepositoryHandler parent) {
            var that = parent.New(dir).NewRepository();
            if(that.CreateRepository()) { this.__logger.Trace(MessageUtils.CreateRepository("Ftp", that.ToString())); }
            var list = new List<FtpFile>();
            var defi = new Dictionary<string, int>();
            // The Queue constructor reads the whole lazy listing before any download starts. The
            // listing response is therefore closed first, and a listing error leaves Execute as an
            // exception.
            var files = new Queue<string>(this.__watcher.GetFiles(dir));
            while(0 < files.Count()) {
                 // The directory URI is rebuilt each pass; ExecuteUri then appends the file name
                 // to it.
                 var ftpf = this.ExecuteUri(that, this.GetTargetUri(this.__host, dir), files.Dequeue());
                // Counters are keyed by name, so a name that appears twice in the listing shares
                // one counter.
                if(!defi.ContainsKey(ftpf.Name)) defi.Add(ftpf.Name, 0);
                // Example: the first failure sees a counter of 0, sets it to 1 and re-queues. By
                // the fifth failure the counter is 4, which fails the <= 3 test, so the failed
                // FtpFile goes into the result.
                if(!ftpf.Success && defi[ftpf.Name] <= FtpFileDownloader.IDEMPOTENCE) {
                    if(this.__logger != null) { this.__logger.Trace(ftpf.Description); }
                    defi[ftpf.Name]++;
                    files.Enqueue(ftpf.Name);
                }
                else {
                    // Successes and final failures are both kept, so FtpDownloadResult.AnyFailure
                    // can report files that never arrived.
                    list.Add(ftpf);
                }
            }
            return new FtpDownloadResult(list);
        }
        public void Dispose() {
            try { this.__watcher.Dispose(); }
            catch { }
        }
        /// <summary>
        /// The offset is 0 for a fresh download and the byte count reached so far when resuming.
        /// Every exception, including an invalid name and the re-thrown WebException, ends in the
        /// outer catch as a failed FtpFile of size -1.
        /// </summary>
        private FtpFile ExecuteUri(IRepositoryHandler repository, Uri uri, string fname, long offset = 0L) {
            try {
                // Rejecting the name here makes it a failed result, which Execute retries like any
                // other failure.
                var local = FtpFileDownloader.GetLocalName(fname);
                var request = this.GetFtpRequest(uri, fname, offset);
                using(var response = request.GetResponse() as FtpWebResponse) {
                    // pos starts at the offset, so the logged and returned size covers bytes from
                    // earlier attempts too.
                    var pos = offset; var knt = 0;
                    __sw.Start();
                    this.__logger.Trace(string.Format("[+] Request Uri : {0}", request.RequestUri));
                    this.__logger.Trace(string.Format("[*] Begin {0}", fname));
                    // OpenOrCreate keeps the bytes already on disk so a resumed call can continue
                    // after them. A fresh download from offset zero truncates any existing file
                    // first.
                    using(var sw = new FileStream(repository.GetPath(local), 0 < offset ? FileMode.OpenOrCreate : FileMode.Create, FileAccess.ReadWrite))
                    using(var rs = new BufferedStream(response.GetResponseStream(), FtpFileDownloader.SZ_BUFF)) {
                        try {
                            // Read returns 0 only at end of stream.
                            while((knt = rs.Read(this.__buffer, 0, FtpFileDownloader.SZ_BUFF)) != 0) {
                                pos += knt;
                                // On a resumed call, each chunk is written at its absolute
                                // position. Example: with offset 5000 and a first read of 1024
                                // bytes, pos becomes 6024 and the seek goes to 5000. A fresh
                                // download writes sequentially and needs no seek.
                                if(0 < offset && sw.CanSeek) {
                                    sw.Seek(pos - knt, SeekOrigin.Begin);
                                }
                                sw.Write(this.__buffer, 0, knt);
                                if(this.__spec.PulseAlive()) {
                                    this.__logger.Trace(string.Format("{0} : {1:###,##0} Bytes [Status={2}]", 
                                        fname, pos, response.StatusCode));
                                    // Reset starts the next counting period after each progress
                                    // line.
                                    this.__spec.Reset();
                                }
                            }
                        }
                        catch(WebException wex) {
                            // Only ReceiveFailure leads to a resume; any other WebException is
                            // thrown on to the outer catch.
                            if(wex.Status == WebExceptionStatus.ReceiveFailure) {
                                // Both streams are closed before recursing because the nested call
                                // reopens the same file for read/write. This FileStream
                                // constructor shares the file for reading only, which would block
                                // that reopen. Errors on close are ignored.
                                new Stream[] { sw, rs }.ToList().ForEach(ss => {
                                    try { ss.Close(); }
                                    catch(Exception) { }
                                });
                                // Resumes from the bytes already written. Each further
                                // ReceiveFailure recurses again, with no cap on depth.
                                return this.ExecuteUri(repository, uri, fname, pos); 
                            }
                            else {
                                throw wex;
                            }
                        }
                    }
                    // Resetting here keeps progress counting from carrying into the next file.
                    this.__spec.Reset();
                    this.__logger.Trace(string.Format("[*] Finish {0} : {1:###,##0} Bytes, Elapsed Time={2:###,##0}",
                        fname, pos, this.__sw.ElapsedMilliseconds));
                    this.__sw.Restart();
                    return new FtpFile(fname, (int)pos);
                }
            }
            catch(Exception ex) {
                return new FtpFile(fname, -1, false, ex.Message);
            }
        }
        /// <summary>
        /// Path.GetFileName strips any directory part, so a name that changes was not bare.
        /// Example: "sub/a.xml" becomes "a.xml", differs from the input and throws. Empty, "." and
        /// ".." are refused too, so only a bare file name reaches repository.GetPath.
        /// </summary>
        private static string GetLocalName(string fname) {
            var name = Path.GetFileName(fname);
            if(string.IsNullOrEmpty(name) || name != fname || name == "." || name == "..") {
                throw new InvalidDataException(string.Format("Invalid file name : {0}", fname));
            }
            return name;
        }
        /// <summary>
        /// Timeout, 24 s, bounds waiting for the response; ReadWriteTimeout, one hour, bounds each
        /// stream read. ContentOffset makes the server start sending at the resume position.
        /// </summary>
        private FtpWebRequest GetFtpRequest(Uri uri, string fname, long offset) {
            FtpWebRequest request = null;
            request = WebRequest.Create(this.GetTargetUri(uri, fname)) as FtpWebRequest;
            request.Credentials = new NetworkCredential(this.__auth.UserId, this.__auth.Password);
            request.Method = WebRequestMethods.Ftp.DownloadFile;
            request.Timeout = 24000;
            request.ReadWriteTimeout = 3600000;
            request.KeepAlive = this.__host.KeepAlive;
            request.UseBinary = this.__host.UseBinary;
            request.UsePassive = this.__host.UsePassive;
            request.EnableSsl = this.__host.EnableSsl;
            request.ContentOffset = offset;
			return request;
        }
        /// <summary>
        /// Appends "/" and the file name to the directory path and forces the ftp scheme.
        /// </summary>
        private Uri GetTargetUri(Uri uri, string fn) {
            var builder = new UriBuilder(uri);
            builder.Path = builder.Path + "/" + fn;
            builder.Scheme = Uri.UriSchemeFtp;
			return builder.Uri;
		}
        /// <summary>
        /// Builds the directory URI from the host, the default port when the host gives 0, a fixed
        /// catalogue path prefix and dir.
        /// </summary>
        private Uri GetTargetUri(FtpHostSetUp host, string dir) {
            var builder     = new UriBuilder(host.Host);
            builder.Port    = host.Port == 0 ? FtpFileDownloader.PORT : host.Port;
            builder.Path    = @"%2f%2fXML Catalogues/" + dir;
            builder.Scheme  = Uri.UriSchemeFtp;
			return builder.Uri;
        }
        /// <summary>
        /// Only the downloader keeps this logger; the inner watcher is not given it.
        /// </summary>
        void IAcceptLogger.Accept(ILogger logger) {
            this.__logger = logger;
        }
    }
    
    // ===========================================
    // Ftp Result.
    // ===========================================
    [Serializable]
    public sealed class FtpDownloadResult : ICloneable {
        /// <summary>
        /// The list built by Execute, in the order downloads finished.
        /// </summary>
        private readonly IEnumerable<FtpFile> __files;
        internal FtpDownloadResult(IEnumerable<FtpFile> input) { 
            // A null input becomes an empty array, so Files and AnyFailure never see null.
            this.__files = input ?? new FtpFile[0];
        }
        /// <summary>
        /// Returns an array of cloned FtpFile entries, not a new FtpDownloadResult.
        /// </summary>
        public object Clone()
        {
            return __files.Select(f => f.Clone() as FtpFile).ToArray();
        }
        /// <summary>
        /// False for an empty result; true as soon as one entry has Success false.
        /// </summary>
        public bool AnyFailure { 
            get { return 0 < __files.Count() && __files.Any(f => !f.Success); }
        }
        public IEnumerable<FtpFile> Files {
            get { return this.__files; }
        }
    }
    [Serializable]
    public sealed class FtpFile : ICloneable {
        private readonly bool __success;
        private readonly string __fn, __desc;
        private int __size;

        /// <summary>
        /// The defaults describe an unknown size that succeeded. ExecuteUri passes the real size on
        /// success, and -1, false and the exception message on failure.
        /// </summary>
        internal FtpFile(string fname, int size = -1, bool success = true, string desc = null) {
            this.__fn = fname;
            this.__success = success;
            this.__size = size;
            this.__desc = desc;
        }

        public object Clone() {
            // A shallow copy is enough here because every field is a string or a value type.
            return this.MemberwiseClone();
        }
        public override string ToString() {
            return string.Format("name = {0} | size = {1:###,##0} | success = {2}", this.__fn, this.__size, this.__success);
        }

        public string Name {
            get { return this.__fn; }
        }
        public string Description {
            get { return this.__desc; }
        }
        public bool Success {
            get { return this.__success; }
        }
        public int Size {
            get { return this.__size; }
        }
    }

    #endregion

    #region FtpWatcher.

    // =========================================================
    // Watcher For Ftp Server.
    // =========================================================
    public sealed class FtpWatcher : IDisposable, IAcceptLogger
    {
        private static readonly int PORT = 21;

        private readonly FtpHostSetUp __host;
        private readonly Authenticator __auth;
        /// <summary>
        /// The catalogue root listing URI, computed once in the constructor; GetFiles builds
        /// subdirectory URIs from it.
        /// </summary>
        private readonly Uri __uri;
        private ILogger __logger;
        
        // Constructor.
        public FtpWatcher(FtpHostSetUp host, Authenticator auth) {
            this.__host = host;
            this.__auth = auth;
            // __host must be assigned first, because GetWatchUri reads this.__host.Host.
            this.__uri = this.GetWatchUri(host);
        }
       
        // Method (public).
        public IEnumerable<String> GetDirs() {
            var request = null as FtpWebRequest;
            var response = null as FtpWebResponse;
            var oneline = null as string;
            request = (WebRequest.Create(this.__uri) as FtpWebRequest);
            request.Method = WebRequestMethods.Ftp.ListDirectory;
            request.Credentials = new NetworkCredential(this.__auth.UserId, this.__auth.Password);
            request.Timeout = 5000;
            request.UseBinary = this.__host.UseBinary;
            request.UsePassive = this.__host.UsePassive;
            request.EnableSsl = this.__host.EnableSsl;
            response = null;
            try {
                response = (request.GetResponse() as FtpWebResponse);
                using(var readers = new StreamReader(response.GetResponseStream(), true)) {
                    // Reading stops at the first empty line as well as at end of stream.
                    while(!(string.IsNullOrEmpty(oneline = readers.ReadLine()))) {
                        yield return oneline;
                    }
                }
            }
            finally {
                try { if(response != null) response.Close(); }
                catch { }
            }
        }     
        /// <summary>
        /// Lists names under dir with a 120 s timeout. GetResponse runs before the try, so a failed
        /// request goes straight to the caller.
        /// </summary>
        public IEnumerable<string> GetFiles(string dir) {
            var request = null as FtpWebRequest;
            var response = null as FtpWebResponse;
            var oneline = null as string;
            request = (WebRequest.Create(this.GetWatchUri(this.__uri, dir)) as FtpWebRequest);
            request.Method = WebRequestMethods.Ftp.ListDirectory;  // Set List Files.
            request.Credentials = new NetworkCredential(this.__auth.UserId, this.__auth.Password);
            request.Timeout = 120000;
            request.UseBinary = this.__host.UseBinary;
            request.UsePassive = this.__host.UsePassive;
            request.EnableSsl = this.__host.EnableSsl;
            response = (request.GetResponse() as FtpWebResponse);
            try {
                using(var readers = new StreamReader(response.GetResponseStream(), true)) {
                    while(!(string.IsNullOrEmpty(oneline = readers.ReadLine()))) {
                        yield return oneline;
                    }
                }
            }
            finally {
                if(response != null) response.Close();
            }
        }
        /// <summary>
        /// Nothing to release: each listing closes its own response.
        /// </summary>
        public void Dispose() {
        }

        // Method (private).
        private Uri GetWatchUri(Uri uri, string path) {
            var build = new UriBuilder(uri);
            build.Path = build.Path + "/" + path;
            return build.Uri;
        }
        private Uri GetWatchUri(FtpHostSetUp host) {
            var build   = new UriBuilder(this.__host.Host);
            build.Path  = "%2fXML%20Catalogues";
            // Falls back to the default FTP port when the setup gives 0, as the downloader does.
            build.Port  = host.Port == 0 ? FtpWatcher.PORT : host.Port;
            build.Scheme = Uri.UriSchemeFtp;  
            return build.Uri;
        }
        void IAcceptLogger.Accept(ILogger logger) {
            this.__logger = logger;
        }
    }

    #endregion
}
