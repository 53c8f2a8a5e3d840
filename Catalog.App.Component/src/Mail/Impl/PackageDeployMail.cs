/*
 * Fills in the body and builds the attachments for a package deploy mail, with both templates
 * reading the same PackageDeployMail input. That input is a bag of values looked up by runtime
 * type, so callers store the server context, scheduler, scheduler target, deploy setup and
 * scheduler package with SetVariable before either template runs. The body template swaps
 * placeholders for deploy setup fields and an HTML list of scheduled versions. The file template
 * turns the package's segment file names into attachments. The code "220" on both template
 * attributes matches the MailType the mail object reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text;

using Catalog.App.Component.Mail.Impl;
using Catalog.App.Core;
using Catalog.Code;
using Catalog.Core;
using Catalog.Domain;
using Catalog.Domain.Scheduler;
using Catalog.External;
using Catalog.External.Domain;

using Catalog.Service;
using Galtalix.Data;
using Feather.Core.SetUp;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl
{
    /// <summary>
    /// Shares code and name with PackageDeployFile and differs only in TemplateType, which pairs
    /// the two as the body and the attachments of one mail.
    /// </summary>
    [Template("220", "{10AEF137-BBC1-497F-89DF-5A3DBC25936D}", TemplateType.Body)]
    public sealed class PackageDeployBody : StringTemplate<PackageDeployMail>
    {
        public PackageDeployBody(string tempalte) : base(tempalte) { }

        #region Implements

        /// <summary>
        /// Replaces placeholders in place on the supplied builder. If either the scheduler or the
        /// target is missing, nothing is replaced and the template text is left as it was,
        /// placeholders included.
        /// </summary>
        protected override void Build(StringBuilder template, PackageDeployMail content, ILogger logger = null)
        {
            MessageTypes        codes   = content.GetVariable<ServerContext>().Codes().MessageTypes;
            Scheduler           sched   = content.GetVariable<Scheduler>();
            SchedulerTarget     target  = content.GetVariable<SchedulerTarget>();
            DeploySetUp         message = content.GetVariable<DeploySetUp>();
            
            if (null != sched && null != target)
            {
                template.Replace("${imo}"       , message.IMO)
                        .Replace("${ship_name}" , message.ShipName)
                        .Replace("${cust_name}" , message.CustName)
                        .Replace("${email}"     , message.EmailAddr);

                // Each version of the target adds one list item built from its Request, and the
                // items are joined with no separator inside one ul element. With no versions the
                // result is "<ul></ul>".
                StringBuilder builder = new StringBuilder("<ul>").Append(string.Join(string.Empty, sched.Versions(target).Select(t => t.Request)
                                                                                                                          .Select(req => GetListItem(codes, req))))
                                                                 .Append("</ul>");
                template.Replace("${deploy_list}", builder.ToString());
            }
        }

        protected override void Dispose(bool disposing) 
        {
            if (disposing) {/* INGORE */}
        }

        #endregion Implements

        #region Private Method

        /// <summary>
        /// Picks the item format by the shape of the version data, always labelled with the message
        /// type name and the code. When FromVersion equals ToVerion only Version is printed, as
        /// "Version : 3". For any other range with a to-version, a Version of 3 and a ToVerion of 5
        /// print "Version : 3-5". Data that is not a range, or a range with no to-version, prints
        /// an open end such as "Version : 3+".
        /// </summary>
        private string GetListItem(MessageTypes types, IVersionData data) 
        {
            IRangeVersionData range = data as IRangeVersionData;

            if (null != range)
            {
                if (range.FromVersion == range.ToVerion) 
                {
                    return (string.Format("<li> {0}({1}) Version : {2}</li>"     , types.ByCode(data.Code).Name, data.Code, range.Version));
                }
                else if (range.HasToVersion)
                {
                    return (string.Format("<li> {0}({1}) Version : {2}-{3}</li>" , types.ByCode(data.Code).Name, data.Code, range.Version, range.ToVerion));
                }
            }
                
            return (string.Format("<li> {0}({1}) Version : {2}+</li>"            , types.ByCode(data.Code).Name, data.Code, data.Version));
        }

        #endregion Private Method
    }

    [Template("220", "{10AEF137-BBC1-497F-89DF-5A3DBC25936D}", TemplateType.Files)]
    public sealed class PackageDeployFile : ObjectTemplate<PackageDeployMail, IEnumerable<MailAttachment>>
    {
        public PackageDeployFile() { }

        #region Implements

        /// <summary>
        /// Lazily yields one attachment per file name from GetPackageSegement, each typed as a
        /// generic byte stream. Nothing is read until the sequence is enumerated.
        /// </summary>
        protected override IEnumerable<MailAttachment> Build(PackageDeployMail input, ILogger logger)
        {
            SchedulerPackage package = input.GetVariable<SchedulerPackage>();

            foreach (string fname in package.GetPackageSegement())
            {
                yield return (new MailAttachment(fname)
                {
                    Mime = "application/octet-stream"
                });
            }
        }

        #endregion Implements
    }


    #region PackageDeployMail

    /// <summary>
    /// Values are found by runtime assignability, so the first stored object that matches the
    /// requested type wins. The two indexes are fixed at construction.
    /// </summary>
    [Serializable]
    public sealed class PackageDeployMail : ICloneable, IDisposable, IValues<PackageDeployMail>
    {
        #region Fields

        private readonly int __reqIdx;
        private readonly int __vslIdx;
        private IList<object> __list = new List<object>();

        #endregion Fields

        #region Constructor

        public PackageDeployMail(int reqIdx, int vslIdx)
        {
            __reqIdx = reqIdx; __vslIdx = vslIdx;
        }

        #endregion Constructor

        #region IValues<PackageDeployMail>

        /// <summary>
        /// A null value is ignored and the mail comes back unchanged, so an earlier value stays in
        /// place. Otherwise, under a lock on the list, the first stored object assignable to T is
        /// removed before the new one is appended. The method returns this, for chaining.
        /// </summary>
        public PackageDeployMail SetVariable<T>(T instance) 
        {
            if (null == instance) return (this);

            lock (__list)
            {
                T obj = GetVariable<T>();

                if (null != obj)
                {
                    __list.Remove(obj);
                }

                __list.Add(instance);
            }

            return (this);
        }

        public T GetVariable<T>() 
        {
            // Asking for a base type or interface returns the first stored object that implements
            // it. Returns default(T) when nothing matches.
            return (__list.Where(o => o is T).Cast<T>().FirstOrDefault());
        }

        public bool Has<T>()
        {
            return (null != GetVariable<T>());
        }
        
        #endregion IValues<PackageDeployMail>

        #region ICloneable

        public object Clone() {
            // The indexes come across through MemberwiseClone, and the clone then gets its own
            // list. ICloneable entries are cloned, while all other entries are the same objects in
            // both mails, so changing one of them shows in both.
            PackageDeployMail clone = (MemberwiseClone() as PackageDeployMail);

            clone.__list = new List<object>();

            foreach (object o in __list) 
            {
                if (o is ICloneable) 
                {
                    clone.__list.Add((o as ICloneable).Clone());
                } 
                else 
                {
                    clone.__list.Add(o);
                }
            }

            return (clone);
        }

        #endregion ICloneable

        #region IDisposable

        /// <summary>
        /// Clears the list and drops it. MailSender.Send disposes its instance after the last
        /// message, so after a send the mail no longer holds its values.
        /// </summary>
        public void Dispose()
        {
            if (null != __list)
            {
                __list.Clear(); __list = null;
            }
        }

        #endregion IDisposable

        #region Properties

        public int ReqIdx
        {
            get { return (__reqIdx); }
        }

        public int VslIdx
        {
            get { return (__vslIdx); }
        }

        /// <summary>
        /// Fixed at "220", the same code the body and file templates carry in their attributes.
        /// </summary>
        public string MailType
        {
            get { return ("220"); }
        }

        #endregion Properties
    }

    #endregion PackageDeployMail
}
