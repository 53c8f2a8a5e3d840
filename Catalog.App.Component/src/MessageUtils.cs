/*
 * Builds the log message text used by the task components. Each private template takes the task or
 * place name as {0} and prints it in square brackets, and each public method fills one template
 * with string.Format. Apart from the two Msg overloads, every method is a fixed wording for one
 * event, such as a sent request, a download, a batch or change-set result, mail receipt or ship
 * registration. All methods are stateless and return a new string.
 */
using System;
using System.Linq;
using System.Text;

namespace Catalog.App.Component
{
    public static class MessageUtils
    {
        #region >>> Message Formatter <<<
        /// <summary>
        /// In every template, {0} is the caller's name and is shown in brackets, e.g. "[Scheduler]
        /// task is started.".
        /// </summary>
        private static readonly string FMT_TASK_START =
            "[{0}] task is started.";

        private static readonly string FMT_TASK_STOP =
            "[{0}] task is stopped.";

        private static readonly string FMT_BILD_PKG_COMPLETE =
           "[{0}] Package {1}/{2}/IMO={3} building is completed.";

        /// <summary>
        /// The template expects the IMO before the address; SendDeployRequestMail reorders its
        /// arguments to fit.
        /// </summary>
        private static readonly string FMT_SND_REQ_DPLY_MAIL =
            "[{0}]-->> Send request for IMO {1}/{2} deploy package. ";

        private static readonly string FMT_SND_REQ_PKG_BLD =
            "[{0}]-->> Send request for Package Building - Type={1}/ReqIdx={2}.";

        private static readonly string FMT_SND_REQ_FAIL_TO_DPLY_MAIL =
            "[{0}]-->> Package  {1}/{2}/IMO={3} fail to send request.";

        private static readonly string FMT_SND_REQ_NO_ATTACH =
            "[{0}]-->> Send request for No Mail attachments notifications to {1}.";

        private static readonly string FMT_SND_REQ_SCH =
            "[{0}]-->> Send request #{1} for scheduler cmd.";

        private static readonly string FMT_SND_REQ_SCH_FAIL =
            "[{0}] Fail to send request #{1} to scheduler.";

        private static readonly string FMT_SND_REQ_AOS_ORD =
            "[{0}]-->> Send request for AOS order #{1} to {2}.";

        private static readonly string FMT_SND_REQ_AOS_ORD_FAIL =
            "[{0}] Fail to send request for AOS order #{1}.";

        private static readonly string FMT_SND_REQ_BATCH =
            "[{0}] -->>Send request for catalogue batch #{1}.";

        private static readonly string FMT_SND_REQ_CHANGE_SET =
            "[{0}]--> Send request for map change set update proc #{1}.";

        private static readonly string FMT_SND_REQ_DOWNLOAD =
            "[{0}]-->> Send request for downloading catalog file #{1}.";

        private static readonly string FMT_SND_REQ_NON_AOS_ORDER_MAIL =
            "[{0}] -->>Send request Non-AOS order mail #{1} to PIC '{2}'.";

        private static readonly string FMT_SHIP_REG_SUCCESS =
            "[{0}] Ship registration is completed. #{1}";

        private static readonly string FMT_SHIP_REG_FAIL_BY_DUP =
            "[{0}] Ship is not registered because of duplication. #{1}";

        // Order mail receipt
        private static readonly string FMT_RCV_MAIL_CNT =
            "[{0}] Receive '{1}' mails from POP3 server.";

        private static readonly string FMT_RCV_MAIL_PROC =
            "[{0}] '{1}' is processed.";

        private static readonly string FMT_BATCH_SUCCESS =
            "[{0}] Source map batch update request #{1} is success.";

        private static readonly string FMT_BATCH_FAIL =
            "[{0}] Source map batch update is failed. Reason: {1}";

        private static readonly string FMT_DIST =
            "[{0}] Distributing #{1}/IMO={2}/EmailAddr={3}";

        private static readonly string FMT_DATA_VALID =
            "[{0}] Data is valid #{1}.";

        /// <summary>
        /// "{1:00}" pads the index to at least two digits, e.g. 3 prints as "03".
        /// </summary>
        private static readonly string FMT_FTP_DOWNLOAD_SUCCESS =
            "[{0}] {1:00}. '{2}' file is downloaded from FTP.";

        /// <summary>
        /// This template has no closing punctuation because FtpDownloadFail appends it.
        /// </summary>
        private static readonly string FMT_FTP_DOWNLOAD_FAIL =
            "[{0}] {1:00} '{2}' file download is failed ";


        private static readonly string FMT_CHANGE_SET_UPDATE_SUCCESS =
            "[{0}] Change set update request #{1} is success. Version={2}";

        private static readonly string FMT_CODE_UPDATE_FAILURE_AT_CHANGE_SET_UPDATING =
            "[{0}] Change code to 'ChangeSetUpdated'  is failed at #{1}. version={2}";

        /// <summary>
        /// {3} holds the failure description, and {1} and {2} are the index and version, with the
        /// version printed after "#".
        /// </summary>
        private static readonly string FMT_CHANGE_SET_UPDATING_FAILURE =
            "[{0}] ChangeSet updating is failed because of {3}. #{1}, version=#{2}";

        public static string FtpDownloadSuccess(string name, int index, string fname)
        {
            return string.Format(FMT_FTP_DOWNLOAD_SUCCESS, name, index, fname);
        }

        /// <summary>
        /// Appends "." when there is no description, otherwise "because of &lt;desc&gt;.", e.g.
        /// "[ftp] 03 'a.csv' file download is failed because of timeout.".
        /// </summary>
        public static string FtpDownloadFail(string name, int index, string fname, string desc = null)
        {
            return new StringBuilder()
                .AppendFormat(FMT_FTP_DOWNLOAD_FAIL, name, index, fname)
                .Append(string.IsNullOrEmpty(desc) ? "." : "because of " + desc + ".").ToString();
        }

        public static string ValidData(string name, int idx)
        {
            return string.Format(FMT_DATA_VALID, name, idx);
        }

        public static string Distributing(string name, int idx, string imo, string email)
        {
            // Four arguments are passed as an explicit array to the params overload.
            return string.Format(FMT_DIST, new object[] { name, idx, imo, email });
        }

        public static string ChangeSetUpdated(string name, int reqIdx, int version)
        {
            return string.Format(FMT_CHANGE_SET_UPDATE_SUCCESS,
                name, reqIdx, version);
        }

        public static string ChangeSetUpdatingFailure(string name, int idx, int version, string desc = null)
        {
            // A null description becomes empty text, which leaves "because of ." in the message.
            return string.Format(FMT_CHANGE_SET_UPDATING_FAILURE,
                new object[] { name, idx, version, desc ?? string.Empty });
        }

        public static string CodeUpdateFailureAtChangeSetUpdating(string name, int idx, int version)
        {
            return string.Format(FMT_CODE_UPDATE_FAILURE_AT_CHANGE_SET_UPDATING, name, idx, version);
        }

        public static string BatchUpdateCompleted(string name, int reqIdx)
        {
            return string.Format(FMT_BATCH_SUCCESS, name, reqIdx);
        }

        public static string BatchUpdateFail(string name, string desc = null)
        {
            // A null description is formatted as empty text, so the message ends at "Reason: ".
            return string.Format(FMT_BATCH_FAIL, name, desc);
        }

        public static string MailReceiptCount(string name, int cnt)
        {
            return string.Format(FMT_RCV_MAIL_CNT, name, cnt);
        }

        public static string MailProcessed(string name, string fname)
        {
            return string.Format(FMT_RCV_MAIL_PROC, name, fname);
        }

        public static string ShipRegSuccess(string name, string msg)
        {
            return string.Format(FMT_SHIP_REG_SUCCESS, name, msg);
        }

        public static string ShipNoRegByDuplication(string name, string msg)
        {
            return string.Format(FMT_SHIP_REG_FAIL_BY_DUP, name, msg);
        }

        public static string CompleteBuildingPackage(string name, int reqIdx, object refId, string imo)
        {
            // refId is an object and is printed through its ToString.
            return string.Format(FMT_BILD_PKG_COMPLETE, new object[] { name, reqIdx, refId, imo });
        }

        public static string SendReqToPackageBuilding(string name, Catalog.Service.SchedulerType type, int reqIdx)
        {
            return string.Format(FMT_SND_REQ_PKG_BLD, name, type, reqIdx);
        }

        public static string SendNonAOSMailReqToPic(string name, int idx, string email)
        {
            return string.Format(FMT_SND_REQ_NON_AOS_ORDER_MAIL, name, idx, email);
        }

        public static string SendReqToDownloader(string name, int idx)
        {
            return string.Format(FMT_SND_REQ_DOWNLOAD, name, idx);
        }

        /// <summary>
        /// val is printed through its ToString after "#".
        /// </summary>
        public static string SendReqToCatalogBatch(string name, object val)
        {
            return string.Format(FMT_SND_REQ_BATCH, name, val);
        }

        public static string SendReqToChangeSetUpdate(string name, int idx)
        {
            return string.Format(FMT_SND_REQ_CHANGE_SET, name, idx);
        }

        /// <summary>
        /// The file name is printed as the order number after "#".
        /// </summary>
        public static string SendReqToAosOrder(string name, string fname, string destination)
        {
            return string.Format(FMT_SND_REQ_AOS_ORD, name, fname, destination);
        }

        public static string SendReqFailToAosOrder(string name, string fname)
        {
            return string.Format(FMT_SND_REQ_AOS_ORD_FAIL, name, fname);
        }

        public static string SendReqToScheduler(string name, int idx)
        {
            return string.Format(FMT_SND_REQ_SCH, name, idx);
        }

        public static string SendReqFailToScheduler(string name, int idx)
        {
            return string.Format(FMT_SND_REQ_SCH_FAIL, name, idx);
        }

        /// <summary>
        /// The parameters arrive as email then imo but are passed as imo then email, e.g.
        /// "[t]--&gt;&gt; Send request for IMO 9123456/a@b deploy package. ".
        /// </summary>
        public static string SendDeployRequestMail(string name, string email, string imo)
        {
            return string.Format(FMT_SND_REQ_DPLY_MAIL, name, imo, email);
        }

        public static string SendDeployFailure(string name, int reqIdx, object refId, string imo)
        {
            // Same field layout as CompleteBuildingPackage, with the failure wording.
            return string.Format(FMT_SND_REQ_FAIL_TO_DPLY_MAIL, new object[] { name, reqIdx, refId, imo });
        }

        public static string SendNoAttachmentsMail(string name, string email)
        {
            return string.Format(FMT_SND_REQ_NO_ATTACH, name, email);
        }

        // At Task
        public static string StartTask(string name)
        {
            return string.Format(FMT_TASK_START, name);
        }

        public static string StopTask(string name)
        {
            return string.Format(FMT_TASK_STOP, name);
        }

        // Order
        public static string PersistOrder(string ordno, int seqno)
        {
            // The order number is joined directly to a sequence padded to three digits, e.g. "A12"
            // and 7 give "A12007 order has been registered."; sequences of 1000 or more print all
            // their digits.
            return string.Format("{0}{1:000} order has been registered.", ordno, seqno);
        }

        public static string CreateRepository(string place, string path)
        {
            return string.Format("[{0}] {1} repository is created", place, path);
        }

        public static string NoRepositoryInfo(string place, string desc)
        {
            return string.Format("[{0}] {1} has no info for repository.", place, desc);
        }

        public static string Msg(string name, string msg)
        {
            // Free-form message with only the bracketed name added.
            return string.Format("[{0}] {1}", name, msg);
        }

        public static string Msg(string name, string fmt, params string[] args)
        {
            // args fill fmt first and the result is then prefixed; a placeholder index beyond args
            // throws FormatException.
            return Msg(name, string.Format(fmt, args));
        }

        public static string NoTargetData(string place, string word = "data")
        {
            // With the default word the result is "[place] No data.".
            return string.Format("[{0}] No {1}.", place, word);
        }
        #endregion
    }
}
