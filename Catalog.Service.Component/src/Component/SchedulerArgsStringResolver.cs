/*
 * Decodes the text written by SchedulerArgStringBuilder into the list of ids and a SchedulerArg.
 * It returns null unless the text splits into exactly four pipe-separated segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Feather.Messaging;

namespace Catalog.Service.Component 
{
    public sealed class SchedulerArgsStringResolver : IResolver<byte[], Tuple<IEnumerable<string>, SchedulerArg>>
    {
        public SchedulerArgsStringResolver() { }

        public void Dispose() { }

        /// <summary>
        /// A null input makes Encoding.GetString throw ArgumentNullException before any validation
        /// takes place.
        /// </summary>
        public Tuple<IEnumerable<string>, SchedulerArg> Resolve(byte[] input)
        {
            string raw = Encoding.UTF8.GetString(input);

            string[] segments = raw.Split(new string[] { "|" }, StringSplitOptions.None);
            return Validate(segments) ? GetTuple(segments) : null;
        }

        private bool Validate(string[] segments)
        {
            return null != segments && 4 == segments.Length;
        }

        private Tuple<IEnumerable<string>, SchedulerArg> GetTuple(string[] segments)
        {
            // Empty entries are dropped, so an empty first segment gives no ids and a,,b gives a
            // and b.
            IEnumerable<string> uids = segments.ElementAt(0).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Type comes from segment 1 and network from segment 3, with the request time in
            // segment 2 between them; malformed numbers throw FormatException.
            SchedulerType       type = ToEnum<SchedulerType>(int.Parse(segments[1]));
            NetworkType      network = ToEnum<NetworkType>(int.Parse(segments[3]));
            DateTime?        request = ToDate(segments[2]);
            return Tuple.Create(uids, SchedulerArg.New(type, network, request));
        }

        private DateTime? ToDate(string obj)
        {
            DateTime value;
            if (DateTime.TryParse(obj, out value))
            {
                return value;
            }
            return null;
        }

        private TVal ToEnum<TVal>(int obj)
        {
            return (TVal)Enum.ToObject(typeof(TVal), obj);
        }
    }
}
