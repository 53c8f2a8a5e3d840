/*
 * Builds the parts of a notification mail: subject and body texts, an attachment list and an
 * initializer. All four classes carry the same wildcard code and group identifier, each with its
 * own template role. Subject and body read ship and order info from the NotificationMail and
 * replace "${...}" placeholders in the template text, adding a local date and timestamp. The files
 * part always yields an empty list, and the initializer only writes a trace line.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Mail;
using System.Text;

using Catalog.App.Component.Mail.Impl;
using Catalog.App.Core;
using Catalog.Code;
using Catalog.Domain.Trade;
using Catalog.External.Domain;
using Galtalix.Data;
using Feather.Core.SetUp;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl
{
    /// <summary>
    /// All notification parts share one identifier, which ties the subject, body, files and
    /// initializer into one set.
    /// </summary>
    [Template("*", "{6562F1A2-28A4-4620-BEDC-B3D69B2EFB37}", TemplateType.Subject)]
    public sealed class NotificationSubject : StringTemplate<NotificationMail>
    {
        public NotificationSubject(string template) : base(template) { }

        #region Implements

        /// <summary>
        /// Placeholders for missing ship or order data stay in the text as literal "${...}" tokens;
        /// the date ones are always filled.
        /// </summary>
        protected override void Build(StringBuilder template, NotificationMail content, ILogger logger = null)
        {
            // Each variable is looked up by its type on the mail, so it is null when the mail
            // carries none.
            ShipInfo ship = content.GetVariable<ShipInfo>(); OrderInfo order = content.GetVariable<OrderInfo>();

            if (null != ship)
            {
                // A null value given to StringBuilder.Replace removes the placeholder and leaves
                // nothing in its place.
                template.Replace("${cust_name}" , ship.CustName)
                        .Replace("${ship_name}" , ship.Name)
                        .Replace("${imo}"       , ship.IMO);
            }

            if (null != order)
            {
                // The sequence number and coordinates go through ToString() with no format or
                // culture, so their text follows each value's default formatting.
                template.Replace("${ord_no}"            , order.OrderNo)
                        .Replace("${seq_no}"            , order.SeqNo.ToString())
                        .Replace("${ord_arvl_lat}"      , order.ArrivalLatitude.ToString())
                        .Replace("${ord_arvl_lon}"      , order.ArrivalLongitude.ToString())
                        .Replace("${ord_dpt_lat}"       , order.DepartureLatitude.ToString())
                        .Replace("${ord_dpt_lon}"       , order.DepartureLongitude.ToString());
            }

            // Both dates come from the local clock, read separately for each placeholder.
            template.Replace("${date}"      , DateTime.Now.ToShortDateString())
                    .Replace("${date_time}" , DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// Both branches release nothing, so disposing twice has no effect.
        /// </summary>
        protected override void Dispose(bool disposing) 
        {
            if (disposing) {/* INGORE */}
        }

        #endregion Implements
    }

    /// <summary>
    /// The group identifier and code match the subject's, so this body belongs to the same
    /// notification set.
    /// </summary>
    [Template("*", "{6562F1A2-28A4-4620-BEDC-B3D69B2EFB37}", TemplateType.Body)]
    public sealed class NotificationBody : StringTemplate<NotificationMail>
    {
        public NotificationBody(string tempalte) : base(tempalte) { }

        #region Implements

        /// <summary>
        /// Fills the same keys as the subject, plus voyage, ETA/ETD and sender address details.
        /// </summary>
        protected override void Build(StringBuilder template, NotificationMail content, ILogger logger = null)
        {
            // The body reads the same two variables as the subject, so a key both share fills with
            // the same value in each.
            ShipInfo    ship    = content.GetVariable<ShipInfo>();
            OrderInfo   order   = content.GetVariable<OrderInfo>();

            if (null != ship)
            {
                template.Replace("${cust_name}" , ship.CustName)
                        .Replace("${ship_name}" , ship.Name)
                        .Replace("${imo}"       , ship.IMO);
            }

            if (null != order)
            {
                // Every key ends with "}", so "${from_addr}" cannot match inside
                // "${from_addr_name}" and the order of these replacements does not matter.
                template.Replace("${ord_no}"            , order.OrderNo)
                        .Replace("${seq_no}"            , order.SeqNo.ToString())
                        .Replace("${voy_no}"            , order.VoyageNo)
                        .Replace("${eta}"               , order.ETA)
                        .Replace("${etd}"               , order.ETD)
                        .Replace("${from_addr}"         , order.EmailAddr)
                        .Replace("${from_addr_name}"    , order.EmailDisplayName)
                        .Replace("${ord_arvl_lat}"      , order.ArrivalLatitude.ToString())
                        .Replace("${ord_arvl_lon}"      , order.ArrivalLongitude.ToString())
                        .Replace("${ord_dpt_lat}"       , order.DepartureLatitude.ToString())
                        .Replace("${ord_dpt_lon}"       , order.DepartureLongitude.ToString());
            }

            // As in the subject, the two dates are filled whether or not ship or order data
            // exists.
            template.Replace("${date}"      , DateTime.Now.ToShortDateString())
                    .Replace("${date_time}" , DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        protected override void Dispose(bool disposing) 
        {
            if (disposing) {/* INGORE */}
        }

        #endregion Implements
    }

    /// <summary>
    /// Filling the Files role keeps the notification set complete, although it supplies no files.
    /// </summary>
    [Template("*", "{6562F1A2-28A4-4620-BEDC-B3D69B2EFB37}", TemplateType.Files)]
    public sealed class NotificationFile : ObjectTemplate<NotificationMail, IEnumerable<MailAttachment>>
    {
        public NotificationFile() { }

        #region Implements

        /// <summary>
        /// A new empty list comes back on every call, never null, so the sender's attachment loop
        /// simply runs zero times.
        /// </summary>
        protected override IEnumerable<MailAttachment> Build(NotificationMail input, ILogger logger)
        {
            // Notifications carry no attachments.
            return (new List<MailAttachment>(0));
        }

        #endregion Implements
    }

    /// <summary>
    /// Unlike the other parts, this initializer is internal, so only this assembly can create it
    /// directly.
    /// </summary>
    [Template("*", "{6562F1A2-28A4-4620-BEDC-B3D69B2EFB37}", TemplateType.Initializer)]
    internal sealed class NotificationInit : IMailInitializer<NotificationMail>
    {
        public NotificationInit() { }

        public void Dispose() { }

        /// <summary>
        /// The mail is not changed here. Returning this allows chaining, though MailTemplate.Init
        /// discards the result.
        /// </summary>
        public IMailInitializer<NotificationMail> Init(NotificationMail instance)
        {
            Trace.WriteLine("NotificationInitializer.Init() is invoked.");

            return (this);
        }
    }
}
