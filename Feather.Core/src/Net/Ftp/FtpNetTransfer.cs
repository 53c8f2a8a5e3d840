/*
 * Uploads one transfer source to a single file on an FTP server. Transfer validates the source and
 * the destination name, then calls BeginToSendProcess in a loop of up to three attempts. Every
 * outcome comes back as a ValidationResult with a failure code rather than as an exception. Each
 * attempt asks the source for its stream again through GetStream, and the host, credentials and
 * port all come from the FtpOption passed to New.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
namespace Feather.Core.Net.Ftp
{
    /// <summary>
    /// FTP를 이용한 네트워크 전송에 대한 정의 자
    /// </summary>
    public sealed class FtpNetTransfer : INetworkTransfer
    {
        #region 멤버 변수 선언부

        private FtpOption _option;
        private string _destFileName;
        #endregion

        #region 라이프 사이클 선언부

        private FtpNetTransfer(FtpOption option, string destFileName)
        {
            _option         = option;
            _destFileName   = destFileName;
        }
        #endregion

        #region 메서드 선언부

        /// <summary>
        /// Construction goes only through this factory, which hands the instance back as
        /// INetworkTransfer.
        /// </summary>
        public static INetworkTransfer New(FtpOption option, string destFileName)
        {
            return new FtpNetTransfer(option, destFileName);
        }
        #endregion

        #region INetworkTransfer 구현부
        
        /// <summary>
        /// Failure codes are 1 for an empty destination name, 2 for a malformed URI, 100 when every
        /// attempt failed and 999 for any other exception; a failed source validation is returned
        /// unchanged.
        /// </summary>
        public ValidationResult Transfer(INetworkTransferSource source)
        {
            var validity = source.Validate();
            if (!validity.Valid) return validity;

            if (string.IsNullOrEmpty(_destFileName))
            {
                return ValidationResult.Failure("NetTransfer").FailureCode(1)
                    .Append("* 전송 대상 파일명이 설정되지 않았습니다.");
            }

            var uri = _option.Host.CreateUri(_destFileName);
            if (!uri.IsWellFormedOriginalString())
            {
                return ValidationResult.Failure("NetTransfer").FailureCode(2)
                    .Append(string.Format("* 올바르지 않은 URI 형식입니다. [ URI = {0} ]", _option.Host.CreateUri(_destFileName)));
            }
            try
            {
                // Every failed attempt is followed by a five-second wait, so three failures take
                // at least fifteen seconds before code 100 is returned.
                int i = 0, MAX_RETRY = 3;
                while (i < MAX_RETRY)
                {
                    try
                    {
                        BeginToSendProcess(source, _option, _destFileName);
                        return ValidationResult.Success("NetTransfer").Append(string.Format("* 파일 전송 성공 [ File = {0} ]", _destFileName));
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(5000); i++;
                    }
                }
                if (!(i < MAX_RETRY))
                {
                    return ValidationResult.Failure("NetTransfer").FailureCode(100)
                        .Append(string.Format("* 파일 전송 허용 한도 초과 [ MAX = {0}, File = {1} ]", MAX_RETRY, _destFileName));
                }
            }
            catch (Exception e)
            {
                /* create an new exceptional validation result. */
                return ValidationResult.Failure("NetTransfer").FailureCode(999)
                    .Append("* 전송중 예외 발생 :  세부 메시지 사항")
                    .Append(e.ToString());
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Opens the source stream and sends it as a binary, passive-mode FTP upload, copying it in
        /// 1024-byte chunks; the request stream is disposed when the copy ends, and the source
        /// stream when the method ends.
        /// </summary>
        private void BeginToSendProcess(INetworkTransferSource source, FtpOption option, string destName)
        {
            FtpWebRequest request = null;
            using (Stream srcstm = source.GetStream())
            {
                request = WebRequest.Create(option.Host.CreateUri(destName)) as FtpWebRequest;
                request.Credentials = new NetworkCredential(option.Authenticator.UserId, option.Authenticator.Password);
                request.Method      = WebRequestMethods.Ftp.UploadFile;
                request.UseBinary   = true;
                request.UsePassive  = true;
                // ContentLength is read from the source stream, so that stream must be able to
                // report its Length.
                request.ContentLength = srcstm.Length;

                int length = 0;
                byte[] payload = new byte[1024];

                using (Stream netstm = request.GetRequestStream())
                {
                    while (0 < (length = srcstm.Read(payload, 0, payload.Length)))
                    {
                        netstm.Write(payload, 0, length);
                    }
                }
            }
        }
    }
}
