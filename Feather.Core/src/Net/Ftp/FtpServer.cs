/*
 * Describes an FTP server by host, directory and port, and builds from them the URI of a file to
 * upload. The Use flag is read from application settings, not from the instance.
 */
using System;
using System.Configuration;
namespace Feather.Core.Net.Ftp
{
    /// <summary>
    /// FTP 에 대한 서버 정의자
    /// </summary>
    [Serializable]
    public sealed class FtpServer
    {
        private static class Key
        {
            public const string UseSender = "use_sender";
        }

        private string _host;
        private string _path;
        private Int32  _port;

        FtpServer(string host, string path, int port)
        {
            _host = host;
            _path = path;
            _port = port;
        }

        public static FtpServer New(string host, string path, int port)
        {
            return new FtpServer(host, path, port);
        }

        /// <summary>
        /// <paramref name="fname"/>에 대한 파일을 지정하는 <see cref="Uri"/>를 생성합니다.
        /// </summary>
        /// <param name="fname">파일명, ex) foo.xml</param>
        /// <returns>파일을 지정하는 <see cref="Uri"/></returns>
        public Uri CreateUri(string fname)
        {
            var builder = new UriBuilder(_host);
            
            if (!string.IsNullOrEmpty(_path))
            {
                // The leading %2F is an encoded slash, which makes FtpWebRequest resolve the path
                // from the server root instead of the login directory; with path "out" and fname
                // "a.xml", "/%2Fout" is followed by "/a.xml" because it does not end in a slash.
                builder.Path = "/%2F" + _path;
            }
            else builder.Path = "/%2F" + builder.Path;

            if (!string.IsNullOrEmpty(fname))
            {
                builder.Path += builder.Path.EndsWith("/") ? fname : "/" + fname;
            }
            // A port of zero keeps whatever port the host string gives, or the scheme default.
            if (0 != _port)
            {
                builder.Port = _port;
            }
            return builder.Uri;
        }

        /// <summary>
        /// Reads the "use_sender" app setting; a missing or unparsable value yields false.
        /// </summary>
        public bool Use
        {
            get
            {
                try
                { return bool.Parse(ConfigurationManager.AppSettings[Key.UseSender] ?? "false"); }
                catch
                { return false; }
            }
        }

        public string Host { get { return _host; } }
        public string Path { get { return _path; } }
        public Int32 Port { get { return _port; } }
    }
}
