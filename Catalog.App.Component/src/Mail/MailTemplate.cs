/*
 * Puts a mail together from optional subject, body and attachment templates and loads template
 * text from XML files. MailTemplate<T> holds the three pieces plus an initializer, and for any
 * missing piece it returns an empty result instead of null. TemplateAttribute tags template
 * classes with a code, a name and the piece they produce. MailTemplateFile reads a file through a
 * read-only transfer source and deserializes it into MailTemplateText. It then hands out that
 * text's subject or body by TemplateType.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Xml.Serialization;

using Catalog.App.Core;
using Galtalix.Common.Utils;
using Galtalix.Core;
using Feather.Core;
using Feather.Core.Data;
using Feather.Core.Net;

namespace Catalog.App.Component.Mail
{
    public sealed class MailTemplate<T> where T : class
    {
        /// <summary>
        /// A shared no-op initializer used when none is given, so Init needs no null check.
        /// </summary>
        private static readonly IMailInitializer<T> __null = new __Null();

        private readonly StringTemplate<T> __subject;
        private readonly StringTemplate<T> __body;
        private readonly ObjectTemplate<T, IEnumerable<MailAttachment>> __files;
        private readonly IMailInitializer<T> __init;

        #region Constructor

        private MailTemplate(StringTemplate<T> subject, StringTemplate<T> body, ObjectTemplate<T, IEnumerable<MailAttachment>> files, IMailInitializer<T> init = null) 
        {
            __subject = subject; __body = body; __files = files; __init = init ?? __null;
        }

        #endregion Constructor

        #region Factory

        public static MailTemplate<T> New(StringTemplate<T> subject, StringTemplate<T> body, ObjectTemplate<T, IEnumerable<MailAttachment>> files = null, IMailInitializer<T> init = null) 
        {
            return (new MailTemplate<T>(subject, body, files, init));
        }

        #endregion Factory

        #region Public Method

        /// <summary>
        /// Runs the initializer on the instance and returns this, so the call can be chained before
        /// Subject, Body and Files.
        /// </summary>
        public MailTemplate<T> Init(T instance) {
            __init.Init(instance);

            return (this);
        }

        public string Subject(T instance) {
            return ((null == __subject) ? string.Empty : __subject.Build(instance));
        }

        public string Body(T instance) {
            return ((null == __body) ? string.Empty : __body.Build(instance));
        }

        public IEnumerable<MailAttachment> Files(T instance) {
            // Without a file template the result is an empty array rather than null, so callers
            // can enumerate it directly.
            return ((null == __files) ? new MailAttachment[0] : __files.Build(instance));
        }
        #endregion Public Method

        #region Internal Class

        internal sealed class __Null : IMailInitializer<T>
        {
            public void Dispose() { }

            public IMailInitializer<T> Init(T instance) { return (this); }
        }

        #endregion Internal Class
    }

    /// <summary>
    /// Inherited is true, so subclasses of a tagged template class report the same code, name and
    /// type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class TemplateAttribute : Attribute
    {
        private readonly string __code;
        private readonly string __name;
        private readonly TemplateType __type = TemplateType.None;

        public TemplateAttribute(string code, string name, TemplateType type)
        {
            __code = code; __name = name; __type = type;
        }

        #region Properties

        public string Code
        {
            get { return (__code); }
        }

        public string Name
        {
            get { return (__name); }
        }

        public TemplateType Type
        {
            get { return (__type); }
        }

        #endregion Properties
    }

    [Serializable]
    public sealed class MailTemplateFile 
    {
        private readonly string __code;
        private readonly string __fname;
        private readonly MailTemplateText __holder;

        /// <summary>
        /// Stores the code and the path, then deserializes the XML only when the source validates.
        /// If validation fails, the holder is never assigned.
        /// </summary>
        public MailTemplateFile(string code, string fname)
        {
            __code = code; __fname = fname;

            INetworkTransferSource source = GetSource();

            if (!(source.Validate().Valid)) return;

            using (Stream stm = source.GetStream()) __holder = XmlSerializerUtil<MailTemplateText>.New().FromStream(stm);
        }

        /// <summary>
        /// Only Subject and Body map to stored text; any other TemplateType, such as Files, returns
        /// an empty string.
        /// </summary>
        public string Text(TemplateType type) 
        {
            switch (type) 
            {
                case TemplateType.Subject : return (__holder.Subject);
                case TemplateType.Body    : return (__holder.Body);
            }
            
            return (string.Empty);
        }
        
        internal INetworkTransferSource GetSource()
        {
            return (TransferSource.ReadOnly(__fname));
        }

        #region Properties

        public string Code
        {
            get { return (__code); }
        }

        public string FilePath
        {
            get { return (__fname); }
        }

        #endregion Properties
    }

    /// <summary>
    /// Serialized as a "template" element with a "subject" child followed by a "body" child, as set
    /// by the Key constants and the element orders.
    /// </summary>
    [Serializable, XmlType(TypeName = MailTemplateText.Key.TypeName)]
    public sealed class MailTemplateText : NotifierObject
    {
        public MailTemplateText() { }

        internal MailTemplateText(MailTemplateText obj) : base(obj) { }

        #region Properties

        [XmlElement(Key.Subject, Order = 1)]
        public CData Subject
        {
            // Reads from the base Storage with an empty-string default, so a file that lacks the
            // element gives empty text.
            get { return (Storage.Get<CData>(Key.Subject, string.Empty)); }
            set { SetValue<MailTemplateText>(Key.Subject, value, o => o.Subject); }
        }

        [XmlElement(Key.Body, Order = 2)]
        public CData Body
        {
            get { return (Storage.Get<CData>(Key.Body, string.Empty)); }
            set { SetValue<MailTemplateText>(Key.Body, value, o => o.Body); }
        }

        #endregion Properties

        #region Key

        private static class Key
        {
            public const string TypeName = "template";
            public const string Subject  = "subject";
            public const string Body     = "body";
        }

        #endregion Key
    }
}
