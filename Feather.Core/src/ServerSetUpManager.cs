using Galtalix.Common.Utils;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Feather.Core
{
    using Feather.Core.SetUp;

    /// <summary>
    /// 설정 정보를 관리합니다.
    /// </summary>
    public sealed class ServerSetUpManager : IAcceptLogger
    {
        ILogger __proxy;
        ServerSetUp __setup;

        readonly string __fname;
        readonly string __root;
        readonly XmlObjectSafeSaver<ServerSetUp> __safeSaver = XmlObjectSafeSaver.New<ServerSetUp>();

        /// <summary>
        /// 설정 관리자를 생성합니다.
        /// </summary>
        /// <param name="fname">파일 이름을 지정합니다. 파일이 존재하지 않을 경우 빈 설정 데이터를 제공합니다.</param>
        /// <param name="setup">초기 설정 데이터를 지정합니다.</param>
        ServerSetUpManager(String fname, ServerSetUp setup = null)
        {
            __fname = fname;
            __root = Path.GetDirectoryName(fname);

            InitSetUp(setup);
        }

        /// <summary>
        /// 지정된 파일 이름과 설정데이터를 통하여 인스턴스를 생성합니다.
        /// fname 해당 파일이 존재하지 않을 경우, setup 설정을 기반으로 서버 작동에 필요한 최소한의 정보를 제공합니다.
        /// </summary>
        /// <param name="fname">파일 이름을 지정합니다. 파일이 존재하지 않을 경우 새로운 파일을 만들기 위하여 필요한 정보를 제공합니다.</param>
        /// <param name="setup">초기 설정 데이터를 지정합니다.</param>
        public static ServerSetUpManager New(String fname, ServerSetUp setup = null)
        {
            // An existing file always wins over a passed setup; the setup is used only when the
            // file is absent, and otherwise a new empty setup named after the file stem is
            // created.
            if (File.Exists(fname))
            {
                return new ServerSetUpManager(fname);
            }

            if (null != setup)
            {
                return new ServerSetUpManager(fname, setup);
            }

            return new ServerSetUpManager(fname, new ServerSetUp(Path.GetFileNameWithoutExtension(fname)));
        }

        /// <summary>
        /// 지정된 설정 내용이 있을 경우 이를 사용하며, 그렇지 않을 경우 지정된 파일을 통해 설정 내용을 불러옵니다.
        /// </summary>
        /// <param name="setup">불러올 초기 설정 데이터</param>
        void InitSetUp(ServerSetUp setup)
        {
            if (null != setup)
            {
                __setup = setup;
                return;
            }

            if (File.Exists(__fname))
            {
                // Reached only when no setup was given; if the file is also missing, __setup stays
                // null and Save returns false.
                __setup = this.Load();
            }
        }

        /// <summary>
        /// 기본 네임스페이스를 반환합니다.
        /// </summary>
        /// <param name="n">기본 네임스페이스</param>
        /// <returns>기본 네임스페이스</returns>
        XmlSerializerNamespaces __Xqn(XmlSerializerNamespaces n)
        {
            n.Add("", "http://www.galtalix.com/lwf/1.0.0.0");
            n.Add("i", "http://www.w3.org/2001/XMLSchema-instance");
            return n;
        }

        /// <summary>
        /// 설정 파일을 불러옵니다.
        /// </summary>
        /// <returns>설정 정보</returns>
        public ServerSetUp Load()
        {
            // The file is read only once; later calls return the cached object even if the file
            // has changed.
            if (null == __setup)
            {
                // FileShare.ReadWrite lets the file be read while another process holds it open
                // for writing.
                using (Stream stream = new FileStream(__fname, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    __setup = XmlSerializerUtil<ServerSetUp>.New(n => __Xqn(n)).FromStream(stream);
                }
            }

            return __setup;
        }

        /// <summary>
        /// 지정된 위치에 설정 파일을 저장합니다.
        /// </summary>
        /// <returns>저장에 성공하였습니다.</returns>
        public bool SaveAs(String fname)
        {
            if (null == __setup) return false;

            try
            {
                // The temporary file is placed in the settings file's own directory, so the final
                // move stays on the same volume.
                return __safeSaver.Save(fname, Path.Combine(__root, Path.GetRandomFileName()), __setup, n => __Xqn(n));
            }
            catch (Exception ex)
            {
                // Save failures are reported through the proxy only when one has been accepted;
                // otherwise they are silent and only the false result remains.
                if (null != __proxy) __proxy.Exception(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 현재 파일에 설정 파일을 저장합니다.
        /// </summary>
        /// <returns>저장에 성공하였습니다.</returns>
        public bool Save()
        {
            return this.SaveAs(__fname);
        }

        void IAcceptLogger.Accept(ILogger proxy)
        {
            __proxy = proxy;
        }
    }
}
