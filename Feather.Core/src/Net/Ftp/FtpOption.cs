/*
 * Holds the settings for one FTP destination: a name kept in lower case, the server set by SetHost
 * and the credentials set by SetAuenticator. The setters return the same instance, so they can be
 * chained after New.
 */
using System;
using Feather.Core.SetUp;
namespace Feather.Core.Net.Ftp
{
    /// <summary>
    /// FTP 옵셥에 대한 정의자
    /// </summary>
    [Serializable]
    public sealed class FtpOption
    {
        private string         _name;
        private FtpServer      _server;
        private Authenticator  _authenticator;

        FtpOption(string name)
        {
            // Lower-casing here means a null name throws.
            _name   = name.ToLower();
        }

        public static FtpOption New(string name)
        { return new FtpOption(name); }

        public FtpOption SetHost(FtpServer server)
        {
            _server = server;
            return this;
        }

        public FtpOption SetAuenticator(Authenticator authenticator)
        {
            _authenticator = authenticator;
            return this;
        }

        public string Name
        { get { return _name; } }

        public FtpServer Host
        { get { return _server; } }

        public Authenticator Authenticator
        { get { return _authenticator; } }
    }
}
